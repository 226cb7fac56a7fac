/*
 * Starts a profile picture download for a Facebook id by creating a GetPicture with the id and
 * both callbacks. The object is not kept, so any result comes only through those callbacks.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// Downloads Facebook profile pictures.
    /// </summary>
    public class FBPicture
    {
        public void GetPicture(string facebookId, Action<Texture2D> successCallback, Action failureCallback)
        {
            new GetPicture(facebookId, successCallback, failureCallback);
        }
    }
}
