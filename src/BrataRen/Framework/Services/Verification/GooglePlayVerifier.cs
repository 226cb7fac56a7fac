/*
 * Verifier variant that supplies its own API address and builds a Receipt from the string fields
 * of a dictionary. Both constructors only pass their dependency to the base class.
 */
using System.Collections.Generic;
using BrataRen.Framework.Http;
using BrataRen.Framework.CoroutineController;


namespace BrataRen.Framework.Services.Verification
{
    public class GooglePlayVerifier : VerifierAbstract
    {
        public GooglePlayVerifier(IHttpAdapter httpAdapter) : base(httpAdapter)
        {
        }

        public GooglePlayVerifier(ICoroutineController coroutineController) : base(coroutineController)
        {
        }

        public override string GetApiUrl()
        {
            return "https://iap.verification.example/android";
        }

         public override IReceipt createReceiptFromDictionary(Dictionary<string, string> dict)
         {
             // Each field is read with GetReceiptValue under the key of the same name, with false
             // as the third argument. The signature is taken from the dictionary rather than left
             // at the Receipt default.
             return new Receipt(
                 appId: GetReceiptValue(dict, "appId", false),
                 bundleId: GetReceiptValue(dict, "bundleId", false),
                 appVersion: GetReceiptValue(dict, "appVersion", false),
                 userId: GetReceiptValue(dict, "userId", false),
                 productId: GetReceiptValue(dict, "productId", false), 
                 receipt: GetReceiptValue(dict, "receipt", false), 
                 signature: GetReceiptValue(dict, "signature", false)
             );
         }
     }
}
