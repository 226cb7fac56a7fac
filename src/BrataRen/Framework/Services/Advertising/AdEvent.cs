/*
 * The stages an ad reports, from loading to its reward.
 */
namespace BrataRen.Framework.Services.Advertising
{
    public enum AdEvent
    {
        LOADED,
        FAILED_TO_LOAD,
        SHOWN,
        DISMISSED,
        REWARDED
    }
}
