using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameAnalytics;
using BrataRen.Framework.Services.UserService;

namespace BrataRen.Framework.Services.Analytics
{
    /// <summary>
    /// Sends events to the game-analytics server. Each event carries its own fields, then the
    /// player's ID, the application ID and environment from the "AnalyticsService" context, the
    /// context's payload extras and the config values added here; a field of the event wins over
    /// a config value of the same name.
    /// </summary>
    public class AnalyticsService : IAnalytics
    {
        private readonly Dictionary<string, Func<string>> configValues = new Dictionary<string, Func<string>>();

        /// <summary>
        /// i_configValues may be null; each value is read when an event is sent.
        /// </summary>
        public AnalyticsService(Dictionary<string, Func<string>> i_configValues)
        {
            if (i_configValues != null)
            {
                foreach (KeyValuePair<string, Func<string>> entry in i_configValues)
                {
                    configValues[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>
        /// Adds a value read again for every event, so a later change of its source is reported.
        /// </summary>
        public void AddConfigFromContext(string i_key, Func<string> i_getter)
        {
            configValues[i_key] = i_getter;
        }

        public void TrackEvent(string i_eventName, Dictionary<string, string> i_fields)
        {
            var payload = new Dictionary<string, string>();

            IUserService userService = ServiceLocator.Instance != null ? ServiceLocator.Instance.GetService<IUserService>() : null;
            if (userService != null)
            {
                payload["user_id"] = userService.GetUserID();
            }

            Context.Context context = Context.Context.GetInstance();
            object applicationId = context.GetData(AnalyticsServiceConstants.CONTEXT_NAME, AnalyticsServiceConstants.APPLICATION_ID);
            if (applicationId != null)
            {
                payload["application_id"] = applicationId.ToString();
            }
            object environment = context.GetData(AnalyticsServiceConstants.CONTEXT_NAME, AnalyticsServiceConstants.ENVIRONMENT);
            if (environment != null)
            {
                payload["environment"] = environment.ToString();
            }

            var extras = context.GetData(AnalyticsServiceConstants.CONTEXT_NAME, AnalyticsServiceConstants.PAYLOAD_EXTRAS) as Dictionary<string, Func<string>>;
            if (extras != null)
            {
                foreach (KeyValuePair<string, Func<string>> extra in extras)
                {
                    payload[extra.Key] = extra.Value();
                }
            }

            foreach (KeyValuePair<string, Func<string>> config in configValues)
            {
                payload[config.Key] = config.Value();
            }

            if (i_fields != null)
            {
                foreach (KeyValuePair<string, string> field in i_fields)
                {
                    payload[field.Key] = field.Value;
                }
            }

            GameAnalyticsServer.Post(i_eventName, payload);
        }

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
