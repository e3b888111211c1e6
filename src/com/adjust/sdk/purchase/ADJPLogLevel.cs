/*
 * Log levels numbered from Verbose 1 to Assert 6; no member is zero, so default(ADJPLogLevel)
 * matches no named level.
 */
namespace com.adjust.sdk.purchase
{
    public enum ADJPLogLevel
    {
        Verbose = 1,
        Debug = 2,
        Info = 3,
        Warn = 4,
        Error = 5,
        Assert = 6,
    }
}
