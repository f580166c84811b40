// Stand-in for the Appodeal ad SDK (not the SDK): the listener that AdManager implements, see README.md.
namespace AppodealAds.Unity.Common
{
    public interface ISkippableVideoAdListener
    {
        void onSkippableVideoLoaded();
        void onSkippableVideoFailedToLoad();
        void onSkippableVideoShown();
        void onSkippableVideoClosed();
        void onSkippableVideoFinished();
    }
}
