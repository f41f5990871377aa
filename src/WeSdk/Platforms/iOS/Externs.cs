/*
 * Declares the native entry points that the iOS build of the SDK calls through P/Invoke. They are
 * grouped into global setup, banner, interstitial and rewarded video. Each ad type follows one
 * pattern: a create call takes a managed client pointer and a placement name and returns a native
 * handle. That handle is the first argument to the callback, load, readiness and show calls for
 * the same ad. Events come back from native code through delegate types declared on the matching
 * client classes.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;

namespace WeSdk.Platforms.iOS
{
    /// <summary>
    /// The "__Internal" library name makes each binding resolve against symbols linked into the app
    /// binary itself, which is how statically linked iOS plugins are reached, rather than against a
    /// separately loaded library.
    /// </summary>
    public static class Externs
    {
        [DllImport("__Internal")]
        public static extern void WeMobRelease(IntPtr obj);

        [DllImport("__Internal")]
        public static extern void WeMobInit(string appKey);

        [DllImport("__Internal")]
        public static extern void WeMobSetGdprConsent(bool consent);

        [DllImport("__Internal")]
        public static extern void WeMobSetiOSAppPauseOnBackground(bool pause);

        [DllImport("__Internal")]
        public static extern void WeMobSetLogEnable(bool enable);
        
        /// <summary>
        /// The bannerClient pointer is passed through to native code with the placement name, and
        /// the returned pointer is the handle every banner call below takes.
        /// </summary>
        [DllImport("__Internal")]
        public static extern IntPtr WeMobCreateBannerAd(IntPtr bannerClient, string placementName);
        
        /// <summary>
        /// The delegates are marshaled as function pointers, so their instances must stay
        /// referenced on the managed side for as long as native code may invoke them, or the
        /// garbage collector can reclaim them.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobSetBannerAdCallbacks(IntPtr bannerAd, BannerClient.WeMobBannerAdDidReceiveAdCallback adReceivedCallback, BannerClient.WeMobBannerAdDidFailToReceiveAdWithErrorCallback adFailedCallback, BannerClient.WeMobBannerAdWillPresentScreenCallback willPresentCallback, BannerClient.WeMobBannerAdDidDismissScreenCallback didDismissCallback, BannerClient.WeMobBannerAdWillLeaveApplicationCallback willLeaveCallback);

        [DllImport("__Internal")]
        internal static extern void WeMobLoadBannerAd(IntPtr bannerAd); 
        
        [DllImport("__Internal")]
        internal static extern bool WeMobIsBannerAdReady(IntPtr bannerAd); 
        
        [DllImport("__Internal")]
        internal static extern void WeMobShowBannerAd(IntPtr bannerAd, int position); 
        
        /// <summary>
        /// Because of params, network ids can be listed inline. The array reaches native code as a
        /// pointer to its first element, and this signature passes no separate count.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobShowBannerAdInNetworks(IntPtr bannerAd, int position, params int[] networkIds); 
        
        /// <summary>
        /// Places the banner at explicit x and y values instead of the single position code taken
        /// by WeMobShowBannerAd.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobShowBannerAdWithPos(IntPtr bannerAd, int x, int y); 
        
        [DllImport("__Internal")]
        internal static extern void WeMobShowBannerAdWithPosInNetworks(IntPtr bannerAd, int x, int y, params int[] networkIds); 
        
        [DllImport("__Internal")]
        internal static extern void WeMobHideBannerAd(IntPtr bannerAd); 
        
        /// <summary>
        /// These two setters mirror the two show forms above, one taking a position code and one
        /// taking x and y, and they act on a banner that already exists.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobSetBannerAdPosition(IntPtr bannerAd, int position);

        [DllImport("__Internal")]
        internal static extern void WeMobSetBannerAdPositionWithPos(IntPtr bannerAd, int x, int y);

        [DllImport("__Internal")]
        internal static extern void WeMobDestroyBannerView(IntPtr bannerAd);

        /* Interstitial */

        [DllImport("__Internal")]
        public static extern IntPtr WeMobCreateInterstitialAd(IntPtr interstitialClient, string placementName);

        /// <summary>
        /// Follows the same callback rules as the banner registration, but with the interstitial
        /// client's five delegate types.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobSetInterstitialAdCallbacks(IntPtr interstitialAd, InterstitialClient.WeMobInterstitialDidReceiveAdCallback adReceivedCallback, InterstitialClient.WeMobInterstitialDidFailToReceiveAdWithErrorCallback adFailedCallback, InterstitialClient.WeMobInterstitialWillPresentScreenCallback willPresentCallback, InterstitialClient.WeMobInterstitialDidDismissScreenCallback didDismissCallback, InterstitialClient.WeMobInterstitialWillLeaveApplicationCallback willLeaveCallback);

        /// <summary>
        /// The cacheCount is forwarded unchanged as a plain int to native code.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobSetInterstitialAdCL(IntPtr interstitialAd, int cacheCount);

        [DllImport("__Internal")]
        internal static extern void WeMobLoadInterstitialAd(IntPtr interstitialAd);
        
        [DllImport("__Internal")]
        internal static extern bool WeMobIsInterstitialAdReady(IntPtr interstitialAd); 
        
        [DllImport("__Internal")]
        internal static extern void WeMobShowInterstitialAd(IntPtr interstitialAd);

        [DllImport("__Internal")]
        internal static extern void WeMobShowInterstitialAdInNetworks(IntPtr interstitialAd, params int[] networkIds); 

        /* Rewarded Video */        
        
        [DllImport("__Internal")]
        public static extern IntPtr WeMobCreateRewardedVideoAd(IntPtr rewardedVideoClient, string placementName);

        /// <summary>
        /// P/Invoke matches arguments by position, so the nine delegates must stay in the order the
        /// native function declares them.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobSetRewardedVideoAdCallbacks(IntPtr rewardedVideoAd, RewardedVideoClient.WeMobRewardVideoDidReceiveAdCallback adReceivedCallback, 
            RewardedVideoClient.WeMobRewardVideoDidOpenCallback didOpenCallback, RewardedVideoClient.WeMobRewardVideoWillLeaveApplicationCallback willLeaveAppCallback, 
            RewardedVideoClient.WeMobRewardVideoDidCloseCallback didCloseCallback, RewardedVideoClient.WeMobRewardVideoDidFailToReceiveAdWithErrorCallback adFailToReceiveCallback, 
            RewardedVideoClient.WeMobRewardVideoDidStartCallback didStartCallback, RewardedVideoClient.WeMobRewardVideoDidCompleteCallback didCompleteCallback, 
            RewardedVideoClient.WeMobRewardVideoDidRewardCallback didRewardCallback, RewardedVideoClient.WeMobRewardVideoDidFailedToRewardCallback didFailedToRewardCallback);

        /// <summary>
        /// Like the interstitial variant, this forwards cacheCount unchanged for the rewarded video
        /// handle.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern void WeMobSetRewardedVideoAdCL(IntPtr rewardedVideoAd, int cacheCount);

        [DllImport("__Internal")]
        internal static extern void WeMobLoadRewardedVideoAd(IntPtr rewardedVideoAd);

        [DllImport("__Internal")]
        internal static extern bool WeMobIsRewardedVideoAdReady(IntPtr rewardedVideoAd);

        [DllImport("__Internal")]
        internal static extern void WeMobShowRewardedVideoAd(IntPtr rewardedVideoAd);

        [DllImport("__Internal")]
        internal static extern void WeMobShowRewardedVideoAdInNetworks(IntPtr rewardedVideoAd, params int[] networkIds);
    }
}
