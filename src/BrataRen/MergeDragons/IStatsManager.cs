using System;
using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Named stats of the running game; whoever tracks a stat is called back each time it changes.
    /// </summary>
    public interface IStatsManager : IProvider
    {
        void TrackStat(string i_statKey, Action<string, object> i_callback);

        void Update(string i_statKey, object i_value);

        void Increment(string i_statKey, int i_incrementValue);
    }
}
