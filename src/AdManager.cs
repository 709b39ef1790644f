using UnityEngine;

/// <summary>
/// Static wrapper for Google Mobile Ads banner and interstitial that logs ad events as on-screen
/// text.
/// </summary>
public class AdManager : MonoBehaviour
{
	static string test;
    private void OnGUI()
    {
        GUI.color = Color.black;
        // Shows the accumulated event log across the whole screen.
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), test);
    }

	public static void RequestInterstitial()
	{
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		// Later calls reuse the first interstitial and just show it again without reloading.
		if(interstitial!=null){
			interstitial.Show();
			return;
		}

		interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
		interstitial.LoadAd(createAdRequest());
		// Show is called right after LoadAd, before any load callback fires.
		interstitial.Show();
	}
	public static void RequestBanner()
	{
		// This log string only ever grows.
		test += ("RequestBanner");
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
			// A banner is created once and afterwards only re-shown until clearAdRequest destroys
			// it.
			if(bannerView!=null){
				bannerView.Show();
				return;
			}
        // Create a smart banner at the top of the screen.
        bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);
        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

		bannerView.LoadAd(createAdRequest());
		bannerView.Show();
    }
    static GoogleMobileAds.Api.BannerView bannerView;
    static GoogleMobileAds.Api.InterstitialAd interstitial;
	static GoogleMobileAds.Api.AdRequest createAdRequest()
	{
		 return new GoogleMobileAds.Api.AdRequest.Builder().Build();
	}

	/// <summary>
	/// Destroys the banner so the next RequestBanner builds and loads a new one.
	/// </summary>
	public static void clearAdRequest(){
		if(bannerView==null)
			return;
		
		bannerView.Destroy();
        bannerView = null;
	}

	public static void HandleAdLoaded(object sender, System.EventArgs args) 
	{
		test += ("HandleAdLoaded event received.\n");
	}

	public static void HandleAdFailedToLoad (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) 
	{
		test += ("HandleFailedToReceiveAd event received with message: " + args.Message + "\n");
	}
	
	public static void HandleAdOpened (object sender, System.EventArgs args) 
	{
		test += ("HandleAdOpened event received\n");
	}
	
	private static void HandleAdClosing (object sender, System.EventArgs args) 
	{
		test += ("HandleAdClosing event received\n");
	}
	
	public static void HandleAdClosed (object sender, System.EventArgs args) 
	{
		test += ("HandleAdClosed event received\n");
	}
	
	public static void HandleAdLeftApplication (object sender, System.EventArgs args) 
	{
		test += ("HandleAdLeftApplication event received\n");
	}
}
