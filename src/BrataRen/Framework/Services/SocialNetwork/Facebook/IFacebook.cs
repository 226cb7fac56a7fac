using System;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// The player's Facebook session: login, the player and their friends, and events about them.
    /// </summary>
    public interface IFacebook : IProvider
    {
        FBPicture fbPicture { get; }

        void Initialize();

        /// <summary>
        /// onFailure gets true when the player cancelled the login.
        /// </summary>
        void Login(Action onSuccess, Action<bool> onFailure);

        bool IsLoggedIn();

        /// <summary>
        /// Null while no one is logged in.
        /// </summary>
        FBUser GetMe();

        FBUser[] GetFriends();

        string GetCurrentAccessToken();

        /// <summary>
        /// Tells the listeners that the player's score changed.
        /// </summary>
        void UpdateFBScore();

        void AddListener(FacebookEvent eventType, Action listener);

        void RemoveListener(FacebookEvent eventType, Action listener);
    }
}
