/*
 * Wraps Chartboost rewarded video in one object that lasts across scene loads and turns the SDK's
 * static events into callbacks supplied by the caller. A caller first asks CacheVideo for a video:
 * it answers at once if one is already cached, otherwise it stores the callbacks and asks the SDK
 * to cache. The cache, fail and dismiss events then update IsCacheVideo, IsError and Log and call
 * the stored load callbacks. ShowVideo stores a second pair of callbacks: completion passes the
 * reward on and marks the cached video as used, while close and dismiss call the cancel callback.
 */
using ChartboostSDK;
using System;
using UnityEngine;

namespace Calretro.Game.Adverts {

    public class AdvertChartboost : MonoBehaviour {

        /// <summary>
        /// Set by the first Awake to run; later copies destroy themselves instead of replacing it.
        /// </summary>
        public static AdvertChartboost instance { get; private set; }

        //error impress
        public bool IsError { get; private set; }

        //error impress
        public CBImpressionError ImpressError { get; private set; }

        //has video cache
        public bool IsCacheVideo { get; private set; }

        //debug log
        public string Log { get; private set; }

        //event watch video
        private Action<CBLocation, int> eventSawVideo = null;

        //event watch canceled
        private Action eventCancelVideo = null;

        //event cache ok
        private Action<AdvertChartboost> eventLoadOk = null;

        //event cache not
        private Action<AdvertChartboost> eventLoadCancel = null;

        #region Unity Event Handling

        /// <summary>
        /// when destroy
        /// </summary>
        public void OnDestroy() {
            Chartboost.didFailToLoadRewardedVideo -= EvtFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo -= EvtDismissRewardedVideo;
            Chartboost.didCacheRewardedVideo -= EvtCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo -= EvtCompleteRewardedVideo;
            Chartboost.didCloseRewardedVideo -= EvtCloseVideo;
            Chartboost.didDismissRewardedVideo -= EvtCloseVideo;
        }

        /// <summary>
        /// preregister values
        /// </summary>
        public void Awake() {
            // The first copy resets its flags and survives scene loads; any later copy is
            // destroyed and returns before subscribing, so each SDK event reaches one set of
            // handlers.
            if (instance == null) {
                instance = this;
                IsCacheVideo = false;
                IsError = false;
                Log = String.Empty;
                GameObject.DontDestroyOnLoad(this.gameObject);
            } else if (instance != null) {
                GameObject.Destroy(this.gameObject);
                return;
            }

            Chartboost.didFailToLoadRewardedVideo += EvtFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo += EvtDismissRewardedVideo;
            Chartboost.didCacheRewardedVideo += EvtCacheRewardedVideo;
            Chartboost.didCompleteRewardedVideo += EvtCompleteRewardedVideo;
            Chartboost.didCloseRewardedVideo += EvtCloseVideo;
            // Dismiss has two handlers, which run in the order they were added: one dismiss first
            // calls the load-cancel callback through EvtDismissRewardedVideo, then the show-cancel
            // callback through EvtCloseVideo.
            Chartboost.didDismissRewardedVideo += EvtCloseVideo;
        }

        #endregion Unity Event Handling

        #region public functions

        /// <summary>
        /// cache
        /// </summary>
        public void CacheVideo(Action<AdvertChartboost> evtOk, Action<AdvertChartboost> evtCancel) {
            // With a video already cached, evtOk runs at once, no SDK request is made and
            // evtCancel is never stored.
            if (IsCacheVideo) {
                evtOk(this);
            } else {
                // Overwrites the callbacks of any earlier request, so only the latest caller hears
                // the cache result.
                eventLoadOk = evtOk;
                eventLoadCancel = evtCancel;
                Chartboost.cacheRewardedVideo(CBLocation.Default);
            }
        }


        /// <summary>
        /// show video
        /// </summary>
        public void ShowVideo(Action<CBLocation, int> action, Action cancel) {
            // Replaces any earlier show callbacks and does not check IsCacheVideo before asking
            // the SDK to play.
            eventSawVideo = action;
            eventCancelVideo = cancel;
            Chartboost.showRewardedVideo(CBLocation.Default);
        }

        #endregion public functions

        #region event handlers

        /// <summary>
        /// error ota init
        /// </summary>
        private void EvtFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
            // A failed load records the location and error, marks the cache as empty and tells the
            // waiting caller through the load-cancel callback.
            Log = location.ToString();
            ImpressError = error;
            IsError = true;
            IsCacheVideo = false;
            if (eventLoadCancel != null) {
                eventLoadCancel(this);
            }
        }

        /// <summary>
        /// error ota init
        /// </summary>
        private void EvtDismissRewardedVideo(CBLocation location) {
            // A dismiss is recorded as an error with an empty cache, but ImpressError keeps
            // whatever value it had before.
            Log = location.ToString();
            IsError = true;
            IsCacheVideo = false;
            if (eventLoadCancel != null) {
                eventLoadCancel(this);
            }
        }

        /// <summary>
        /// ok cache
        /// </summary>
        private void EvtCacheRewardedVideo(CBLocation location) {
            // A successful cache clears the log and the error flag before the ok callback runs.
            Log = String.Empty;
            IsError = false;
            IsCacheVideo = true;
            if (eventLoadOk != null) {
                eventLoadOk(this);
            }
        }

        /// <summary>
        /// ok vaideo play
        /// </summary>
        private void EvtCompleteRewardedVideo(CBLocation location, int reward) {
            // The played video is used up, so the next CacheVideo makes a fresh SDK request.
            IsCacheVideo = false;
            if (eventSawVideo != null) {
                eventSawVideo(location, reward);
            }
        }

        /// <summary>
        /// error or close play video
        /// </summary>
        private void EvtCloseVideo(CBLocation location) {
            // Reached from both the close and the dismiss events.
            if (eventCancelVideo != null) {
                eventCancelVideo();
            }
        }
        
        #endregion event handlers
    }
}
