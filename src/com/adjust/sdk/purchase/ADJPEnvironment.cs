/*
 * Selects the sandbox or production environment for purchases; Sandbox is the default zero value.
 */
namespace com.adjust.sdk.purchase
{
    public enum ADJPEnvironment
    {
        Sandbox,
        Production,
    }
}
