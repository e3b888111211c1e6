/*
 * Outcome of playing a video; FinishedSuccessfully is the default zero value.
 */
namespace Mit_VideoAds.Utils
{
    public enum VideoPlayResult
    {
        FinishedSuccessfully, Skipped, RequestFailed,
    }
}
