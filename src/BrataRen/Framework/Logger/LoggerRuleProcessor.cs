using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;


namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// This class offers functions to process BrataRen.Framework.Logging.LoggerService filter rules.
    /// </summary>
    public static class LoggerRuleProcessor
    {
        /// <summary>
        /// Mapping of BrataRen.Framework.Logging.LogLevel and theirs stringified versions of itself.
        /// </summary>
        private static readonly Dictionary<LogLevel, string> logLevelStringMap = new Dictionary<LogLevel, string> {
            { LogLevel.Verbose,  LogLevel.Verbose.ToString().ToLower() },
            { LogLevel.Debug,    LogLevel.Debug.ToString().ToLower() },
            { LogLevel.Info,     LogLevel.Info.ToString().ToLower() },
            { LogLevel.Warning,  LogLevel.Warning.ToString().ToLower() },
            { LogLevel.Critical, LogLevel.Critical.ToString().ToLower() },
            { LogLevel.Fatal,    LogLevel.Fatal.ToString().ToLower() },
            { LogLevel.Custom,   LogLevel.Custom.ToString().ToLower () }
        };

        /// <summary>
        /// Takes a string rule and returns affected BrataRen.Framework.Logging.LogLevel list at BrataRen.Framework.Logging.LoggerService.
        /// </summary>
        /// <returns>Dictionary list as following example <LogLevel.Verbose, true> <LogLevel.Debug, false> <LogLevel.Info, true> ...</returns>
        /// <param name="i_rule">Rule that entered from client</param>
        /// <param name="i_category">Log category name</param>
        public static Dictionary<LogLevel, bool> GetAffectedLogLevelsByRule(string i_rule, string i_category)
        {

            // A rule has the form target=state, where state is 0, false, 1 or true, lower case
            // only. Examples: "game.ui.debug|info=0", "*.verbose=1", "game.*.=false".
            i_rule = i_rule.Trim();

            Dictionary<LogLevel, bool> affectedLogLevels = new Dictionary<LogLevel, bool>();

            Match expression = Regex.Match(i_rule, @"^([^=]+)=(0|false|1|true)$");

            if (!expression.Success) // if rule is bad formatted expression
            {
                throw new Exception("Invalid Rule. For example: category.subcategory=true");
            }

            i_rule = expression.Groups[1].Value; // category rule
            String state = expression.Groups[2].Value; // category state
            // Only 0 or false can reach this check as off, because the regex already limited the
            // state values.
            bool categoryState = (state == "0" || state == "false") ? false : true;

            string rule = null;
            bool isLocalRule = false;

            // Position 0 means a global rule such as "*.debug"; a later position means a prefix
            // rule such as "game.*.debug", which affects categories longer than the prefix
            // "game.".
            int magicCharPos = i_rule.IndexOf("*.", StringComparison.Ordinal);
            if (magicCharPos > 0) // maybe rule matches (*.debug)
            {
                string stubCategory = i_rule.Substring(0, magicCharPos);

                // The prefix has to be strictly shorter than the category, so "game.*.x" matches
                // "game.ui" but does not match "game." itself.
                if (stubCategory.Length < i_category.Length && i_category.Substring(0, stubCategory.Length) == stubCategory)
                {
                    rule = i_rule.Substring(magicCharPos, i_rule.Length - magicCharPos);
                }
            }
            else if (magicCharPos == 0) // maybe rule matches (*.wtf)
            {
                rule = i_rule;
            }
            else if (i_rule.Length > i_category.Length && i_rule.Substring(0, i_category.Length + 1) == i_category + ".") // maybe rule matches(logcategory.debug)
            {
                rule = i_rule.Substring(i_category.Length, i_rule.Length - i_category.Length);
                isLocalRule = true;
            }

            if (!String.IsNullOrEmpty(rule))
            { // subrule string parsing

                // Removes every leading '*' and '.' so that "*.debug" and ".debug" both become
                // "debug".
                rule = rule.TrimStart(new[] { '*', '.' }); // remove wildcard and dot (sign of global rule)

                // With no level left, a global or prefix rule applies to every level, while a
                // local rule with no level is an error.
                if (String.IsNullOrEmpty(rule))
                {
                    if (isLocalRule)
                    {
                        throw new Exception("Invalid rule for Logger. You should also enter a log level at the end of rule. For Example: logcategory.debug|info|verbose");
                    }

                    affectedLogLevels.Add(LogLevel.Verbose, categoryState);
                    affectedLogLevels.Add(LogLevel.Debug, categoryState);
                    affectedLogLevels.Add(LogLevel.Info, categoryState);
                    affectedLogLevels.Add(LogLevel.Warning, categoryState);
                    affectedLogLevels.Add(LogLevel.Critical, categoryState);
                    affectedLogLevels.Add(LogLevel.Fatal, categoryState);
                    affectedLogLevels.Add(LogLevel.Custom, categoryState);
                }
                else
                {
                    // Unknown level names are skipped silently; a repeated name makes Add throw on
                    // the duplicate key.
                    string[] rules = (rule.IndexOf("|", StringComparison.Ordinal) > -1) ? rule.Split('|') : new[] { rule };
                    int count = rules.Length;
                    for (int i = 0; i < count; i++)
                    {
                        // check if it is defined level then assign log level definition
                        if (logLevelStringMap.Values.Contains(rules[i]))
                        {
                            affectedLogLevels.Add(
                                (from x in logLevelStringMap where x.Value == rules[i] select x.Key)
                                .FirstOrDefault(),
                                categoryState);
                        }
                    }
                }
            }

            // An empty result means the rule did not target this category.
            return affectedLogLevels;
        }
    }
}
