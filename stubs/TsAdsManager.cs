// Stand-in for the ad service: each call prints one line naming the ad asked for; no ad is shown.
public static class TsAdsManager
{
	static void Ask (string ad)
	{
		System.Console.WriteLine ("ad asked for: " + ad + " (none shown)");
	}

	public static void HideAdmob () { Ask ("HideAdmob"); }
	public static void VisibleAdmob () { Ask ("VisibleAdmob"); }
	public static void InitializeAdmobInterstitial () { Ask ("InitializeAdmobInterstitial"); }
	public static void ShowAdmobInterstitial () { Ask ("ShowAdmobInterstitial"); }
	public static void ShowUnityAd () { Ask ("ShowUnityAd"); }
	public static void ShowChartboost () { Ask ("ShowChartboost"); }
}
