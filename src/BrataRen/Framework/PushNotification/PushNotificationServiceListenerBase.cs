/*
 * Scene component base that passes a token from the platform to the callback set by Init. Tokens
 * that arrive before Init, or when no callback is set, are dropped.
 */
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
    public abstract class PushNotificationServiceListenerBase : MonoBehaviour
    {
        internal delegate void TokenReceivedHandler(string token);

        private TokenReceivedHandler callback;

        internal void Init(TokenReceivedHandler callback)
        {
            this.callback = callback;
        }

        protected void OnTokenReceived(string token)
        {
            if (callback != null)
            {
                callback(token);
            }
        }
    }
}
