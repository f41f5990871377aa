// Stand-in for the WeSdk ad SDK's iOS clients (WeSdk.Platforms.iOS): a plain stand-in. Only the
// callback delegate types that the game's native declarations (Externs.cs) name; nothing calls them.
using System;

namespace WeSdk.Platforms.iOS
{
    public class BannerClient
    {
        public delegate void WeMobBannerAdDidReceiveAdCallback(IntPtr bannerClient);
        public delegate void WeMobBannerAdDidFailToReceiveAdWithErrorCallback(IntPtr bannerClient, string error);
        public delegate void WeMobBannerAdWillPresentScreenCallback(IntPtr bannerClient);
        public delegate void WeMobBannerAdDidDismissScreenCallback(IntPtr bannerClient);
        public delegate void WeMobBannerAdWillLeaveApplicationCallback(IntPtr bannerClient);
    }

    public class InterstitialClient
    {
        public delegate void WeMobInterstitialDidReceiveAdCallback(IntPtr interstitialClient);
        public delegate void WeMobInterstitialDidFailToReceiveAdWithErrorCallback(IntPtr interstitialClient, string error);
        public delegate void WeMobInterstitialWillPresentScreenCallback(IntPtr interstitialClient);
        public delegate void WeMobInterstitialDidDismissScreenCallback(IntPtr interstitialClient);
        public delegate void WeMobInterstitialWillLeaveApplicationCallback(IntPtr interstitialClient);
    }

    public class RewardedVideoClient
    {
        public delegate void WeMobRewardVideoDidReceiveAdCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoDidOpenCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoWillLeaveApplicationCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoDidCloseCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoDidFailToReceiveAdWithErrorCallback(IntPtr rewardedVideoClient, string error);
        public delegate void WeMobRewardVideoDidStartCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoDidCompleteCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoDidRewardCallback(IntPtr rewardedVideoClient);
        public delegate void WeMobRewardVideoDidFailedToRewardCallback(IntPtr rewardedVideoClient);
    }
}
