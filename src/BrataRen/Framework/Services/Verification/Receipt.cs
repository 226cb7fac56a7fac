/*
 * Holds the purchase fields passed to verification; all properties can be set after construction.
 */
namespace BrataRen.Framework.Services.Verification
{
    public class Receipt : IReceipt
    {
        /// <summary>
        /// signature is optional and defaults to an empty string. The other values are stored as
        /// given, including null.
        /// </summary>
        public Receipt(string appId, string bundleId, string appVersion, string userId, 
	        string productId, string receipt, string signature = "")
        {
            this.appId = appId;
            this.userId = userId;
            this.receipt = receipt;
            this.bundleId = bundleId;
            this.productId = productId;
            this.appVersion = appVersion;
            this.signature = signature;
        }

        public string appId { get; set; }

        public string bundleId { get; set; }

        public string appVersion { get; set; }

        public string userId { get; set; }

        public string productId { get; set; }

        public string receipt { get; set; }

        public string signature { get; set; }
    }
}
