// Stand-in of the ad network's interstitial: no ad is fetched, it only logs that one was shown.
using UnityEngine;

public static class Interstitial
{
	public static void Show()
	{
		Debug.Log("Interstitial ad shown");
	}
}
