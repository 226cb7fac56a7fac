using System.Collections.Generic;
using System;
using System.Linq;

namespace BrataRen.Framework.Logger.Plugin
{
    /// <summary>
    /// Composite plugin that forwards each entry to every registered plugin in the order they were
    /// added.
    /// </summary>
    public class PluginContainer : IPlugin
    {
        private List<IPlugin> plugins = new List<IPlugin>();

        public PluginContainer() { }

        /*
         * @brief: Add LogPlugin to the plugin container
         *         
         */
        public void AddPlugin(IPlugin i_plugin)
        {
            // At most one plugin per exact runtime type; subclasses count as distinct types.
            if (HasPlugin(i_plugin.GetType()))
            {
                throw new ArgumentException("The plugin of " + i_plugin.GetType().ToString() + " is already added.");
            }
            plugins.Add(i_plugin);
        }

        /*
         * @brief: Remove LogPlugin from the plugin container
         *         
         */
        public void RemovePlugin(IPlugin i_plugin)
        {
            if (plugins.Contains(i_plugin))
            {
                plugins.Remove(i_plugin);
            }
        }

        /*
         * @brief: Clear LogPlugin list in the container
         *         
         */
        public void ClearPlugins()
        {
            plugins.Clear();
        }

		/*
         * @brief: Determine whether any LogPlugin is in the container
         *         
         */
        public bool HasPlugin()
        {
            // The parameterless overload reports whether the container is non-empty; the overloads
            // with a type check for a specific one.
            return plugins.Count > 0;
        }

        /*
         * @brief: Find LogPlugin by generic type
         *         
         */
        public bool HasPlugin<T>()
        {
            return HasPlugin(typeof(T));
        }

        /*
         * @brief: Determine whether pluign exists or not by its type
         *         
         */
        public bool HasPlugin(Type i_type)
        {
            bool result = false;
            for (int i = plugins.Count, n = 0; n < i; n++)
            {
                if (plugins[n].GetType() == i_type)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /*
         * @brief: Get LogPlugin by generic type
         *         
         */
        public T GetPlugin<T>()
        {
            // Matches the exact runtime type only, so asking for a base class or interface returns
            // default (null).
            T res;
            res = default(T);

            for (int i = plugins.Count, n = 0; n < i; n++)
            {
                if (plugins[n].GetType() == typeof(T))
                {
                    res = (T)(object)plugins[n];
                    break;
                }
            }

            return res;
        }


        /*
         * @brief: Get LogPlugin by type
         *         
         */
        public IPlugin GetPlugin(Type i_type)
        {
            IPlugin plugin = null;

            for (int i = plugins.Count, n = 0; n < i; n++)
            {
                if (plugins[n].GetType() == i_type)
                {
                    plugin = plugins[n];
                    break;
                }
            }

            return plugin;
        }

        /*
		 * @brief: Plugin Container, Write implementation wrapper
		 */
        public void Write(LogFormatter i_logFormatter)
        {
            // The count is read once, so a plugin added during the loop is not written to in this
            // pass.
            for (int i = plugins.Count, n = 0; n < i; n++)
            {
                plugins.ElementAt(n).Write(i_logFormatter);
            }
        }
    }
}
