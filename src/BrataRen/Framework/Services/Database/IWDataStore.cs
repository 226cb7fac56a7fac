namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// The writing half of a key-value store. With i_save true the value is written through to
    /// storage at once; otherwise it is kept until the store is next saved.
    /// </summary>
    public interface IWDataStore
    {
        void SetString(string i_key, string i_value, bool i_save = false);

        void SetBool(string i_key, bool i_value, bool i_save = false);

        void SetInt(string i_key, int i_value, bool i_save = false);

        void SetLong(string i_key, long i_value, bool i_save = false);
    }
}
