using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using BrataRen.Framework.Http;
using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Checks a store purchase with the verification server: the receipt that a subclass builds
    /// from the purchase data is posted as JSON to the subclass's URL, and the server's answer is
    /// handed back as a VerificationResponse.
    /// </summary>
    public abstract class VerifierAbstract
    {
        private readonly IHttpAdapter httpAdapter;

        protected VerifierAbstract(IHttpAdapter i_httpAdapter)
        {
            httpAdapter = i_httpAdapter;
        }

        /// <summary>
        /// Without an adapter of its own, the verifier sends its requests from coroutines on the
        /// given controller.
        /// </summary>
        protected VerifierAbstract(ICoroutineController i_coroutineController) : this(new CoroutineHttpAdapter(i_coroutineController))
        {
        }

        public abstract string GetApiUrl();

        public abstract IReceipt createReceiptFromDictionary(Dictionary<string, string> dict);

        /// <summary>
        /// A failed request gives status ERROR with NETWORK_ERROR and an answer that is not a
        /// verification response gives ERROR with SERVER_ERROR; the message then says why.
        /// </summary>
        public void Verify(Dictionary<string, string> i_purchaseData, Action<VerificationResponse> i_callback)
        {
            string body = JsonConvert.SerializeObject(createReceiptFromDictionary(i_purchaseData));
            httpAdapter.Post(GetApiUrl(), body, (string answer) =>
            {
                i_callback(ParseResponse(answer));
            }, (string error) =>
            {
                i_callback(new VerificationResponse(VerificationStatus.ERROR, VerificationErrorType.NETWORK_ERROR, error));
            });
        }

        /// <summary>
        /// A missing key reads as an empty string, or throws when the value is required.
        /// </summary>
        protected static string GetReceiptValue(Dictionary<string, string> dict, string key, bool required)
        {
            string value;
            if (dict != null && dict.TryGetValue(key, out value) && value != null)
            {
                return value;
            }
            if (required)
            {
                throw new ArgumentException("Receipt value missing: " + key);
            }
            return string.Empty;
        }

        private static VerificationResponse ParseResponse(string i_answer)
        {
            try
            {
                VerificationResponse response = JsonConvert.DeserializeObject<VerificationResponse>(i_answer);
                if (response != null)
                {
                    return response;
                }
            }
            catch (JsonException ex)
            {
                return new VerificationResponse(VerificationStatus.ERROR, VerificationErrorType.SERVER_ERROR, ex.Message);
            }
            return new VerificationResponse(VerificationStatus.ERROR, VerificationErrorType.SERVER_ERROR, "Empty answer");
        }

        /// <summary>
        /// Posts with WWW from a coroutine on the controller.
        /// </summary>
        private class CoroutineHttpAdapter : IHttpAdapter
        {
            private readonly ICoroutineController controller;

            public CoroutineHttpAdapter(ICoroutineController i_controller)
            {
                controller = i_controller;
            }

            public void Post(string i_url, string i_jsonBody, Action<string> i_onSuccess, Action<string> i_onError)
            {
                controller.StartCoroutine(Send(i_url, i_jsonBody, i_onSuccess, i_onError));
            }

            private IEnumerator Send(string i_url, string i_jsonBody, Action<string> i_onSuccess, Action<string> i_onError)
            {
                WWW www = new WWW(i_url, Encoding.UTF8.GetBytes(i_jsonBody), new Dictionary<string, string> { { "Content-Type", "application/json" } });
                yield return www;

                if (www.error != null)
                {
                    i_onError(www.error);
                }
                else
                {
                    i_onSuccess(www.text);
                }
                www.Dispose();
            }
        }
    }
}
