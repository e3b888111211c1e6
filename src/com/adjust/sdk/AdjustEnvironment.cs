/*
 * Selects the sandbox or production environment; Sandbox is the default zero value.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production,
    }
}
