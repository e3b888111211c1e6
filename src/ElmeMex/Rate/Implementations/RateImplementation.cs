using ElmeMex.Rate.ManagerDelegate;

namespace ElmeMex.Rate.Implementations
{
    /// <summary>
    /// Settings and popup callbacks come from the delegate given to StartWithDelegate. That call is
    /// therefore expected before CanShowRatePopup or the Show* methods.
    /// </summary>
    public interface RateImplementation
    {
        /// <summary>
        /// Starts the service with the given delegate.
        /// </summary>
        /// <param name="managerDelegate">The delegate that provides the settings and the popup callbacks.</param>
        void StartWithDelegate(RateManagerDeleagate managerDelegate);

        /// <summary>
        /// Method to check if the Rate popup is ready to be shown.
        /// </summary>
        bool CanShowRatePopup();

        /// <summary>
        /// Shows the Rate popup if the criteria is met.
        /// </summary>
        /// <returns>true if the popup is going to be shown, false otherwise.</returns>
        bool ShowRatePopup();

        /// <summary>
        /// Shows the Rate popup if it is Unlocked and the criteria is met.
        /// </summary>
        /// <param name="identifier">A unique string to identify the popup.</param>
        /// <returns>true if it is ready to be shown, false otherwise.</returns>
        bool ShowRatePopupWithId(string identifier);

        /// <summary>
        /// Disables the service.
        /// </summary>
        void Disable();

        /// <summary>
        /// Enables the service if it was disabled.
        /// </summary>
        void Enable();

        /// <summary>
        /// Triggers a flag so the popup could be shown.
        /// </summary>
        void ExperienceCompleted();

        bool RequestIgnoreAppOnBackgroundOnce();

        /// <summary>
        /// Only toggles logging. Enable and Disable are the separate members that switch the
        /// service itself.
        /// </summary>
        void SetLogsEnabled(bool enabled);
    }
}
