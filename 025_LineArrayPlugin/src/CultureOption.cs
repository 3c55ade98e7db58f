/*
 * Pairs a language tag with a display name; ToString returns the name so lists show it, and only
 * code in this assembly can create one.
 */
using System.ComponentModel.Composition;
using System.IO.Abstractions;


namespace LineArrayPlugin
{
    public class CultureOption
    {
        readonly string displayName;
        readonly string languageTag;

        internal CultureOption(string id, string name)
        {
            languageTag = id;
            displayName = name;
        }

        public string LanguageTag
        {
            get { return languageTag; }
        }

        public override string ToString()
        {
            return displayName;
        }
    }
}
