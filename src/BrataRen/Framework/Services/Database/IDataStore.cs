namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// A key-value store registered as a service; each getter returns its default when the key is
    /// missing.
    /// </summary>
    public interface IDataStore : IWDataStore, IProvider
    {
        bool HasKey(string i_key);

        string GetString(string i_key, string i_default);

        bool GetBool(string i_key, bool i_default);

        int GetInt(string i_key, int i_default);

        long GetLong(string i_key, long i_default);
    }
}
