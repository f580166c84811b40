/*
 * Creates the ad client: each call to GetAppodealAdsClient returns a new Android Appodeal client.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Android;

namespace AppodealAds.Unity
{
    class AppodealAdsClientFactory
    {
        internal static IAppodealAdsClient GetAppodealAdsClient()
        {
                return new AppodealAds.Unity.Android.AndroidAppodealClient();
        }
    }
}
