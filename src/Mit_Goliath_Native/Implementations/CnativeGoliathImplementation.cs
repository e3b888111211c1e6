using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json;
using UnityEngine;
using AOT;
using Dalvitix_ServicesUtils;
using GoliathSimple;

namespace Mit_Goliath_Native.Implementations
{
	public class CnativeGoliathImplementation : MonoBehaviour, GoliathImplementation
	{
		#region Native Methods
		[DllImport("mcgoliath")] static extern void goliathSetEnvironment(string environment);
		[DllImport("mcgoliath")] static extern void goliathSetSender(string sender);
		[DllImport("mcgoliath")] static extern void goliathSetGameName(string gameName);
		[DllImport("mcgoliath")] static extern void goliathSetup(string gameId, string apiKey, string version, string endpointUrl, string sharedSecret);
		[DllImport("mcgoliath")] static extern void goliathSetMaxNumberOfEventsPerPackage(int eventsNumber);
		[DllImport("mcgoliath")] static extern void goliathSetTransmissionInterval(int interval);
		[DllImport("mcgoliath")] static extern void goliathSetSerializationInterval(int interval);
		[DllImport("mcgoliath")] static extern void goliathSetCallbacks(FlowDelegate onStart, FlowDelegate onStop, FlowDelegate onSendSuccess, FlowDelegate onSendError,
			TransmissionSuccessDelegate onTransmissionSuccess, TransmissionFailureDelegate onTransmissionFailure);
		[DllImport("mcgoliath")] static extern void goliathSetUserId(string userId);
		[DllImport("mcgoliath")] static extern void goliathSetSessionId(string sessionId);
		[DllImport("mcgoliath")] static extern void goliathClearGlobalParameters();
		[DllImport("mcgoliath")] static extern void goliathAddGlobalParameter(string key, string value);
		[DllImport("mcgoliath")] static extern int goliathPostEvent(string eventType, string jsonParameters);
		[DllImport("mcgoliath")] static extern void goliathStart();
		[DllImport("mcgoliath")] static extern void goliathStop();
		[DllImport("mcgoliath")] static extern IntPtr goliathGetPathForSavedFile();
		#endregion Native Methods

		public delegate void FlowDelegate();
		public delegate void TransmissionSuccessDelegate(string receivedData, string requestTransmitted);
		public delegate void TransmissionFailureDelegate(int errorCode, string requestTransmitted);

		static CallbackEvents callbackEvents = new CallbackEvents();
		static Action onStart, onStop, onSendSuccess, onSendError;
		static Action<string, string> onTransmissionSuccess;
		static Action<int, string> onTransmissionFailure;

		static FlowDelegate startBehaviour = StartCallback, stopBehaviour = StopCallback, sendSuccessBehaviour = SendSuccessCallback, sendErrorBehaviour = SendErrorCallback;
		static TransmissionSuccessDelegate transmissionSuccessBehaviour = TransmissionSuccessCallback;
		static TransmissionFailureDelegate transmissionFailureBehaviour = TransmissionFailureCallback;

		Dictionary<string, string> globalParameters = new Dictionary<string, string>();

		[MonoPInvokeCallback(typeof(FlowDelegate))] static void StartCallback() { Enqueue(onStart); }
		[MonoPInvokeCallback(typeof(FlowDelegate))] static void StopCallback() { Enqueue(onStop); }
		[MonoPInvokeCallback(typeof(FlowDelegate))] static void SendSuccessCallback() { Enqueue(onSendSuccess); }
		[MonoPInvokeCallback(typeof(FlowDelegate))] static void SendErrorCallback() { Enqueue(onSendError); }

		[MonoPInvokeCallback(typeof(TransmissionSuccessDelegate))]
		static void TransmissionSuccessCallback(string receivedData, string requestTransmitted)
		{
			if (onTransmissionSuccess != null)
				callbackEvents.AddEvent(delegate() { onTransmissionSuccess(receivedData, requestTransmitted); });
		}

		[MonoPInvokeCallback(typeof(TransmissionFailureDelegate))]
		static void TransmissionFailureCallback(int errorCode, string requestTransmitted)
		{
			if (onTransmissionFailure != null)
				callbackEvents.AddEvent(delegate() { onTransmissionFailure(errorCode, requestTransmitted); });
		}

		static void Enqueue(Action callback)
		{
			callbackEvents.AddEvent(callback);
		}

		void Awake()
		{
			goliathSetCallbacks(startBehaviour, stopBehaviour, sendSuccessBehaviour, sendErrorBehaviour, transmissionSuccessBehaviour, transmissionFailureBehaviour);
		}

		void Update()
		{
			callbackEvents.TryInvokeEvents();
		}

		public void SetEnvironment(string environment) { goliathSetEnvironment(environment); }
		public void SetSender(string sender) { goliathSetSender(sender); }
		public void SetGameName(string gameName) { goliathSetGameName(gameName); }

		public void Setup(string gameId, string apiKey, string version, string endpointUrl, string sharedSecret)
		{
			goliathSetup(gameId, apiKey, version, endpointUrl, sharedSecret);
		}

		public void SetMaxNumberOfEventsPerPackage(int eventsNumber) { goliathSetMaxNumberOfEventsPerPackage(eventsNumber); }
		public void SetTransmissionInterval(int interval) { goliathSetTransmissionInterval(interval); }
		public void SetSerializationInterval(int interval) { goliathSetSerializationInterval(interval); }

		public void SetOnStartCallback(Action callback) { onStart = callback; }
		public void SetOnStopCallback(Action callback) { onStop = callback; }
		public void SetSendSuccessCallback(Action callback) { onSendSuccess = callback; }
		public void SetSendErrorCallback(Action callback) { onSendError = callback; }
		public void SetTransmissionSuccessCallback(Action<string, string> callback) { onTransmissionSuccess = callback; }
		public void SetTransmissionFailureCallback(Action<int, string> callback) { onTransmissionFailure = callback; }

		public void SetUserId(string userId) { goliathSetUserId(userId); }
		public void SetSessionId(string sessionId) { goliathSetSessionId(sessionId); }

		public Dictionary<string, string> GetGlobalParameters()
		{
			return new Dictionary<string, string>(globalParameters);
		}

		public void SetGlobalParameters(Dictionary<string, object> parameters)
		{
			globalParameters.Clear();
			goliathClearGlobalParameters();
			foreach (KeyValuePair<string, object> kvp in parameters)
			{
				AddGlobalParameter(kvp.Key, Convert.ToString(kvp.Value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		public void AddGlobalParameter(string key, string value)
		{
			globalParameters[key] = value;
			goliathAddGlobalParameter(key, value);
		}

		public void PostEvent(string eventType, Dictionary<string, object> eventParameters)
		{
			Result result = (Result)goliathPostEvent(eventType, JsonSerializer.Serialize(eventParameters ?? new Dictionary<string, object>()));
			if (result != Result.Success)
			{
				Debug.LogWarning("Goliath: event " + eventType + " rejected: " + result);
			}
		}

		public void PostClientInitEvent(ClientInitData data)
		{
			IntPtr ev = Implementation.ClientInitCreate();
			Implementation.ClientInitSetDeviceCompromised(ev, data.deviceIsJailbroken);
			Implementation.ClientInitSetNotificationsEnabled(ev, data.pushNotificationsAreEnabled);
			Implementation.ClientInitSetPushToken(ev, data.pushNotificationsToken);
			Implementation.ClientInitSetNotificationId(ev, data.launchingNotificationId);
			Implementation.ClientInitSetFacebookId(ev, data.facebookUserId);
			Implementation.ClientInitSetFacebookIdForBusiness(ev, data.facebookTokenForBusiness);
			Implementation.ClientInitSetGooglePlusId(ev, data.googlePlusUserId);
			Implementation.ClientInitSetGoogleGamerId(ev, data.googleGamerId);
			Implementation.ClientInitSetNorronorId(ev, data.norronorUserId);
			Implementation.ClientInitSetDateOfBirth(ev, data.dateOfBirth);
			Implementation.ClientInitSetGender(ev, data.gender);
			Implementation.ClientInitSetEmail(ev, data.email);
			Implementation.ClientInitPost(ev);
			Implementation.ClientInitDestroy(ev);
		}

		public void GoliathStart() { goliathStart(); }
		public void GoliathStop() { goliathStop(); }

		public string GetPathForSavedFile()
		{
			return Marshal.PtrToStringAnsi(goliathGetPathForSavedFile());
		}
	}
}
