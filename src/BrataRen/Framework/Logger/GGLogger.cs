using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Logger.Plugin;

namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Process-wide singleton, created lazily on first use, that hands out writers and keeps one
    /// Category per name.
    /// </summary>
    public class GGLogger
    {
        public static String      DEFAULT_MOCK_LOG_COLOR = "#ff00ffff";
        static         GGLogger   instance;
        PluginContainer           pluginContainer        = new PluginContainer();
        Configuration             configuration          = new Configuration();
        List<string>              rulesStartedToBegining = new List<string>(); // prevent losing filter rules for categories created later
        Dictionary<string,Category> categories = new Dictionary<string,Category>();

        GGLogger()
        {
            // nothing to do
        }

        /// <summary>
        /// Get a LogWriter instance with specified category.
        /// </summary>
        /// <param name="i_category">Category name</param>
        /// <returns>LogWriter instance with the specified category.</returns>
        public static LogWriter GetLogWriter(string i_category = "Global")
        {
            return GetInstance().GetWriterInstance(i_category);
        }

        /// <summary>
        /// Get a LogWriter instance with specified category.
        /// </summary>
        /// <param name="i_type">Type of class</param>
        /// <param name="i_useFullClassname">(Optional) toggle FullName of class on/off</param>
        /// <returns>LogWriter instance with the specified category.</returns>
        public static LogWriter GetLogWriter(Type i_type, bool i_useFullClassname = false)
        {
            string category = i_useFullClassname ? i_type.FullName : i_type.Name;
            return GetInstance().GetWriterInstance(category);
        }

        /// <summary>
        /// Get a LogWriter instance with specified category.
        /// <typeparam name="T">Type of class</typeparam>
        /// <param name="i_useFullClassname">(Optional) toggle FullName of class on/off</param>
        /// </summary>
        /// <returns>LogWriter instance with the specified category.</returns>
        public static LogWriter GetLogWriter<T>(bool i_useFullClassname = false)
        {
            string category = i_useFullClassname ? typeof(T).FullName : typeof(T).Name;
            return GetInstance().GetWriterInstance(category);
        }

        /// <summary>
        /// Set the log filter rule for all existing and future categories.
        /// </summary>
        /// <param name="i_rule">Log filter rule.</param>
        public static void SetFilterRule(string i_rule)
        {
            GetInstance().ApplyFilterRuleToCategories(i_rule);
        }

        public static PluginContainer GetPluginContainer()
        {
            return GetInstance().pluginContainer;
        }

        /// <summary>
        /// The native plugin is added only if the container is still empty when a writer is
        /// requested. If plugins are added through GetPluginContainer beforehand, the native plugin
        /// is never added.
        /// </summary>
        LogWriter GetWriterInstance(string i_category)
        {
            // If a plugin is not existed, add the platform native plugin.
            if (pluginContainer.HasPlugin() == false)
            {
                pluginContainer.AddPlugin(new PlatformNativeLoggerPlugin());
            }
            // Each call returns a new LogWriter, but writers with the same category name share one
            // Category and so share its filter state.
            return new LogWriter(CreateCategoryInstance(i_category), pluginContainer, configuration);
        }

        Category CreateCategoryInstance(string i_category)
        {
            // Null or empty names throw ArgumentException.
            if( String.IsNullOrEmpty(i_category) )
                throw new System.ArgumentException("Category cannot be empty or null.");

            Category category = null;
            if(this.categories.ContainsKey(i_category) == false)
            {
                category = new Category(i_category);
                categories.Add(i_category, category);
                // A new category replays every earlier rule in the order they were set. It ends in
                // the same state as categories that saw each rule when it was set.
                int rulesCount = rulesStartedToBegining.Count;
                for( int i = 0; i < rulesCount; ++i)
                    category.SetFilterRule(rulesStartedToBegining[i]);
            }
            else
            {
                category = categories[i_category];
            }
            return category;
        }

        void ApplyFilterRuleToCategories(string i_rule)
        {
            // The rule is stored once the existing categories took it, so categories created later
            // also receive it; an invalid rule throws there and is not stored.
            int numCategories = categories.Count;
            for(int i = 0;i < numCategories;++i)
                categories.ElementAt(i).Value.SetFilterRule(i_rule);
            rulesStartedToBegining.Add(i_rule); 
        }

        static GGLogger GetInstance()
        {
            if(instance == null)
                instance = new GGLogger();
            
            return instance;
        }
        
    }

}
