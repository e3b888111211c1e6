using System;
using ElmeMex.Rate.Settings;

namespace ElmeMex.Rate.ManagerDelegate
{
    /// \brief Delegate for the user to implement.
    ///
    /// It's called from the different implementations to allow the user to set parameters and perform actions at certain events or states.
    ///
    public interface RateManagerDeleagate
    {
        /// <summary>
        /// Allows the users implement some getter(s).
        /// </summary>
        /// <returns>An RateSettings instance with the setting values.</returns>
        RateSettings GetSettings();

        /// <summary>
        /// Allows the user to perform custom actions right before it's gonna display the Rate popup.
        /// </summary>
        void PopupWillAppearBehaviour();

        /// <summary>
        /// Allows the user to perform custom actions right after it displayed the Rate popup.
        /// </summary>
        void PopupDidAppearBehaviour();

        /// <summary>
        /// Allows the user to perform custom actions right before it's gonna close the Rate popup.
        /// </summary>
        void PopupWillDisappearBehaviour();

        /// <summary>
        /// Allows the user to perform custom actions right after it closed the Rate popup.
        /// </summary>
        void PopupDidDisappearBehaviour();

        /// <summary>Show Rate popup and perform a custom action for each of the options</summary>
        void ShowRatePopupBehaviour(Action rateBehaviour, Action cancelBehaviour);
    }
}
