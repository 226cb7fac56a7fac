using BrataRen.Framework.Context;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The features this player has, as GGServices puts the A/B test's flags into the
    /// "mdsettingsctx" context. A flag that is not there is off.
    /// </summary>
    public static class MergeDragonsAppConfig
    {
        const string k_settingsContext = "mdsettingsctx";

        public static bool CHALLENGE_LEVELS_ENABLED { get { return Flag( "sttg/challengelevelsenabled" ); } }
        public static bool DAILY_QUEST_ENABLED { get { return Flag( "sttg/questenabled" ); } }
        public static bool LOCAL_NOTIFICATIONS_ENABLED { get { return Flag( "sttg/localnotifenabled" ); } }
        public static bool RETENTION_CHESTS_ENABLED { get { return Flag( "sttg/retentionchestsenabled" ); } }

        public static bool Flag( string key )
        {
            object value = Context.GetInstance().GetData( k_settingsContext, key );
            return value is bool && (bool)value;
        }
    }
}
