using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace Language
{
    /// <summary>
    /// Texts of the current language, looked up by key. The table is read from the TextAsset
    /// Resources/&lt;language name&gt;/Language: under its root, a "dict" element of alternating
    /// "key" and "string" elements; a key missing from it, or a language without such a file, gives the caller's
    /// default text.
    /// </summary>
    public class LanguageService
    {
        private static LanguageService mInstance = null;

        public static LanguageService Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new LanguageService();
                }
                return mInstance;
            }
        }

        private LanguageInfo language = new LanguageInfo("English");
        private Dictionary<string, string> strings;

        /// <summary>
        /// English until LoadingPageLanguageManager sets the language from the system's.
        /// </summary>
        public LanguageInfo Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
                strings = null;
            }
        }

        /// <summary>
        /// The system language's own name, kept even when it is shown in English.
        /// </summary>
        public string LanguageString { get; set; }

        public string GetStringByKey(string key, string defaultValue)
        {
            if (strings == null)
            {
                loadStrings();
            }
            string value;
            if (key != null && strings.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }

        private void loadStrings()
        {
            strings = new Dictionary<string, string>();
            TextAsset data = Resources.Load<TextAsset>(language.Name + "/Language");
            if (data == null)
            {
                return;
            }
            XElement root = XElement.Load(XmlReader.Create(new StringReader(data.text)));
            XElement dict = root.Element("dict");
            string key = null;
            foreach (XElement element in dict.Elements())
            {
                if (element.Name == "key")
                {
                    key = element.Value;
                }
                else if (element.Name == "string" && key != null)
                {
                    strings[key] = element.Value;
                    key = null;
                }
            }
        }
    }
}
