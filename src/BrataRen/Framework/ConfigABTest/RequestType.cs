namespace BrataRen.Framework.ConfigABTest
{
    /// <summary>
    /// What the A/B test service is asked for; ABTEST_ONLY asks for the test assignment and its
    /// config values, not the remote app config.
    /// </summary>
    public enum RequestType
    {
        ABTEST_ONLY
    }
}
