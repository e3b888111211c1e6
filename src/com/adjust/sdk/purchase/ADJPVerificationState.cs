/*
 * Purchase verification outcome: passed, failed, unknown or not verified, numbered 0 to 3 in that
 * order.
 */
namespace com.adjust.sdk.purchase
{
    public enum ADJPVerificationState
    {
        ADJPVerificationStatePassed,
        ADJPVerificationStateFailed,
        ADJPVerificationStateUnknown,
        ADJPVerificationStateNotVerified,
    }
}
