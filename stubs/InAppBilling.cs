// Stand-in of the app store's in-app billing plug-in: there is no store here, so a purchase of
// the ad-free version always answers not paid, and nothing in the program can make it pay.
using UnityEngine;

public class InAppBilling
{
	public static InAppBilling instance = new InAppBilling();

	public bool BuyAdFree()
	{
		Debug.Log("In-app billing: ad-free purchase not paid");
		return false;
	}
}
