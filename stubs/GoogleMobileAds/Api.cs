/*
 * Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no network and no ads. A load succeeds and raises its
 * loaded event at once, unless the host says an interstitial has no fill; each view keeps whether it is shown, and the
 * host closes an interstitial with Close().
 * Only what src/ and the host call.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class BannerView
    {
        /// <summary>Every banner made, so that a run can see them.</summary>
        public static readonly List<BannerView> Made = new List<BannerView>();

        public bool IsVisible { get; private set; }

#pragma warning disable CS0067 // a load never fails here
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
#pragma warning restore CS0067

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Made.Add(this);
        }

        /// <summary>A banner shows itself once loaded, as the SDK's does.</summary>
        public void LoadAd(AdRequest request)
        {
            IsVisible = true;
        }
        public void Show() { IsVisible = true; }
        public void Hide() { IsVisible = false; }
        public void Destroy() { IsVisible = false; }
    }

    public class InterstitialAd
    {
        /// <summary>Every interstitial made, so that a run can see them.</summary>
        public static readonly List<InterstitialAd> Made = new List<InterstitialAd>();

        /// <summary>Host only: no ad to fill, so a load fails.</summary>
        public static bool noFill;

        bool loaded;

        public bool IsShown { get; private set; }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            Made.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            if (noFill) {
                if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs());
                return;
            }
            loaded = true;
            if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
        }
        public bool IsLoaded() { return loaded; }
        public void Show() { if (IsLoaded()) IsShown = true; }
        public void Destroy() { loaded = false; }

        /// <summary>Host only: the player closes the ad.</summary>
        public void Close()
        {
            if (!IsShown) return;
            IsShown = false;
            if (AdClosing != null) AdClosing(this, EventArgs.Empty);
            if (AdClosed != null) AdClosed(this, EventArgs.Empty);
        }

        internal static void Reset()
        {
            Made.Clear();
            BannerView.Made.Clear();
            noFill = false;
        }
    }
}
