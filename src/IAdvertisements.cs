/*
 * Declares what an ad provider must offer: initialization, showing interstitials and rewarded
 * videos, checking whether each is loaded, and registering callbacks, where rewarded videos also
 * get a handler that receives a Reward.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AppodealAds.Unity.Api;
using GoogleMobileAds.Api;
using System;
using AppodealAds.Unity.Common;

public interface IAdvertisements
{
    void Initialize();
    void ShowInterstitial();
    void InitializeInterstitialAdCallbacks(EventHandler<EventArgs> callbackAdOpened);
    void InitializeRewardVideoCallbacks(EventHandler<EventArgs> callbackAdOpened, EventHandler<Reward> callbackGrantReward);
    void ShowRewardVideo();
    bool IsInterstitialAdLoaded();
    bool IsRewardedAdLoaded();
}
