/*
 * Pushes the friends notification settings to the server. Send builds the request from the current
 * settings in FriendsManager and sends it over TCP. BuildRequestData turns the two positive flags
 * into two disable settings, each wrapped as a named bool by BuildBoolSetting.
 */
using UnityEngine;

public class OnUpdateSettings : BaseCallbackHandler
{
	public OnUpdateSettings()
	{
	}

	#region Send
	public static void Send()
	{
		golf.req message = new golf.req ();
		message.type = golf.req.type_enum.update_settings_request_data;
		message.update_settings_request_data = BuildRequestData ();

		GolfNetworkManager.Instance.SendRequest (
			NetworkManager.ConnectionType.Tcp,
			message);
	}

	private static golf.update_settings_request BuildRequestData()
	{
		FriendsNotificationsSettings settings = FriendsManager.Instance.NotificationSettings;

		// The server settings are phrased as disables, so each flag is negated. For example,
		// ShouldSendMyStatus true sends disable_my_status_to_friends false.
		bool shouldIgnoreMyOnlineStatus = !settings.ShouldSendMyStatus;
		bool shouldIgnoreFriendsStatuses = !settings.ShouldReceiveFriendsStatus;

		golf.update_settings_request requestData = new golf.update_settings_request ();
		// Both settings are added on every call, whether or not they changed.
		requestData.settings.Add (BuildBoolSetting (golf.setting.setting_enum.disable_my_status_to_friends, shouldIgnoreMyOnlineStatus));
		requestData.settings.Add (BuildBoolSetting (golf.setting.setting_enum.disable_friends_status_to_me, shouldIgnoreFriendsStatuses));

		return requestData;
	}

	private static golf.setting BuildBoolSetting(golf.setting.setting_enum name, bool value)
	{
		return new golf.setting {
			name = name,
			value = new golf.setting_value {
				bool_value = value
			}
		};
	}
	#endregion
}
