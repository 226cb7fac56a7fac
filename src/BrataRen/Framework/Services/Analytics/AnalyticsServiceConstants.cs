namespace BrataRen.Framework.Services.Analytics
{

    /**
     * @class AnalyticsServiceConstants
     * 
     * @brief Constant holder class for Analytics Service Context
     * 
     * This class is used to hold the various constants for the Analytics Service Context, like context name and token(s) used
     * for configuring it.
     */
    public static class AnalyticsServiceConstants
    {
        /**
         * @var CONTEXT_NAME
         * 
         * @brief Name for the Analytics Service Context
         */
        public static readonly string CONTEXT_NAME = "AnalyticsService";

        /**
         * @var APPLICATION_ID
         * 
         * @brief Application identifier for game
         */
        public static readonly string APPLICATION_ID = "ApplicationId";

        public static readonly string APPLICATION_VERSION = "ApplicationVersion";

        /**
         * @var USER_UNIQUE_ID
         * 
         * @brief User Unique identifier
         */
        public static readonly string USER_UNIQUE_ID = "UserUniqueId";
        
        /**
         * @var IDFA
         * 
         * @brief Identified for advertisement (IOS Only)
         */
        public static readonly string IDFA = "IDFA";

        /// <summary>
        /// Holds a map from name to function producing a string, which the initializer fills in.
        /// </summary>
        public static readonly string PAYLOAD_EXTRAS = "PayloadExtras";

        /**
         * @var ADJUST_APP_TOKEN
         * 
         * @brief Adjust Token for the application
         */
        public static readonly string ADJUST_APP_TOKEN = "AdjustAppToken";

        /**
         * @var ADJUST_REVENUE_EVENT_TOKEN
         * 
         * @brief Adjust token for revenue events
         */
        public static readonly string ADJUST_REVENUE_EVENT_TOKEN = "AdjustRevenueEventToken";
        
        /**
         * @var ADJUST_ATTRIBUTION_EVENT_TOKEN
         * 
         * @brief Adjust token for attribution events
         */
        public static readonly string ADJUST_ATTRIBUTION_EVENT_TOKEN = "AdjustAttributionEventToken";

        /**
         * @var ADJUST_CUSTOM_EVENT_TOKEN_MAP
         * 
         * @brief Adjust token for custom events
         */
        public static readonly string ADJUST_CUSTOM_EVENT_TOKEN_MAP = "AdjustCustomEventTokenMap";
        
        /**
         * @var ENVIRONMENT
         * 
         * @brief Current environment for Analytics
         */
        public static readonly string ENVIRONMENT = "Environment";
        
        /**
         * @var BUFFER_TYPE
         * 
         * @brief Type of buffer to be used for buffered executor queue to process events
         */
        public static readonly string BUFFER_TYPE = "BufferType";
    }
}
