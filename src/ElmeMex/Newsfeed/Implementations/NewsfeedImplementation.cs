using ElmeMex.Newsfeed.Settings;

namespace ElmeMex.Newsfeed.Implementations
{
    /// <summary>
    /// Newsfeed implementation.
    /// </summary>
    public interface NewsfeedImplementation
    {
        /// <summary>Starts the newsfeed.</summary>
        void StartNewsfeed(ManagerDelegate.NewsfeedManagerDeleagate managerDelegate);
        /// <summary>Shows the board.</summary>
        bool ShowBoard();
        /// <summary>Shows the urgent board.</summary>
        bool ShowUrgentBoard();
        /// <summary>Dismisses the board.</summary>
        void DismissBoard();
        /// <summary>Sets the state of the paying user.</summary>
        void SetPayingUser(uint isPayingUser);
        /// <summary>Gets the unread messages count.</summary>
        int GetUnreadMessagesCount();
        /// <summary>Gets the unread urgent messages count.</summary>
        int GetUnreadUrgentMessagesCount();
        /// <summary>Gets the messages count.</summary>
        int GetMessagesCount();
        /// <summary>Gets the minimum session duration.</summary>
        int GetMinimumSessionDuration();
        /// <summary>Sets the minimum session duration.</summary>
        void SetMinimumSessionDuration(int duration);
        /// <summary>Gets the urgent messages delay.</summary>
        int GetUrgentMessagesDelay();
        /// <summary>Sets the urgent messages delay.</summary>
        void SetUrgentMessagesDelay(int duration);
        /// <summary>Sets the sandbox mode.</summary>
        void SetSandBox(uint sandBoxMode);
        /// <summary>Sets the logs enabled value.</summary>
        void SetLogsEnabled(bool isEnabled);
        /// <summary>Sets the newsfeed to show the number of unread news on the app badge.</summary>
        /// <param name="showBadge">If the value is 0, the feature will be disabled. Otherwise, it will be enabled.</param>
        void SetShowBadge(uint showBadge);
        /// <summary>Checks whether the urgent board could be shown or not.</summary>
        bool CanShowUrgentBoard();
        /// <summary>Checks whether the newsfeed is running or not.</summary>
        bool IsRunning();
        /// <summary>
        /// The interface does not say whether values given to the Set* methods survive this call.
        /// Reapply any that matter after calling it.
        /// </summary>
        void Reset();
    }
}
