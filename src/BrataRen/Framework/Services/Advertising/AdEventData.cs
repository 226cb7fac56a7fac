/*
 * Carries the data passed to ad event listeners: the ad unit involved, plus an optional network
 * name and an optional dictionary of network-specific values, all of which can be set only inside
 * the assembly.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdEventData
    {

        public AdEventData()
        {

        }

        public AdEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null)
        {
            this.adUnitInfo = adUnitInfo;
            this.networkName = networkName;
            this.networkData = networkData;
        }

        public AdUnitInfo adUnitInfo { get; internal set; }

        public string networkName { get; internal set; }

        public Dictionary<string, object> networkData { get; internal set; }
    }
}
