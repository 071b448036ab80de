// Stand-in for the ad service (not an ad SDK): no network; showing an interstitial only says so.
using System;
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour {

	public void ShowInterstitial()
	{
		Console.WriteLine("[ad stand-in] an interstitial ad was shown");
	}
}
