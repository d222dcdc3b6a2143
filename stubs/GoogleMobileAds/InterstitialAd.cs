// Stand-in for the Google Mobile Ads plug-in's API, with no ad server: an interstitial ad that loads
// a local placeholder, counts its shows and closes at once.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        /// <summary>Host only: the number of ads shown (reset by assigning 0).</summary>
        public static int ShowCount;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        // No ad here takes the user out of the app, so nothing raises this one.
#pragma warning disable 0067
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        private readonly string adUnitId;
        private string placeholder;   // the loaded ad; null while none is loaded
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>Loads the local placeholder ad and raises OnAdLoaded; a destroyed ad or a missing
        /// request fails to load instead.</summary>
        public void LoadAd(AdRequest request)
        {
            if (destroyed || request == null)
            {
                Raise(OnAdFailedToLoad);
                return;
            }
            placeholder = "placeholder interstitial for " + adUnitId;
            Raise(OnAdLoaded);
        }

        public bool IsLoaded()
        {
            return !destroyed && placeholder != null;
        }

        /// <summary>Shows the loaded ad once: counts it, then the user closes it (OnAdClosed).</summary>
        public void Show()
        {
            if (!IsLoaded())
                return;
            placeholder = null;
            ShowCount++;
            Raise(OnAdClosed);
        }

        public void Destroy()
        {
            destroyed = true;
            placeholder = null;
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
