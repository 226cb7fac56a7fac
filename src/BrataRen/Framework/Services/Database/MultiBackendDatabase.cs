/*
 * Reads ask each backend in array order whether it has the key and delegate to the first that
 * does, falling back to the caller's default when none does. Writes, with their save flag, go to
 * every backend in that same order. The backends are kept as passed, so their order is the lookup
 * priority.
 */
namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// One store over several backends: a write goes to every backend, a read comes from the first
    /// backend that holds the key.
    /// </summary>
    public class MultiBackendDatabase : IDataStore
    {
        private readonly IDataStore[] backends;

        public MultiBackendDatabase(params IDataStore[] i_backends)
        {
            backends = i_backends;
        }

        /// <summary>
        /// Scans in array order; with an empty array, or when no backend has the key, it gives
        /// null.
        /// </summary>
        private IDataStore Holder(string i_key)
        {
            foreach (IDataStore backend in backends)
            {
                if (backend.HasKey(i_key))
                {
                    return backend;
                }
            }
            return null;
        }

        public bool HasKey(string i_key)
        {
            return Holder(i_key) != null;
        }

        public string GetString(string i_key, string i_default)
        {
            IDataStore holder = Holder(i_key);
            // If the key is in both A and B, A's value wins even when B holds a different one; if
            // neither has it, i_default is returned without asking any backend.
            return holder != null ? holder.GetString(i_key, i_default) : i_default;
        }

        public bool GetBool(string i_key, bool i_default)
        {
            IDataStore holder = Holder(i_key);
            return holder != null ? holder.GetBool(i_key, i_default) : i_default;
        }

        public int GetInt(string i_key, int i_default)
        {
            IDataStore holder = Holder(i_key);
            return holder != null ? holder.GetInt(i_key, i_default) : i_default;
        }

        public long GetLong(string i_key, long i_default)
        {
            IDataStore holder = Holder(i_key);
            return holder != null ? holder.GetLong(i_key, i_default) : i_default;
        }

        public void SetString(string i_key, string i_value, bool i_save = false)
        {
            // A backend that throws stops the loop, so the backends after it miss the write.
            foreach (IDataStore backend in backends) backend.SetString(i_key, i_value, i_save);
        }

        public void SetBool(string i_key, bool i_value, bool i_save = false)
        {
            foreach (IDataStore backend in backends) backend.SetBool(i_key, i_value, i_save);
        }

        public void SetInt(string i_key, int i_value, bool i_save = false)
        {
            foreach (IDataStore backend in backends) backend.SetInt(i_key, i_value, i_save);
        }

        public void SetLong(string i_key, long i_value, bool i_save = false)
        {
            foreach (IDataStore backend in backends) backend.SetLong(i_key, i_value, i_save);
        }

        /// <summary>
        /// Lifecycle calls do nothing here and are not passed on to the backends.
        /// </summary>
        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
