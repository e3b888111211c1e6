// Stands in for the Adjust attribution SDK (com.adjust.sdk.Adjust, AdjustConfig, AdjustEvent): the game's
// facade GolfAdjust starts it and tracks events; here tracked events are logged and appended to
// adjust_events.log in the working directory instead of being sent.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public string appToken;
        public AdjustEnvironment environment;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }
    }

    public class AdjustEvent
    {
        public string eventToken;
        public Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void addCallbackParameter(string key, string value)
        {
            callbackParameters[key] = value;
        }
    }

    public static class Adjust
    {
        static AdjustConfig config;

        public static void start(AdjustConfig adjustConfig)
        {
            config = adjustConfig;
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (config == null)
            {
                return;
            }
            List<string> parameters = new List<string>();
            foreach (KeyValuePair<string, string> kvp in adjustEvent.callbackParameters)
            {
                parameters.Add(kvp.Key + "=" + kvp.Value);
            }
            string line = config.environment + " " + adjustEvent.eventToken + " " + string.Join("&", parameters);
            Debug.Log("Adjust: " + line);
            File.AppendAllText("adjust_events.log", line + "\n");
        }
    }
}
