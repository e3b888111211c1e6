/*
 * String constants naming the action kinds, so code compares against one shared value instead of
 * repeating literals.
 */
namespace CyveNix.Components
{
    public static class ActionTypes
    {
        /// <summary>
        /// These are const, so their values are built into calling assemblies, and changing one
        /// means rebuilding those assemblies.
        /// </summary>
        public const string InApp = "in_app_purchase";
        public const string SoftPurchase = "soft_purchase";
        public const string Dismiss = "dismiss";
        public const string Redirect = "redirect";
        public const string Store = "store";
        public const string Url = "url";
    }
}
