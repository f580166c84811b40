// Stand-in for the Appodeal ad SDK (not the SDK): the listener that AdManager implements, see README.md.
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed();
        void onRewardedVideoFinished(int amount, string name);
    }
}
