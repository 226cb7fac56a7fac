// Stand-in for Unity Analytics (UnityEngine.Analytics): a custom event is written as one line to the console, as
// the device log shows it; like the service, it refuses more than 100 custom events within an hour.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        TooManyRequests
    }

    public static class Analytics
    {
        const int k_maxEventsPerHour = 100;

        static readonly Queue<DateTime> s_sent = new Queue<DateTime>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            DateTime now = DateTime.UtcNow;
            while (s_sent.Count > 0 && now - s_sent.Peek() >= TimeSpan.FromHours(1))
                s_sent.Dequeue();
            if (s_sent.Count >= k_maxEventsPerHour)
                return AnalyticsResult.TooManyRequests;
            s_sent.Enqueue(now);
            Console.WriteLine("[UnityAnalytics] " + customEventName + " " + JsonConvert.SerializeObject(eventData));
            return AnalyticsResult.Ok;
        }
    }
}
