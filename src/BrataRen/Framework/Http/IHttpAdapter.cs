using System;

namespace BrataRen.Framework.Http
{
    /// <summary>
    /// Sends HTTP requests for the framework. Exactly one of the two callbacks runs: the answer's
    /// body on success, or the error text when the request fails or the answer is not a success.
    /// </summary>
    public interface IHttpAdapter
    {
        void Post(string i_url, string i_jsonBody, Action<string> i_onSuccess, Action<string> i_onError);
    }
}
