// Stand-in for the Appodeal ad SDK (not the SDK): the client that Appodeal forwards its calls to, see README.md.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
        void initialize(string appKey, int adTypes);
        void confirm(int adTypes);
        void cache(int adTypes);
        void setTesting(bool test);
        void setAutoCache(int adTypes, bool autoCache);
        void setSmartBanners(bool value);
        void setBannerCallbacks(IBannerAdListener listener);
        void setInterstitialCallbacks(IInterstitialAdListener listener);
        void setSkippableVideoCallbacks(ISkippableVideoAdListener listener);
        void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener);
        void setRewardedVideoCallbacks(IRewardedVideoAdListener listener);
        void show(int adTypes);
        void show(int adTypes, string placement);
    }
}
