using BrataRen.Framework.Common;
using BrataRen.Framework.Context.Idm;

namespace BrataRen.Framework.Context
{
    /**
     * @class Context
     *
     * @brief Process-wide store of named contexts, each holding key-value data
     */
    public class Context
    {
        private static Context instance;

        private KeyValueContainer<string, ContextData> contexts = new KeyValueContainer<string, ContextData>();

        /**
         * @brief Returns the single shared instance, created on first use
         */
        public static Context GetInstance()
        {
            if (instance == null)
            {
                instance = new Context();
            }

            return instance;
        }

        /**
         * @brief Creates the named context; an existing one keeps its data
         */
        public void CreateContext(string contextName)
        {
            contexts.Put(contextName, new ContextData(contextName));
        }

        /**
         * @brief Puts data under a key of the named context, creating the context if needed
         */
        public void PutData(string contextName, string dataKey, object data, bool updateIfExists = false)
        {
            CreateContext(contextName);
            contexts.Get(contextName).Put(dataKey, data, updateIfExists);
        }

        /**
         * @brief Removes a key from the named context
         */
        public void RemoveData(string contextName, string dataKey)
        {
            if (contexts.Contains(contextName))
            {
                contexts.Get(contextName).Remove(dataKey);
            }
        }

        /**
         * @brief Reads the data under a key of the named context, or null when there is none
         */
        public object GetData(string contextName, string dataKey)
        {
            if (contexts.Contains(contextName))
            {
                return contexts.Get(contextName).Get(dataKey);
            }

            return null;
        }
    }
}
