/*
 * Initialize must run before any other call: it creates both ads, loads them, and hooks each close
 * event to load again, so an ad is ready for its next show. Callers then add their own opening and
 * reward handlers. The Show methods do nothing while no ad is loaded.
 */
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Serves an interstitial ad and a rewarded video ad through Google Mobile Ads, each loaded again after it closes
/// </summary>
public class GoogleAdmob : IAdvertisements
{
    private const string INTERSTITIAL_AD_UNIT_ID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    private const string REWARDED_AD_UNIT_ID = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    private InterstitialAd interstitialAd;
    private RewardedAd rewardedAd;

    public void Initialize()
    {
        // The initialisation status is ignored; the ads are created and loaded straight after the
        // call.
        MobileAds.Initialize(initStatus => { });

        interstitialAd = new InterstitialAd(INTERSTITIAL_AD_UNIT_ID);
        // Reloading on close keeps one interstitial queued for its next show.
        interstitialAd.OnAdClosed += (sender, args) => interstitialAd.LoadAd(new AdRequest.Builder().Build());
        interstitialAd.LoadAd(new AdRequest.Builder().Build());

        rewardedAd = new RewardedAd(REWARDED_AD_UNIT_ID);
        rewardedAd.OnAdClosed += (sender, args) => rewardedAd.LoadAd(new AdRequest.Builder().Build());
        rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }

    public void InitializeInterstitialAdCallbacks(EventHandler<EventArgs> callbackAdOpened)
    {
        interstitialAd.OnAdOpening += callbackAdOpened;
    }

    public void InitializeRewardVideoCallbacks(EventHandler<EventArgs> callbackAdOpened, EventHandler<Reward> callbackGrantReward)
    {
        rewardedAd.OnAdOpening += callbackAdOpened;
        // The reward handler fires when the user earns the reward, not when the ad closes.
        rewardedAd.OnUserEarnedReward += callbackGrantReward;
    }

    public void ShowInterstitial()
    {
        if (interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
        }
    }

    public void ShowRewardVideo()
    {
        if (rewardedAd.IsLoaded())
        {
            rewardedAd.Show();
        }
    }

    public bool IsInterstitialAdLoaded()
    {
        return interstitialAd.IsLoaded();
    }

    public bool IsRewardedAdLoaded()
    {
        return rewardedAd.IsLoaded();
    }
}
