using System;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.UserService
{
    /// <summary>
    /// Keeps the player's ID in the data store. Until a store is registered there is no ID.
    /// </summary>
    public class UserProvider : IUserService
    {
        private const string k_userIdKey = "user_id";

        private IDataStore db;
        private string userId;
        private bool firstRun;

        /// <summary>
        /// A store that holds no ID marks the first run of this install; the new ID is saved at
        /// once, so a later launch is not taken for a first run.
        /// </summary>
        public void RegisterProvider(IDataStore i_db)
        {
            db = i_db;
            firstRun = !db.HasKey(k_userIdKey);
            if (firstRun)
            {
                db.SetString(k_userIdKey, Guid.NewGuid().ToString("N"), true);
            }
            userId = db.GetString(k_userIdKey, null);
        }

        public string GetUserID()
        {
            return userId;
        }

        public bool IsFirstRun()
        {
            return firstRun;
        }

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
