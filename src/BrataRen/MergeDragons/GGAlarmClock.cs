namespace BrataRen.MergeDragons
{
    /// <summary>
    /// One alarm clock offer: the store product that buys it, its discount (percent), how much
    /// (percent) less the dragons sleep once it is bought, and how long it is offered (seconds). The
    /// offer is for the whole camp, so no drawn object holds it unless one is named.
    /// </summary>
    public class GGAlarmClock
    {
        public string id;
        public string iapId;
        public int discount;
        public int sleepReduction;
        public float timeout;
        public string attachedDrawnObjectGuid;
    }
}
