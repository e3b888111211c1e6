/*
 * Keeps two friend-status preferences and stores each one in PlayerPrefs as 1 or 0. Local setters
 * save the value and then send OnUpdateSettings, while UpdateSettings applies values from the host
 * without sending. Turning off friend-status reception tells the listener.
 */
using System.Collections.Generic;
using UnityEngine;

using golf;

public class FriendsNotificationsSettings {

	const string pprefsKey_receiveFriendsStatus = "receive_friends_status";
	const string pprefsKey_sendMyStatus = "send_my_status";

	#region Properties

	public bool ShouldReceiveFriendsStatus { get; private set; }
	public bool ShouldSendMyStatus { get; private set; }

	#endregion

	SettingsChangesListener listener = null;

	public FriendsNotificationsSettings() {
		// A missing key reads as 0, so both settings default to false.
		ShouldReceiveFriendsStatus = PlayerPrefs.GetInt(pprefsKey_receiveFriendsStatus, 0) == 1;
		ShouldSendMyStatus = PlayerPrefs.GetInt(pprefsKey_sendMyStatus, 0) == 1;
	}

	public void SetListener (SettingsChangesListener listener) {
		this.listener = listener;
	}

	public void SetReceiveFriendsStatus(bool value) {
		Update_ReceiveFriendsStatus(value);

		OnUpdateSettings.Send();
	}

	public void SetSendMyStatus(bool value) {
		Update_SendMyStatus(value);

		OnUpdateSettings.Send();
	}

	/// Should be used when received from host... won't be sending this data back!
	public void UpdateSettings(List<setting> settingsList) {
		if(settingsList == null) return; // early exit

		// Host settings are "disable" flags, so each value is inverted: a bool_value of true sets
		// the matching Should property to false. Names not listed are ignored.
		for(int i = 0, count = settingsList.Count; i < count; ++i) {
			bool enabled = settingsList[i].value.bool_value;
			switch(settingsList[i].name) {

			case setting.setting_enum.disable_friends_status_to_me:
				Update_ReceiveFriendsStatus(!enabled);
				break;

			case setting.setting_enum.disable_my_status_to_friends:
				Update_SendMyStatus(!enabled);
				break;
			}
		}
	}

	/// <summary>
	/// The listener is called on every write of false, even when reception was already off, and
	/// never when it is turned on.
	/// </summary>
	void Update_ReceiveFriendsStatus (bool value) {
		this.ShouldReceiveFriendsStatus = value;
		PlayerPrefs.SetInt(pprefsKey_receiveFriendsStatus, value ? 1 : 0);

		if(listener != null && !value) this.listener.OnFriendsStatusReceptionDisabled();

	}

	void Update_SendMyStatus (bool value) {
		this.ShouldSendMyStatus = value;
		PlayerPrefs.SetInt(pprefsKey_sendMyStatus, value ? 1 : 0);
	}
}
