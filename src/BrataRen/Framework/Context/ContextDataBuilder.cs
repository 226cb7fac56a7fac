namespace BrataRen.Framework.Context
{

    /**
     * @class ContextDataBuilder

     * @brief Intermediate class holder for fluent interface
     * 
     * This class is used as an intermediate holder for stacking objects while using the fluent interface
     * for building context
     */
    public class ContextDataBuilder
    {
        private ContextBuilder contextBuilder;

        private Context context;

        private string contextName;

        /**
         * @brief Overridden Constructor for intiailzing the object
         * 
         * @param contextBuilder Context builder object
         * @param contextName Context name
         * @param context The context being handled right now
         */
        public ContextDataBuilder(ContextBuilder contextBuilder, string contextName, Context context)
        {
            this.contextBuilder = contextBuilder;

            this.contextName = contextName;

            this.context = context;
        }

        /**
         * @fn PutData

         * @brief Method for putting data for a particular context using current object
         * 
         * @param dataKey Data key for which the data needs to be put in context
         * @param data Data to be put in context
         * @param updateIfExists Flag used to indicate whether to update the value if key already exist or not
         * 
         * @returns Returns instance of ContextDataBuilder
         */
        public ContextDataBuilder PutData(string dataKey, object data, bool updateIfExists = false)
        {

            //Register the data for provider using context

            context.PutData(contextName, dataKey, data, updateIfExists);

            return this;
        }

        /**
         * @fn RemoveData

         * @brief Method for removing data
         * 
         * @param dataKey Data key for which the data needs to be removed from context
         * 
         * @returns Returns instance of ContextDataBuilder
         */
        public ContextDataBuilder RemoveData(string dataKey)
        {

            context.RemoveData(contextName, dataKey);

            return this;
        }

        /**
         * @brief Method for ending current context with which data is being registered using the fluent builder
         * 
         * @returns Returns instance of ContextBuilder
         */
        public ContextBuilder EndContext()
        {
            // Nothing is committed here; the data was written by each PutData, so dropping
            // EndContext loses nothing.
            return contextBuilder;
        }
    }
}
