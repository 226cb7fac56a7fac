using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Represents a Log Category of BrataRen.Framework.Logging.LoggerService.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Category name entered on initializing.
        /// </summary>
        private readonly string category;

        /// <summary>
        /// Keeps states of Log Levels whether enabled or disabled.
        /// </summary>
        private Dictionary<LogLevel, bool> activityStates = new Dictionary<LogLevel, bool>()
    	{
	        { LogLevel.Verbose,  false },
	        { LogLevel.Debug,    true },
	        { LogLevel.Info,     true },
	        { LogLevel.Warning,  true },
	        { LogLevel.Critical, true },
	        { LogLevel.Fatal,    true },
	        { LogLevel.Custom,   true }
        };

        /// <summary>
        /// Initializes LogCategory by a specified category name.
        /// </summary>
        /// <param name="i_category">The category name that must be unique in whole log system. Every usage with the same name will refer to the same instance of LogCategory</param>
        public Category(string i_category)
        {
            // Verbose starts disabled and every other level starts enabled, so a fresh category
            // prints everything but Verbose.
            category = i_category;
        }

        /// <summary>
        /// Gets category name from the instance.
        /// </summary>
        /// <returns>The name.</returns>
        public string GetName()
        {
            return category;
        }

        /// <summary>
        /// Returns whether specified log method enabled or disabled in this category.
        /// </summary>
        /// <returns><c>true</c>, if enabled, <c>false</c> otherwise.</returns>
        /// <param name="i_logLevel">Log level.</param>
        public bool IsEnabled(LogLevel i_logLevel)
        {
            // The map holds every LogLevel value, so the lookup only throws for a value outside
            // the enum.
            return activityStates[i_logLevel];
        }

        /// <summary>
        /// Sets category statements of specified log method.
        /// </summary>
        /// <param name="i_logLevel">Log level.</param>
        /// <param name="i_activityState">If set to <c>true</c> activity state.</param>
        public void SetEnabled(LogLevel i_logLevel, bool i_activityState)
        {
            activityStates[i_logLevel] = i_activityState;
        }

        /// <summary>
        /// Sets Category filter rule.
        /// </summary>
        /// <param name="i_rule">Category filter rule</param>
        /// <returns>Succsess status</returns>
        public bool SetFilterRule(string i_rule)
        {
            // An invalid rule throws from the processor; a valid rule meant for another category
            // returns an empty map and this method returns false.
            var affectedLevels = LoggerRuleProcessor.GetAffectedLogLevelsByRule(
                i_rule,
                category
            );
            var count = affectedLevels.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Only the levels named by the rule change; all other levels keep their
                    // current state.
                    SetEnabled(affectedLevels.ElementAt(i).Key, affectedLevels.ElementAt(i).Value);
					Debug.Log("[Category] Setting Log Level: " + affectedLevels.ElementAt(i).Key.ToString() + " -> " + (affectedLevels.ElementAt(i).Value ? "YES" : "NO"));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Return LogCategory as a string that equals category name.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            return category;
        }
    }
}
