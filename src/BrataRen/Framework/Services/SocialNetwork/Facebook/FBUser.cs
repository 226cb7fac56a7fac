namespace BrataRen.Framework.Services.SocialNetwork.Facebook 
{
    public class FBUser
    {
        public string Name;
        public string Id;
        public string RawData;   // Include every data that get back from Facebook Service

        //create a method that checks to see if our AccessToken is the AccessToken of this FBUser
        public bool IsSelf()
         {
            // Compares against the Facebook SDK's current access token, so the result only holds
            // while a user is logged in on this device.
            return Id == global::Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
         }
    }
}
