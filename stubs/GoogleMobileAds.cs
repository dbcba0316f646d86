// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): an ad loads at once; showing it raises its
// opening event, then for a rewarded ad the reward, then its closing. Nothing is shown but a printed line.
using System;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus { }

    public static class MobileAds
    {
        public static void Initialize(Action<InitializationStatus> initCompleteAction) => initCompleteAction(new InitializationStatus());
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public abstract class FullScreenAd
    {
        private readonly string adUnitId;
        private bool loaded;

        protected FullScreenAd(string adUnitId) => this.adUnitId = adUnitId;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ad] shows " + GetType().Name + " " + adUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Watched();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Watched() { }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
    }

    public class RewardedAd : FullScreenAd
    {
        public RewardedAd(string adUnitId) : base(adUnitId) { }

        public event EventHandler<Reward> OnUserEarnedReward;

        protected override void Watched() => OnUserEarnedReward?.Invoke(this, new Reward());
    }
}
