#region Using
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EInstaller.Languages;
#endregion

namespace EInstaller.Utilities
{
    /// <summary>
    /// The user's settings, read from &lt;ApplicationData&gt;\Cyratro\Settings.xml: one element
    /// whose attributes are the settings, for example
    /// &lt;settings Language="French" Location="D:\Programs"/&gt;.
    /// </summary>
    public static class CyratroSettings
    {
        private static Dictionary<string, string> MySettings = new Dictionary<string, string>();

        public static event VEmpty OnLanguageChanged;

        /// <summary>
        /// A missing file leaves every setting at its default.
        /// </summary>
        public static void Load()
        {
            MySettings.Clear();
            string FileName = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Cyratro"), "Settings.xml");
            if (!File.Exists(FileName))
                return;

            XmlDocument Doc = new XmlDocument();
            Doc.Load(FileName);
            foreach (XmlAttribute Attribute in Doc.DocumentElement.Attributes)
                MySettings[Attribute.Name] = Attribute.Value;
        }

        /// <summary>
        /// An unknown or absent name gives the first language, English.
        /// </summary>
        public static LanguageNames Language
        {
            get
            {
                LanguageNames Result;
                Enum.TryParse(GetString("Language", ""), out Result);
                return Result;
            }
            set
            {
                if (value == Language)
                    return;
                SetString("Language", value.ToString());
                if (OnLanguageChanged != null)
                    OnLanguageChanged();
            }
        }

        public static string GetString(string Name, string Default)
        {
            string Value;
            if (MySettings.TryGetValue(Name, out Value))
                return Value;
            return Default;
        }

        public static void SetString(string Name, string Value)
        {
            MySettings[Name] = Value;
        }
    }
}
