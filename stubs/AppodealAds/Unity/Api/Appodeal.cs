// Stand-in for the Appodeal ad SDK (not the SDK): its static API, each call handed on to one client, see README.md.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        static IAppodealAdsClient client;

        static IAppodealAdsClient getInstance() => client ?? (client = AppodealAdsClientFactory.GetAppodealAdsClient());

        public static void initialize(string appKey, int adTypes) => getInstance().initialize(appKey, adTypes);
        public static void confirm(int adTypes) => getInstance().confirm(adTypes);
        public static void cache(int adTypes) => getInstance().cache(adTypes);
        public static void setTesting(bool test) => getInstance().setTesting(test);
        public static void setAutoCache(int adTypes, bool autoCache) => getInstance().setAutoCache(adTypes, autoCache);
        public static void setSmartBanners(bool value) => getInstance().setSmartBanners(value);
        public static void setBannerCallbacks(IBannerAdListener listener) => getInstance().setBannerCallbacks(listener);
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => getInstance().setInterstitialCallbacks(listener);
        public static void setSkippableVideoCallbacks(ISkippableVideoAdListener listener) => getInstance().setSkippableVideoCallbacks(listener);
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) => getInstance().setNonSkippableVideoCallbacks(listener);
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => getInstance().setRewardedVideoCallbacks(listener);
        public static void show(int adTypes) => getInstance().show(adTypes);
        public static void show(int adTypes, string placement) => getInstance().show(adTypes, placement);
    }
}
