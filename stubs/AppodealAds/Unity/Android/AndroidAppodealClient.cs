// Stand-in for the Appodeal ad SDK (not the SDK): no network and no ad content. It keeps the app key, the ad
// types initialised and the listeners; show prints what it shows and tells that type's listener. See README.md.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        const int INTERSTITIAL = 1, BANNER = 16;

        string appKey;
        int adTypes;
        IBannerAdListener bannerListener;
        IInterstitialAdListener interstitialListener;
        ISkippableVideoAdListener skippableVideoListener;
        INonSkippableVideoAdListener nonSkippableVideoListener;
        IRewardedVideoAdListener rewardedVideoListener;

        public void initialize(string appKey, int adTypes)
        {
            this.appKey = appKey;
            this.adTypes |= adTypes;
        }

        public void confirm(int adTypes) { }
        public void cache(int adTypes) { }
        public void setTesting(bool test) { }
        public void setAutoCache(int adTypes, bool autoCache) { }
        public void setSmartBanners(bool value) { }
        public void setBannerCallbacks(IBannerAdListener listener) => bannerListener = listener;
        public void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
        public void setSkippableVideoCallbacks(ISkippableVideoAdListener listener) => skippableVideoListener = listener;
        public void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) => nonSkippableVideoListener = listener;
        public void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedVideoListener = listener;

        public void show(int adTypes) => show(adTypes, "default");

        public void show(int adTypes, string placement)
        {
            int shown = adTypes & this.adTypes;
            if ((shown & BANNER) != 0)
            {
                Debug.Log("Appodeal stand-in (" + appKey + "): banner shown, placement " + placement);
                bannerListener?.onBannerShown();
            }
            if ((shown & INTERSTITIAL) != 0)
            {
                Debug.Log("Appodeal stand-in (" + appKey + "): interstitial shown, placement " + placement);
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
        }
    }
}
