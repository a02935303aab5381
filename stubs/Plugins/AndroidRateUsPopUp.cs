// Stand-in for the Android rate-dialog plug-in: the dialog is printed to the console, and the
// answer comes from whoever sees it, through Answer on the dialog last shown (Shown).
using System;
using UnityEngine;

public enum AndroidDialogResult
{
	RATED,
	DECLINED,
	REMIND,
}

public class AndroidRateUsPopUp
{
	public event Action<AndroidDialogResult> OnComplete;

	/// <summary>The dialog last created, for whoever answers it.</summary>
	public static AndroidRateUsPopUp Shown;

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		Debug.Log("[" + title + "] " + message + " (" + url + ")");
		Shown = new AndroidRateUsPopUp();
		return Shown;
	}

	/// <summary>The player's answer: closes the dialog and raises OnComplete.</summary>
	public void Answer(AndroidDialogResult result)
	{
		if (OnComplete != null)
			OnComplete(result);
	}
}
