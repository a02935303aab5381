// Stand-in for the in-app billing plug-in: no store can be had here, so every purchase answers
// unpaid and nothing is unlocked.
using UnityEngine;

public static class IAPManager
{
	public static void UnlockGame()
	{
		Debug.Log("Purchase not completed: no store (unpaid)");
	}
}
