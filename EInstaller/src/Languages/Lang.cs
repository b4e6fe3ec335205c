#region Using
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using EInstaller.Utilities;
#endregion

namespace EInstaller.Languages
{
    public static class Lang
    {
        // Language name, then key, then text.
        private static Dictionary<string, Dictionary<string, string>> MyTexts = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Loads each embedded &lt;Prefix&gt;.&lt;Language&gt;.txt of this assembly, one Key=Text a line.
        /// </summary>
        public static void Load(string Prefix)
        {
            Assembly Project = typeof(Lang).Assembly;
            foreach (string Resource in Project.GetManifestResourceNames())
            {
                // Only resources named Prefix, a dot, a language and ".txt" are read. Anything
                // else embedded is skipped.
                if (!Resource.StartsWith(Prefix + ".") || !Resource.EndsWith(".txt"))
                    continue;

                Dictionary<string, string> Texts = new Dictionary<string, string>();
                using (StreamReader Reader = new StreamReader(Project.GetManifestResourceStream(Resource)))
                {
                    string Line;
                    while ((Line = Reader.ReadLine()) != null)
                    {
                        int Split = Line.IndexOf('=');
                        // A line with no '=' or starting with '=' is skipped. Text keeps any later
                        // '=' signs. A repeated key keeps its last text.
                        if (Split > 0)
                            Texts[Line.Substring(0, Split)] = Line.Substring(Split + 1);
                    }
                }
                // Cuts out the language part. With Prefix "P", "P.French.txt" gives "French": skip
                // Prefix and its dot, then drop the 5 characters of ".txt" and the dot.
                MyTexts[Resource.Substring(Prefix.Length + 1, Resource.Length - Prefix.Length - 5)] = Texts;
            }
        }

        /// <summary>
        /// The text in the chosen language, else in English, else the key itself.
        /// </summary>
        public static string Get(string Key)
        {
            return Find(CyratroSettings.Language, Key) ?? Find(LanguageNames.English, Key) ?? Key;
        }

        public static string Get(string Key, params object[] Args)
        {
            // Braces in the text are format items, so a stray brace throws FormatException.
            return String.Format(Get(Key), Args);
        }

        /// <summary>
        /// Replaces each ~Key in Text with its text.
        /// </summary>
        public static string Parse(string Text)
        {
            // \w+ stops at the first character that is not a letter, digit or underscore, so
            // "~Key." keeps the dot. An unknown key shows as the key, without its tilde.
            return Regex.Replace(Text, "~(\\w+)", Match => Get(Match.Groups[1].Value));
        }

        public static string[] GetLoadedNames()
        {
            return MyTexts.Keys.ToArray();
        }

        private static string Find(LanguageNames Language, string Key)
        {
            Dictionary<string, string> Texts;
            string Text;
            // The language name must match the enum member exactly, case included.
            if (MyTexts.TryGetValue(Language.ToString(), out Texts) && Texts.TryGetValue(Key, out Text))
                return Text;
            return null;
        }
    }
}
