using BrataRen.Framework.Common;
using BrataRen.Framework.Context.Idm;

namespace BrataRen.Framework.Context
{
    /**
      * @class ContextBuilder
      * 
      * @brief Fluent context builder for data and context
      * 
      * This class provides fluent interface for creating context and adding data to the context
      * 
      * Example usage :-
      * ContextBuilder.Create()
      *     .BeginContext("contextName")
      *         .PutData("dataKey", dataValue)
      *     .EndContext();
      */
    public class ContextBuilder
    {

        /**
       * @fn Create
       * @brief Method for creating fluent builder
       * 
       * @returns Returns instance of ContextBuilder
       */
        public static ContextBuilder Create()
        {
            // Each call returns a new builder; all builders write into the single shared Context
            // instance.
            return new ContextBuilder();
        }

        /**
       * @fn BeginContext
       * @brief Method used for requisitioning the context using the context name by client in the fluent builder
       * 
       * @param contextName Context name of the context to be requisitioned
       * 
       * @returns Instance of ContextDataBuilder
       */
        public ContextDataBuilder BeginContext(string contextName)
        {

            // Every context goes into the shared instance, so separate builders share data under
            // the same context name.
            Context context = Context.GetInstance();

            // The named context is created before any data is put into it.
            context.CreateContext(contextName);

            return new ContextDataBuilder(this, contextName, context);
        }
    }
}
