// Stand-in for the Chartboost ad plug-in: no ad service can be had here, so no ad is shown.
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBLocation
	{
		LevelComplete,
	}
}

public static class ChartboostManager
{
	/// <summary>Shows no ad; logs that the ad for the location was skipped.</summary>
	public static void ShowVideoAd(ChartboostSDK.CBLocation location)
	{
		Debug.Log("Ad skipped: " + location);
	}
}
