/*
 * Keeps timers by id and an estimate of how far the backend clock is ahead of the device clock.
 * Every timer is given this manager, and ServerNow is device UTC plus that delta. Starting an id
 * again replaces its timer. A stopped timer stays in the table until it is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.Timing;

namespace BrataRen.Framework.Services
{
    public class TimerManager : ITimerManager
    {
        private readonly Dictionary<string, TimerData> timers = new Dictionary<string, TimerData>();

        /// <summary>
        /// Seconds the server clock is ahead of the device. It is negative when the server is
        /// behind, and 0 until the first reply.
        /// </summary>
        public double RemoteLocalTimeDelta { get; private set; }

        internal DateTime ServerNow
        {
            get { return DateTime.UtcNow.AddSeconds(RemoteLocalTimeDelta); }
        }

        /// <summary>
        /// Asks the game backend for its clock; until it answers, the previous delta stays.
        /// </summary>
        public void UpdateRemoteTime()
        {
            // Taken before the request, so the delta also counts the reply's travel time. A
            // request sent at device time 100 s and answered with server time 103 s gives 3.
            DateTime askedAt = DateTime.UtcNow;
            ServiceLocator.Instance.GetService<IGameBackendService>().GetServerTime((DateTime serverTime) =>
            {
                RemoteLocalTimeDelta = (serverTime - askedAt).TotalSeconds;
            }, (GameBackendServiceException ex) =>
            {
                Debug.LogWarning("[TimerManager] Couldn't get the server time: " + ex);
            });
        }

        public TimerData StartTimer(string i_id, long i_durationSeconds)
        {
            TimerData timer = new TimerData(this, i_id, i_durationSeconds);
            timers[i_id] = timer;
            return timer;
        }

        public TimerData GetTimer(string i_id)
        {
            TimerData timer;
            // A null id gives null instead of the exception Dictionary throws for a null key.
            return i_id != null && timers.TryGetValue(i_id, out timer) ? timer : null;
        }

        public void StopTimer(string i_id)
        {
            TimerData timer = GetTimer(i_id);
            if (timer != null)
            {
                timer.Stop();
            }
        }

        public void RemoveTimer(string i_id)
        {
            // Guarded because Dictionary.Remove throws on a null key; an unknown id is ignored.
            if (i_id != null)
            {
                timers.Remove(i_id);
            }
        }

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
