// Stand-in for I2 Localization's LocalizationManager: the game's texts in English, read from
// Resources/I2Languages.txt (one line a term: the term, a tab, the text). A term not listed comes back as the
// term itself, as the editor shows a missing term.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> s_texts;

        /// <summary>The language chosen; the texts stay English, the only language the stand-in has.</summary>
        public static string CurrentLanguage { get; set; } = "English";

        public static string GetTranslation(string Term)
        {
            if (s_texts == null)
            {
                s_texts = new Dictionary<string, string>();
                foreach (string line in Resources.Load<TextAsset>("I2Languages").text.Split('\n'))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                        s_texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
                }
            }
            return s_texts.TryGetValue(Term, out string text) ? text : Term;
        }
    }
}
