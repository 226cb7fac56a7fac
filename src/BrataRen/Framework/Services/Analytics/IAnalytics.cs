using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
    public interface IAnalytics : IProvider
    {
        /// <summary>
        /// Reports one event with its fields.
        /// </summary>
        void TrackEvent(string i_eventName, Dictionary<string, string> i_fields);
    }
}
