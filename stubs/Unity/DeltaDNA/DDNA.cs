// Stand-in for the DeltaDNA analytics SDK: records the events it is given (name and params) and logs them.
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class DDNA
    {
        private static DDNA s_instance;

        public static DDNA Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new DDNA();
                }
                return s_instance;
            }
        }

        public IosNotifications IosNotifications { get; private set; }
        public AndroidNotifications AndroidNotifications { get; private set; }
        public Logger.Level LoggingLevel { get; private set; }
        public string ClientVersion { get; set; }
        public string EnvironmentKey { get; private set; }
        public string UserID { get; private set; }
        public bool HasStarted { get; private set; }
        public List<GameEvent> Events { get; private set; }

        private DDNA()
        {
            IosNotifications = new IosNotifications();
            AndroidNotifications = new AndroidNotifications();
            Events = new List<GameEvent>();
        }

        static DDNA()
        {
            EngineHost.Host.Resetting += () => s_instance = null;
        }

        public void SetLoggingLevel(Logger.Level level)
        {
            LoggingLevel = level;
        }

        /// <summary>
        /// The collect and engage URLs are ignored; the real SDK talks to those services.
        /// </summary>
        public void StartSDK(string envKey, string collectUrl, string engageUrl, string userId)
        {
            EnvironmentKey = envKey;
            UserID = userId;
            HasStarted = true;
            Debug.Log("[DDNA] started for user " + userId);
        }

        /// <summary>
        /// Events stay in Events and the log; nothing is uploaded.
        /// </summary>
        public GameEvent RecordEvent(GameEvent gameEvent)
        {
            Events.Add(gameEvent);
            Debug.Log("[DDNA] " + gameEvent);
            return gameEvent;
        }
    }

    public class Logger
    {
        public enum Level
        {
            DEBUG,
            INFO,
            WARN,
            ERROR
        }
    }

    public class GameEvent
    {
        public string Name { get; private set; }
        public Dictionary<string, object> Parameters { get; private set; }

        public GameEvent(string name)
        {
            Name = name;
            Parameters = new Dictionary<string, object>();
        }

        public GameEvent AddParam(string key, object value)
        {
            Parameters[key] = value;
            return this;
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> p in Parameters)
            {
                parts.Add(p.Key + "=" + p.Value);
            }
            return Name + " {" + string.Join(", ", parts) + "}";
        }
    }
}
