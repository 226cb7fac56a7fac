// Stand-in for the device's local-notification list (there is no device): it keeps what is scheduled, prints each
// one in the log, and forgets them all when cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.Notifications
{
    public static class LocalNotifications
    {
        public class Scheduled
        {
            public string text;
            public DateTime fireTime;
        }

        static readonly List<Scheduled> s_scheduled = new List<Scheduled>();

        public static IList<Scheduled> All
        {
            get { return s_scheduled.AsReadOnly(); }
        }

        public static void Schedule(string text, DateTime fireTime)
        {
            s_scheduled.Add(new Scheduled { text = text, fireTime = fireTime });
            Debug.Log("Local notification scheduled for " + fireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + text);
        }

        public static void ClearAll()
        {
            s_scheduled.Clear();
            Debug.Log("Local notifications cleared");
        }
    }
}
