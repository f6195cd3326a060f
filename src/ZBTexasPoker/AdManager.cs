/*
 * Provides an ad-facing component in which isInterstitialAdReady and isRewardAdReady always return
 * false. Every other method, including the handlers with the sender and EventArgs signature, has
 * an empty body.
 */
using System;
using UnityEngine;

namespace ZBTexasPoker
{
    public class AdManager : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        /// <summary>
        /// The (object, EventArgs) signature matches EventHandler, so this method can be subscribed
        /// to such events.
        /// </summary>
        public void InterstitialAdOnClosed(object sender, EventArgs e)
        {
        }

        public void RewardAdOnClosed(object sender, EventArgs e)
        {
        }

        public void RewardAdOnFinishWithRewarded(object sender, EventArgs e)
        {
        }

        public void SetBannerVisibility(bool show)
        {
        }

        public bool isInterstitialAdReady()
        {
            return false;
        }

        public void showInterstitialAd()
        {
        }

        public bool isRewardAdReady()
        {
            return false;
        }

        public void showRewardAd()
        {
        }

        private void OnDestroy()
        {
        }
    }
}
