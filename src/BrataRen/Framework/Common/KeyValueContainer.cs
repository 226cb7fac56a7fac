namespace BrataRen.Framework.Common
{
    using System.Collections.Generic;

    /**
     * @class KeyValueContainer<K, V>

     * @brief Wrapper class over dictionary to store key value pairs

     * This class provides the basic functionalities to add key-value pairs into a hashtable
     * and retrieve them 
     */
    public class KeyValueContainer<K, V>
    {

        /* Private class to store objects corresponding to the key-value */
        private class DataObject<KDO, VDO>
        {
            private KDO key;

            private VDO value;

            /* Constructor to take key-value pairs as arguments */
            public DataObject(KDO i_key, VDO i_value)
            {
                key = i_key;
                value = i_value;
            }

            /* Property to access key value */
            public KDO Key
            {
                get { return key; }
                set { key = value; }
            }

            /* Property to access value */
            public VDO Value
            {
                get
                {
                    return value;
                }

                set
                {
                    this.value = value;
                }
            }
        }

        /// <summary>
        /// Optional label for the whole container; it takes no part in lookups.
        /// </summary>
        private K containerKey;

        private System.Collections.Generic.Dictionary<K, DataObject<K, V>> dataMap = new System.Collections.Generic.Dictionary<K, DataObject<K, V>>();

        /**
       * @brief Constructor
       */
        public KeyValueContainer()
        {

        }

        /**
          * @brief Constructor with key argument
         * */
        public KeyValueContainer(K i_containerKey)
        {
            containerKey = i_containerKey;
        }

        /**
         * @brief Property to read/write key value
         **/
        public K ContainerKey
        {
            get { return containerKey; }
            set { containerKey = value; }
        }

        /**
         * @fn Get
         * @brief Method to fetch the value corresponding to a given key
         * 
         * @param i_key Key corresponding to the value to be fetched
         * 
         * @returns Value corresponding to the key
         */
        public V Get(K i_key)
        {
            // A missing key returns the type's default, so for value types a stored default cannot
            // be told from an absent key.
            if (null != dataMap && dataMap.ContainsKey(i_key))
            {
                return dataMap[i_key].Value;
            }

            return default(V);
        }

        /**
        * @fn Put
        * @brief Method to store key-value pair in a data structure
        * 
        * @param i_key Key which needs to be stored
        * @param i_value Value corresponding to the key which needs to be stored
        * @param i_updateIfExists To update the value corresponding to the key if it already exists or not
        * 
        * @returns Nothing
        */
        public void Put(K i_key, V i_value, bool i_updateIfExists = false)
        {
            if (null == dataMap)
            {
                dataMap = new System.Collections.Generic.Dictionary<K, DataObject<K, V>>();
            }

            if (null != i_key)
            {
                if (!dataMap.ContainsKey(i_key))
                {
                    DataObject<K, V> dataObject = new DataObject<K, V>(i_key, i_value);

                    dataMap[i_key] = dataObject;
                }
                else if (i_updateIfExists)
                {
                    dataMap[i_key].Value = i_value;
                }
            }
        }

        /**
         * @fn Remove
         * @brief Method to remove the key-value pair from the data structure
         * 
         * @param i_key Key corresponding to the pair which needs to be removed
         * 
         * @returns Nothing
         */
        public void Remove(K i_key)
        {
            // Removing a null or absent key does nothing.
            if (null != dataMap && null != i_key && dataMap.ContainsKey(i_key))
            {
                dataMap.Remove(i_key);
            }
        }

        /**
         * @fn Contains
         * @brief Method to check if a key already exists in the container
         * 
         * @param i_key Key which needs to be checked for
         * 
         * @returns True if the key exists otherwise false
         */
        public bool Contains(K i_key)
        {
            bool result = false;

            if (null != dataMap && null != i_key && dataMap.ContainsKey(i_key))
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /**
         * @brief Method to clear the whole map
         */
        public void Clear()
        {
            // Unlike the other methods, this does not allow for a null map.
            dataMap.Clear();
        }

        /**
         * @brief Method to get count of the key-value pairs in the map
         * */
        public int Count()
        {
            return dataMap.Count;
        }
    }
}
