// SettingsChangesListener.cs
public interface SettingsChangesListener
{
     /// <summary>
     /// Callback raised when reception of friend status is disabled.
     /// </summary>
     void OnFriendsStatusReceptionDisabled();
}
