/*
 * Decides when to show the Android rate popup, using a session count, a last-request date and a
 * rated-or-dismissed flag. Awake loads the count and the date from PlayerPrefs and saves the count
 * again, plus one, on every launch. RateApp checks the flag against minimumSessions and the
 * elapsed days against daysBetweenRequests. If both checks pass, it saves today's date, opens the
 * popup and subscribes OnRatePopupClose. That callback updates the flag from the player's choice
 * and then unsubscribes itself.
 */
using System;
using UnityEngine;

// Handles the app rating system. Uses the Android Rate Us Pro plugin.
// Allows the user to define the conditions to fulfil for the popup to be shown.
//
//   The number of sessions is counted in player prefs each time the manager starts,
//   and the popup is shown again only after daysBetweenRequests days have passed.

public class AppRatingManager : MonoBehaviour
{
    #region Member variables
    // Advanced settings:
    // The number of days that will pass between each requests of rate
    [SerializeField] private int daysBetweenRequests = 7;
    // The minimum amount of sessions the player must have played 
    [SerializeField] private int minimumSessions;

    // Other settings:
    // Rate dialog title
    [SerializeField] private string rateTitle = "Rate us!";
    // Rate dialog message
    [SerializeField] private string rateMessage = "Having fun? Please take a moment to rate the app!";
    // Android application's URL
    [SerializeField] private string rateUrlAndroid = "market://details?id=com.companyname.appname";

    // Amount of sessions the player has played
    private int sessions;

    // Last day the request was shown
    private DateTime lastRequestDate;

    /// <summary>
    /// Set true when the rated key is present at Awake, or when the player rates or declines. While
    /// it is true, RateApp also requires minimumSessions.
    /// </summary>
    private bool ratedOrDismissed;
    #endregion

    #region Android variables
    // The popup that will be shown
    private AndroidRateUsPopUp androidRateUsPopUp;

    // Singleton instance
    private static AppRatingManager instance;
    #endregion

    #region Public variables
    public static AppRatingManager Instance
    {
        get
        {
            // If there's no instance yet, it means it't the first execution.
            if (instance == null)
            {
                // Creates the object to hold the instance
                GameObject singletonObject = new GameObject("_AppRatingManager");
                instance = singletonObject.AddComponent<AppRatingManager>();
            }

            return instance;
        }
    }
    #endregion

    #region Unity's Methods
    // Use this for initialization
    private void Awake()
    {
        // If another instance is already active, skip initialisation since there can only be one.
        if(instance != null && instance != this)
            return;

        instance = this;
        // Keeps the manager, and therefore the in-memory flag and the session count, alive across
        // scene loads.
        DontDestroyOnLoad(this);

        if(PlayerPrefs.HasKey("AppRatingManager_Sessions"))
        {
            sessions = PlayerPrefs.GetInt("AppRatingManager_Sessions");
        }
        // The stored count is incremented before it is saved. For example, a stored 4 becomes 5 in
        // both the field and PlayerPrefs.
        PlayerPrefs.SetInt("AppRatingManager_Sessions", ++sessions);

        // Whether the app was already rated
        if(PlayerPrefs.HasKey("AppRatingManager_rated"))
        {
            ratedOrDismissed = true;
        }
        // Last rate date is serialized
        if(PlayerPrefs.HasKey("AppRatingManager_Year"))
        {
            int rateDateYear = PlayerPrefs.GetInt("AppRatingManager_Year");
            int rateDateMonth = PlayerPrefs.GetInt("AppRatingManager_Month");
            int rateDateDay = PlayerPrefs.GetInt("AppRatingManager_Day");
            lastRequestDate = new DateTime(rateDateYear, rateDateMonth, rateDateDay);
        }
        else
        {
            // A fixed date in the past, so the first RateApp call passes the days check.
            lastRequestDate = new DateTime(2015, 1, 1);
        }
    }
    #endregion

    public void RateApp()
    {
        // If the app was rated or dismissed, the player needs enough sessions
        if(ratedOrDismissed)
        {
            // This check applies only after a rate or a decline. With the default minimumSessions
            // of 0, it never blocks.
            if(minimumSessions > sessions)
            {
                return;
            }
        }

        // Check that enough days have passed
        if((DateTime.Now - lastRequestDate).Days < daysBetweenRequests)
        {
            // TimeSpan.Days counts whole days only. With the default of 7, a gap of 6 days and 23
            // hours still returns here.
            return;
        }

        // The date is recorded before the popup opens, so a REMIND answer also waits a full
        // daysBetweenRequests.
        lastRequestDate = DateTime.Now;

        // Only year, month and day are saved, so Awake rebuilds the date as midnight of that day.
        PlayerPrefs.SetInt("AppRatingManager_Year", lastRequestDate.Year);
        PlayerPrefs.SetInt("AppRatingManager_Month", lastRequestDate.Month);
        PlayerPrefs.SetInt("AppRatingManager_Day", lastRequestDate.Day);
        // Calls the rate method from the plugin.
        androidRateUsPopUp = AndroidRateUsPopUp.Create(rateTitle, rateMessage, rateUrlAndroid);
        androidRateUsPopUp.OnComplete += OnRatePopupClose;
    }

    private void OnRatePopupClose(AndroidDialogResult result)
    {
        switch(result)
        {
        case AndroidDialogResult.RATED:
            ratedOrDismissed = true;
            PlayerPrefs.SetInt("AppRatingManager_rated", 1);
            break;
        case AndroidDialogResult.DECLINED:
            ratedOrDismissed = true;
            PlayerPrefs.SetInt("AppRatingManager_rated", 1);
            break;
        case AndroidDialogResult.REMIND:
            break;
        }
        // Unsubscribing here keeps the handler from piling onto a popup for each RateApp call.
        androidRateUsPopUp.OnComplete -= OnRatePopupClose;
    }

}
