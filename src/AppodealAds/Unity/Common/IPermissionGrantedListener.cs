/*
 * Receives integer results for external-storage write and coarse-location permission responses.
 */
namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);

        void accessCoarseLocationResponse(int result);
    }
}
