using System;
using ElmeMex.Newsfeed.Settings;

namespace ElmeMex.Newsfeed.ManagerDelegate
{
    /// \brief Delegate for the user to implement.
    ///
    /// It's called from the different implementations to allow the user to set parameters and perform actions at certain events or states.
    ///
    public interface NewsfeedManagerDeleagate
    {
        /// \brief Allows the users implement some getter(s).
        ///
        /// \return An NewsfeedSettings instance with the setting values.
        ///
        NewsfeedSettings GetSettings();

        /// \brief Allows the user to perform actions right when the board screen is about to appear.
        ///
        /// \sa OnBoardDidAppear.
        void OnBoardWillAppear();

        /// \brief Allows the user to perform actions right after the board screen appeared.
        ///
        /// \sa OnBoardWillAppear.
        void OnBoardDidAppear();

        /// \brief Allows the user to perform actions right when the board screen is about to disappear.
        ///
        /// \sa OnBoardDidDisappear.
        void OnBoardWillDisappear();

        /// \brief Allows the user to perform actions right after the board screen disappeared.
        ///
        /// \sa OnBoardWillDisappear.
        void OnBoardDidDisappear();

        /// \brief Allows the user to perform actions or get the new available pin when the Newsfeed availability changes.
        ///
        /// \param availability The new pin availability.
        void OnAvailabilityChanged(uint availability);

        /// \brief Allows the user to know the current unread messages count.
        ///
        /// \param currentUnreadMessagesCount The current unread messages count.
        void OnUnreadMessagesCountChanged(uint currentUnreadMessagesCount);
    }
}
