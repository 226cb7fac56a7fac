using BrataRen.Framework.Services.Timing;

namespace BrataRen.Framework.Services
{
    /// <summary>
    /// Countdowns by ID, measured against the game backend's clock.
    /// </summary>
    public interface ITimerManager : IProvider
    {
        /// <summary>
        /// Seconds to add to the local clock to get the server's.
        /// </summary>
        double RemoteLocalTimeDelta { get; }

        void UpdateRemoteTime();

        /// <summary>
        /// Starts a countdown under the ID, replacing any timer already there.
        /// </summary>
        TimerData StartTimer(string i_id, long i_durationSeconds);

        /// <summary>
        /// The timer under the ID, expired or not, or null when there is none.
        /// </summary>
        TimerData GetTimer(string i_id);

        void StopTimer(string i_id);

        void RemoveTimer(string i_id);
    }
}
