/*
 * Holds three plain data types for system definitions: an immutable record of key, index and
 * range; a mutable item describing one definition; and an entry whose category and description are
 * fixed at construction. None of them validates input, so nulls and out-of-range numbers pass
 * through unchanged.
 */
namespace FocusCore
{
    /// <summary>
    /// Every field is readonly and set only in the constructor, so a record never changes.
    /// default(SystemRecord) has Key 0, Index 0 and a null Range, so an unset record looks the same
    /// as one built from zeros with a null tuple.
    /// </summary>
    public struct SystemRecord
    {
        private readonly ulong key;
        private readonly int index;
        /// <summary>
        /// Tuple is a reference type, so Range can be null and two records may hold the same tuple
        /// instance; nothing here reads its three ints.
        /// </summary>
        private readonly System.Tuple<int, int, int> range;
        public SystemRecord(ulong key, int index, System.Tuple<int, int, int> range)
        {
            this.key = key;
            this.index = index;
            this.range = range;
        }
        public ulong Key
        {
            get
            {
                return key;
            }
        }
        public int Index
        {
            get
            {
                return index;
            }
        }
        public System.Tuple<int, int, int> Range
        {
            get
            {
                return range;
            }
        }
    }
    /// <summary>
    /// A property bag with no logic. A new instance has null strings and Icon, and false for
    /// IsCustom and IsEnabled until they are set, so a consumer that needs an enabled item must set
    /// IsEnabled itself.
    /// </summary>
    public class SystemDefinitionItem
    {
        private string title;
        private string identifier;
        private string query;
        private string path;
        private System.Drawing.Image icon;
        private bool isCustom;
        private bool isEnabled;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        public string Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }
        public string Query
        {
            get
            {
                return query;
            }
            set
            {
                query = value;
            }
        }
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
        public System.Drawing.Image Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
            }
        }
        public bool IsCustom
        {
            get
            {
                return isCustom;
            }
            set
            {
                isCustom = value;
            }
        }
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }
    }
    public class SystemEntry
    {
        private Category category;
        private string description;
        /// <summary>
        /// Assigns through the private setters, so the constructor is the only place the values
        /// change. The description is stored as given, including null, and category is whatever
        /// Category value is passed.
        /// </summary>
        public SystemEntry(Category category, string description)
        {
            Category = category;
            Description = description;
        }
        public Category Category
        {
            get
            {
                return category;
            }

            private set
            {
                category = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }

            private set
            {
                description = value;
            }
        }
    }
}
