namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// The fields of one store purchase that a verification server checks.
    /// </summary>
    public interface IReceipt
    {
        string appId { get; set; }
        string bundleId { get; set; }
        string appVersion { get; set; }
        string userId { get; set; }
        string productId { get; set; }
        string receipt { get; set; }
        string signature { get; set; }
    }
}
