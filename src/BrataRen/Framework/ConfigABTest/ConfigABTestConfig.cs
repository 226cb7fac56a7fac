namespace BrataRen.Framework.ConfigABTest
{
    /// <summary>
    /// Where and for which app the A/B test service is asked.
    /// </summary>
    public class ConfigABTestConfig
    {
        public RequestType requestType;
        public string configEP;
        public string abtestEP;
        public string appVersion;
        public string appId;
        public string platformId;
    }
}
