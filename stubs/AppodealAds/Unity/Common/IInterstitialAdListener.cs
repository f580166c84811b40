// Stand-in for the Appodeal ad SDK (not the SDK): the listener that AdManager implements, see README.md.
namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClicked();
        void onInterstitialClosed();
    }
}
