using System.Collections;
using System;
using UnityEngine;
using BrataRen.Framework.SceneAttach;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	public static class PictureExtensions
	{
	    /// <summary>
	    /// Attempts to download the picture for this user and will invoke the given callback on success.
	    /// Otherwise, the failure callback is invoked.
	    /// </summary>
        public static void GetMyPicture(this IFacebook fbProvider, 
            Action<Texture2D> successCallback, Action failureCallback)
	    {
	        // Requires a current access token, which means the user has to be logged in first.
	        fbProvider.fbPicture.GetPicture(global::Facebook.Unity.AccessToken.CurrentAccessToken.UserId, 
                successCallback, failureCallback);
        }

	    /// <summary>
	    /// Attempts to download the picture for the given user id.
	    /// </summary>
        public static void GetPicture(this IFacebook fbProvider, string facebookId,
            Action<Texture2D> successCallback, Action failureCallback)
	    {
	        fbProvider.fbPicture.GetPicture(facebookId, successCallback, failureCallback);
	    }

	    /// <summary>
	    /// Attempts to download the picture for this friend.
	    /// </summary>
        public static void GetPicture(this FBUser fbUser,
            Action<Texture2D> successCallback, Action failureCallback)
	    {
	        GetPicture(ServiceLocator.Instance.GetService<IFacebook>(), fbUser.Id, successCallback, failureCallback);
	    }
	}

	/// <summary>
	/// Starts the download from inside the constructor; the object exists only to carry the
	/// callbacks.
	/// </summary>
	internal class GetPicture
	{
        private const int PIC_SIZE = 200;

		private readonly Action _failureCallback;
		private readonly Action<Texture2D> _successCallback;

		public GetPicture(string facebookId, Action<Texture2D> successCallback, Action failureCallback)
		{
			_successCallback = successCallback;
			_failureCallback = failureCallback;

            SceneAttachment.AttachCoroutine(WaitForPicture(
				new WWW("https://graph.facebook.com/" + facebookId + "/picture?width=" + PIC_SIZE + "&height=" + PIC_SIZE)
			));
		}

		private IEnumerator WaitForPicture(WWW www)
		{
			yield return www;

		    // Each outcome calls at most one callback; if there is no error and no texture,
		    // neither callback is called.
		    // The texture is read once: each read of www.texture makes a new one.
		    Texture2D texture = www.error == null ? www.texture : null;
		    if (www.error != null) // some error should cause failure
		    {
                _failureCallback();
            }
		    else if (texture && (texture.name == string.Empty && texture.height == 8 && texture.width == 8))
		    {
                _failureCallback(); // Weird fallback empty picture
            }
            else if (texture != null)
            {
				_successCallback(texture);
			}
		    www.Dispose();
		}
	}
}
