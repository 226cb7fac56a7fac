/*
 * Describes one ad unit by its device type, info id, ad unit id and ad type; the constructor sets
 * all four, and they are writable only inside the assembly.
 */
namespace BrataRen.Framework.Services.Advertising
{
    public class AdUnitInfo
    {
        public AdUnitInfo(AdDeviceType deviceType, string infoId, string adUnitId, AdType adType)
        {
            this.deviceType = deviceType;
            this.infoId = infoId;
            this.adUnitId = adUnitId;
            this.adType = adType;
        }

        public AdDeviceType deviceType { get; internal set; }

        public string infoId { get; internal set; }

        public string adUnitId { get; internal set; }

        public AdType adType { get; internal set; }
    }
}
