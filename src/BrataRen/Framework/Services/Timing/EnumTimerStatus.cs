/*
 * The three states a timer can be in.
 */
namespace BrataRen.Framework.Services.Timing
{
    public enum EnumTimerStatus
    {
        RUNNING,
        STOPPED,
        EXPIRED
    }
}
