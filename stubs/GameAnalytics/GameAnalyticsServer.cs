// Stand-in for the company's game-analytics server that AnalyticsService sends its events to over the network:
// every event that reaches it is grabbed into Received and written as one line to the console, as the server's
// log would show it.
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameAnalytics.EventGrabber;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.GameAnalytics
{
    public static class GameAnalyticsServer
    {
        public static readonly List<GrabbedEvent> Received = new List<GrabbedEvent>();

        public static void Post(string i_eventName, Dictionary<string, string> i_payload)
        {
            Received.Add(new GrabbedEvent(i_eventName, new Dictionary<string, string>(i_payload)));
            Console.WriteLine("[GameAnalytics] " + i_eventName + " " + JsonConvert.SerializeObject(i_payload));
        }
    }
}

namespace BrataRen.Framework.Services.GameAnalytics.EventGrabber
{
    /// <summary>One event as the server received it.</summary>
    public class GrabbedEvent
    {
        public readonly string Name;
        public readonly Dictionary<string, string> Fields;

        public GrabbedEvent(string i_name, Dictionary<string, string> i_fields)
        {
            Name = i_name;
            Fields = i_fields;
        }
    }
}
