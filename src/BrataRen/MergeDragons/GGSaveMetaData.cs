using System;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Summary of a save, stored in the backend beside the save data so that a mismatch can be
    /// shown to the player without unpacking the save itself.
    /// </summary>
    public class GGSaveMetaData
    {
        public DateTime date;
        public int stars;
        public int dragonPower;
        public string appVersion;
    }
}
