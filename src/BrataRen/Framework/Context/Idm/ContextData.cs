using BrataRen.Framework.Common;

namespace BrataRen.Framework.Context.Idm
{
    /**
     * @class ContextData
     *
     * @brief In-memory data of one named context
     */
    public class ContextData : KeyValueContainer<string, object>
    {
        public ContextData(string i_contextName) : base(i_contextName)
        {
        }
    }
}
