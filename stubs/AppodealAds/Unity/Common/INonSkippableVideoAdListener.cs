// Stand-in for the Appodeal ad SDK (not the SDK): the listener that AdManager implements, see README.md.
namespace AppodealAds.Unity.Common
{
    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoClosed();
        void onNonSkippableVideoFinished();
    }
}
