/*
 * Shows Google Mobile Ads banner and interstitial ads from one component that persists across
 * scenes. Awake keeps the first instance and destroys later copies, and Start shows the bottom
 * banner. Each ad is cached in a field: a later request reuses it, while a load failure or closing
 * destroys it and clears the field so the next request builds a new one. HideAdmob hides the
 * banner only after a delay.
 */
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Calretro.Game.Adverts
{
    public class AdvertAdmob : MonoBehaviour
    {
        private static readonly string UnitIdBaner = "ca-app-pub-0000000000000000/0000000000";
        private static readonly string UnitIdInterstitial = "ca-app-pub-0000000000000000/1111111111";

        private BannerView banner = null;
        private InterstitialAd interstitial = null;

        public float delayHideAdmobTime = 4.5f;

        public static AdvertAdmob instance { get; private set; }

        public void Awake()
        {
            // The first instance becomes the shared one and survives scene loads; any later copy
            // destroys its own GameObject.
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(gameObject);
            } else if (instance != this) {
                Destroy(gameObject);

                return;
            }
        }

        public void Start()
        {
            ShowAdmob();
        }

        public void ShowAdmob()
        {
            RequestBanner();
        }

        public void HideAdmob()
        {
            StartCoroutine(HideBannerDelay());
        }

        private void RequestBanner()
        {
            // An existing banner is only shown again; a new one is built and loaded only when the
            // field is null.
            if (banner != null) {
                banner.Show();
            } else {
                banner = new BannerView(UnitIdBaner, AdSize.Banner, AdPosition.Bottom);

                // A failed load clears the field, so the next ShowAdmob sends a fresh request.
                banner.AdFailedToLoad += (sender, e) => {
                    DestroyBanner();
                };

                banner.LoadAd(new AdRequest.Builder().Build());
            }
        }

        private void DestroyBanner()
        {
            if (banner != null) {
                banner.Hide();
                banner.Destroy();
            }

            banner = null;
        }

        private IEnumerator HideBannerDelay()
        {
            // With the default 4.5, the banner hides 4.5 seconds after HideAdmob; a banner
            // destroyed meanwhile is skipped by the null check.
            yield return new WaitForSeconds(delayHideAdmobTime);
            if (banner != null)
            banner.Hide();
        }

        public void ShowInterstitial()
        {
            RequestInterstitial();
        }

        private void RequestInterstitial()
        {
            // The banner stays hidden while the interstitial is up, and comes back when the ad
            // closes or fails to load.
            if (banner != null) banner.Hide();

            // An existing interstitial is shown only if its ad has loaded.
            if (interstitial != null) {
                if (interstitial.IsLoaded())
                    interstitial.Show();
            } else {
                interstitial = new InterstitialAd(UnitIdInterstitial);

                // A new interstitial shows itself as soon as its ad loads.
                interstitial.AdLoaded += (sender, e) => {
                    if (interstitial.IsLoaded())
                        interstitial.Show();
                };
                interstitial.AdFailedToLoad += (sender, e) => {
                    if (banner != null) banner.Show();
                    DestroyInterstitial();
                };

                interstitial.AdClosing += (sender, e) => {
                    if (banner != null) banner.Show();
                    DestroyInterstitial();
                };

                // Both closing events run the same steps; after the first, the field is null, so
                // the second skips Destroy.
                interstitial.AdClosed += (sender, e) => {
                    if (banner != null) banner.Show();
                    DestroyInterstitial();
                };

                interstitial.LoadAd(new AdRequest.Builder().Build());
            }
        }

        private void DestroyInterstitial()
        {
            if (interstitial != null)
                interstitial.Destroy();
            interstitial = null;
        }
    }
}
