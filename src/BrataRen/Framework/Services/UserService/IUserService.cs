using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.UserService
{
    /// <summary>
    /// Identifies the player of this install; the ID lives in the data store it is handed.
    /// </summary>
    public interface IUserService : IProvider, IHasOPDependency<IDataStore>
    {
        string GetUserID();
    }
}
