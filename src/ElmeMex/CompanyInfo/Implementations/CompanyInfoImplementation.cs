namespace ElmeMex.CompanyInfo.Implementations
{
    /// <summary>
    /// Interface for the implementations used on the CompanyInfo service. This service allows apps to display
    /// content with useful information to the player: e.g. customer support, more games, terms and conditions, etc.
    /// </summary>
    public interface CompanyInfoImplementation
    {
        /// <summary>
        /// Initializes the service.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Displays the Customer Support page.
        /// </summary>
        void DisplayCustomerSupportPage();

        /// <summary>
        /// Displays the More Games page.
        /// </summary>
        void DisplayMoreGamesPage();

        /// <summary>
        /// Displays the Corporate Info page.
        /// </summary>
        void DisplayCorporateInfo();

        /// <summary>
        /// Displays the Privacy Policy page.
        /// </summary>
        void DisplayPrivacyPolicy();

        /// <summary>
        /// Displays the Terms and Conditions page.
        /// </summary>
        void DisplayTermsAndConditions();
    }
}
