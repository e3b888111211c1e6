using System;
using System.Collections.Generic;

namespace Mit_Goliath_Native.Implementations
{
	public interface GoliathImplementation
	{
		void SetEnvironment(string environment);
		void SetSender(string sender);
		void SetGameName(string gameName);
		void Setup(string gameId, string apiKey, string version, string endpointUrl, string sharedSecret);
		void SetMaxNumberOfEventsPerPackage(int eventsNumber);
		void SetTransmissionInterval(int interval);
		void SetSerializationInterval(int interval);

		void SetOnStartCallback(Action callback);
		void SetOnStopCallback(Action callback);
		void SetSendSuccessCallback(Action callback);
		void SetSendErrorCallback(Action callback);
		void SetTransmissionSuccessCallback(Action<string, string> callback);
		void SetTransmissionFailureCallback(Action<int, string> callback);

		void SetUserId(string userId);
		void SetSessionId(string sessionId);
		Dictionary<string, string> GetGlobalParameters();
		void SetGlobalParameters(Dictionary<string, object> globalParameters);
		void AddGlobalParameter(string key, string value);

		void PostEvent(string eventType, Dictionary<string, object> eventParameters);
		void PostClientInitEvent(ClientInitData data);
		void GoliathStart();
		void GoliathStop();
		string GetPathForSavedFile();
	}
}
