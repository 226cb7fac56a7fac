// Stand-in for the GameSparks SDK's LogEventRequest, LogEventResponse and GSData: a logged event runs the server's
// script for its event key, which here answers with the script data the game backend's stored data holds for that
// key (BackendStore); an event key without one is answered with an error.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrataRen.Framework.Services.GameBackend.Persistency;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Core
{
    /// <summary>A GameSparks data object over its JSON.</summary>
    public class GSData
    {
        readonly JObject m_json;

        public GSData(JObject json)
        {
            m_json = json;
        }

        public GSData GetGSData(string name)
        {
            return m_json[name] is JObject child ? new GSData(child) : null;
        }

        public string GetString(string name)
        {
            JToken token = m_json[name];
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        public bool? GetBoolean(string name)
        {
            JToken token = m_json[name];
            return token != null && token.Type == JTokenType.Boolean ? (bool?)token : null;
        }
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse
    {
        public bool HasErrors { get; internal set; }

        public GSData ScriptData { get; internal set; }

        public string JSONString { get; internal set; }
    }
}

namespace GameSparks.Api.Requests
{
    public class LogEventRequest
    {
        string m_eventKey;
        readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string eventKey)
        {
            m_eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            m_attributes[name] = value;
            return this;
        }

        /// <summary>
        /// This stub never reads the stored attributes and calls the callback before Send returns,
        /// unlike the GameSparks SDK, which sends the attributes to the server's script and answers
        /// later, when the reply arrives.
        /// </summary>
        public void Send(Action<LogEventResponse> callback)
        {
            BackendData data = BackendStore.Load();
            JObject scriptData;
            var response = new LogEventResponse();
            if (data == null)
            {
                response.HasErrors = true;
                response.JSONString = "{\"error\":{\"connection\":\"UNREACHABLE\"}}";
            }
            else if (m_eventKey == null || !data.scriptEvents.TryGetValue(m_eventKey, out scriptData))
            {
                response.HasErrors = true;
                response.JSONString = "{\"@class\":\".LogEventResponse\",\"error\":{\"eventKey\":\"INVALID\"}}";
            }
            else
            {
                response.ScriptData = new GSData(scriptData);
                response.JSONString = "{\"@class\":\".LogEventResponse\",\"scriptData\":" + scriptData.ToString(Formatting.None) + "}";
            }
            if (callback != null)
                callback(response);
        }
    }
}
