namespace BrataRen.MergeDragons
{
    /// <summary>
    /// What the player has spent and when they played, kept for support (Helpshift's metadata)
    /// and the ads' timing. Saved to its own file with the other saves.
    /// </summary>
    public static class InnerMetrics
    {
        const string k_saveFileName = "_InnerMetrics";

        public static string SaveFileName { get { return k_saveFileName + ".txt"; } }

        public const int Format = 1;

        public static float DollarsSpent;
        public static int NumPurchasesMade;
        public static int GemsSpent;
        public static int GemsPurchased;
        public static bool HasEverFailedIapVerification;

        // Null until it first happens.
        public static TimeStamp FirstSession;
        public static TimeStamp MostRecentSpend;
        public static TimeStamp MostRecentAdDialog;

        /// <summary>
        /// Loads the saved metrics; the first session is now when none was saved.
        /// </summary>
        public static void Init()
        {
            SaveLoad.ReadFile( SaveFileName, Read );
            if( FirstSession == null ) { FirstSession = TimeStamp.Current; }
        }

        public static void Save()
        {
            SaveLoad.SaveInnerMetrics();
        }

        public static void Write( ES2Writer w )
        {
            w.Write( Format );
            w.Write( DollarsSpent );
            w.Write( NumPurchasesMade );
            w.Write( GemsSpent );
            w.Write( GemsPurchased );
            w.Write( HasEverFailedIapVerification );
            // A time stamp is its seconds, 0 for none.
            foreach( TimeStamp stamp in new[] { FirstSession, MostRecentSpend, MostRecentAdDialog } )
            {
                w.Write( stamp == null ? 0L : (long)stamp.m_timestamp );
            }
        }

        public static void Read( ES2Reader r )
        {
            if( r.Read<int>() < 1 ) { return; }

            DollarsSpent = r.Read<float>();
            NumPurchasesMade = r.Read<int>();
            GemsSpent = r.Read<int>();
            GemsPurchased = r.Read<int>();
            HasEverFailedIapVerification = r.Read<bool>();
            FirstSession = ReadTimeStamp( r );
            MostRecentSpend = ReadTimeStamp( r );
            MostRecentAdDialog = ReadTimeStamp( r );
        }

        static TimeStamp ReadTimeStamp( ES2Reader r )
        {
            long seconds = r.Read<long>();
            return seconds == 0 ? null : new TimeStamp( (ulong)seconds );
        }
    }
}
