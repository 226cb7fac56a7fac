/*
 * Every read returns the caller's default when the key is absent or its value can't be used. Every
 * write stores at once but flushes to disk only when its save flag is true.
 */
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// Store over the platform's PlayerPrefs. Bools are kept as int 0/1 and longs as their text,
    /// since PlayerPrefs has neither.
    /// </summary>
    public class PlayerPrefsDB : IDataStore
    {
        public bool HasKey(string i_key)
        {
            return PlayerPrefs.HasKey(i_key);
        }

        public string GetString(string i_key, string i_default)
        {
            return PlayerPrefs.HasKey(i_key) ? PlayerPrefs.GetString(i_key, i_default) : i_default;
        }

        public bool GetBool(string i_key, bool i_default)
        {
            // Any nonzero stored int reads as true, e.g. a stored 5; the 0 fallback is never used
            // because the key exists.
            return PlayerPrefs.HasKey(i_key) ? PlayerPrefs.GetInt(i_key, 0) != 0 : i_default;
        }

        public int GetInt(string i_key, int i_default)
        {
            // PlayerPrefs returns i_default itself when the key is absent, so no HasKey check is
            // needed.
            return PlayerPrefs.GetInt(i_key, i_default);
        }

        public long GetLong(string i_key, long i_default)
        {
            long value;
            // A missing key gives a null string, and text that isn't a whole number fails
            // TryParse; both return i_default. A stored "1234567890123" gives 1234567890123.
            return long.TryParse(PlayerPrefs.GetString(i_key, null), out value) ? value : i_default;
        }

        public void SetString(string i_key, string i_value, bool i_save = false)
        {
            PlayerPrefs.SetString(i_key, i_value);
            // Without a true save flag, this call does not write the value to disk.
            Save(i_save);
        }

        public void SetBool(string i_key, bool i_value, bool i_save = false)
        {
            PlayerPrefs.SetInt(i_key, i_value ? 1 : 0);
            Save(i_save);
        }

        public void SetInt(string i_key, int i_value, bool i_save = false)
        {
            PlayerPrefs.SetInt(i_key, i_value);
            Save(i_save);
        }

        public void SetLong(string i_key, long i_value, bool i_save = false)
        {
            PlayerPrefs.SetString(i_key, i_value.ToString());
            Save(i_save);
        }

        private void Save(bool i_save)
        {
            if (i_save)
            {
                PlayerPrefs.Save();
            }
        }

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
