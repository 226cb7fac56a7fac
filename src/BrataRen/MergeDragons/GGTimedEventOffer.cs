namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The live event's timed offer: event currency and gems for one purchase, shown at a discount
    /// (percent).
    /// </summary>
    public class GGTimedEventOffer
    {
        public int resourceAmount;
        public int gemAmount;
        public int discount;

        public GGTimedEventOffer(int resourceAmount, int gemAmount, int discount)
        {
            this.resourceAmount = resourceAmount;
            this.gemAmount = gemAmount;
            this.discount = discount;
        }
    }
}
