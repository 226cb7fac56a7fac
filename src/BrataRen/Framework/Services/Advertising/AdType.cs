/*
 * Names the three kinds of ad the framework knows.
 */
namespace BrataRen.Framework.Services.Advertising
{
    public enum AdType
    {
        BANNER,
        INTERSTITIAL,
        REWARDED_VIDEO
    }
}
