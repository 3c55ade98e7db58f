// The data type of a database item is 013's DataTypeKey.
global using IWorkflowContext = SpeakerBundles.DataTypeKey;

namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// One item of the local database: a stored system definition with its fields (flags such as
    /// "soundSourceType" or "FocusCompatibilityV3_1_13"), tags, images and checksums. It is the
    /// library's item (013's ContentItem, an App.Listing.ListItem), so selections compare it by Id;
    /// its data type, fields and payload are the item's prbn, prbv and prbm.
    /// </summary>
    public class ProjectFile : SpeakerBundles.ContentItem
    {
        public ProjectFile(string id, object payload, string name, string description, IWorkflowContext dataType, string author, string version, DateTime createdAt, DateTime modifiedAt, IDictionary<string, string> fields, IEnumerable<string> tags, IEnumerable<ProjectAttachment> images, IEnumerable<ChecksumRecord> checksums)
            : base(dataType, new Dictionary<string, string>(fields ?? new Dictionary<string, string>()), payload)
        {
            Id = id;
            Name = name ?? string.Empty;
            Description = description ?? string.Empty;
            Author = author ?? string.Empty;
            Version = version ?? string.Empty;
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
            Tags = new List<string>(tags ?? Enumerable.Empty<string>());
            Images = new List<ProjectAttachment>(images ?? Enumerable.Empty<ProjectAttachment>());
            Checksums = new List<ChecksumRecord>(checksums ?? Enumerable.Empty<ChecksumRecord>());
        }

        /// <summary>
        /// The stored content (the system definition with its sound-source files).
        /// </summary>
        public object Payload => prbm;

        public object Context => Payload;

        public string Name { get; set; }

        public string DisplayName => Name;

        public string Description { get; set; }

        public string Caption => Description;

        public IWorkflowContext DataType => prbn;

        public IWorkflowContext Header => DataType;

        /// <summary>
        /// The maker of the system definition.
        /// </summary>
        public string Author { get; set; }

        public string Manufacturer => Author;

        public string Version { get; set; }

        public string NameWithVersion => string.IsNullOrEmpty(Version) ? Name : Name + " " + Version;

        public DateTime CreatedAt { get; set; }

        public DateTime ModifiedAt { get; set; }

        /// <summary>
        /// The item's fields; Properties, Metadata and prbv are the same dictionary.
        /// </summary>
        public IDictionary<string, string> Fields => prbv;

        public IDictionary<string, string> Properties => Fields;

        public IDictionary<string, string> Metadata => Fields;

        /// <summary>The item's id in the database (Id).</summary>
        public string DatabaseId => Id;

        public string SoundSourceType
        {
            get
            {
                string type;
                return Fields.TryGetValue("soundSourceType", out type) ? type : string.Empty;
            }
        }

        public IList<string> Tags { get; private set; }

        public IList<ProjectAttachment> Images { get; private set; }

        public IEnumerable<ProjectAttachment> Pictures => Images;

        public IList<ChecksumRecord> Checksums { get; private set; }

        /// <summary>
        /// The versions stored of this item, newest first; the database keeps one.
        /// </summary>
        public IEnumerable<ProjectFileRevision> Revisions
        {
            get { return new[] { new ProjectFileRevision(Version, ModifiedAt) }; }
        }

        /// <summary>
        /// The value the listing's property names stand for: Name, Version, Creator, Description,
        /// Tags, DataType.Name, DataType.Version, or "Flags.key" for a field.
        /// </summary>
        public IEnumerable<string> GetPropertyValues(string property)
        {
            string key = (property ?? string.Empty).Trim();
            switch (key)
            {
                case "Id":
                    return new[] { Id };
                case "Name":
                    return new[] { Name };
                case "Version":
                    return new[] { Version };
                case "Creator":
                case "Author":
                case "Manufacturer":
                    return new[] { Author };
                case "Description":
                    return new[] { Description };
                case "Tags":
                    return Tags;
                case "DataType.Name":
                    return DataType == null ? new string[0] : new[] { DataType.Name };
                case "DataType.Version":
                    return DataType == null ? new string[0] : new[] { DataType.Version };
            }
            if (key.StartsWith("Flags.", StringComparison.Ordinal))
            {
                key = key.Substring("Flags.".Length);
            }
            string value;
            return Fields.TryGetValue(key, out value) ? new[] { value } : new string[0];
        }
    }

    public class ProjectFileRevision
    {
        public ProjectFileRevision(string version, DateTime date)
        {
            Version = version;
            Date = date;
        }

        public string Version { get; private set; }

        public DateTime Date { get; private set; }
    }

    /// <summary>
    /// An image stored with a database item: its bytes, format name ("Png"), name and description.
    /// </summary>
    public class ProjectAttachment
    {
        private Image image;

        public ProjectAttachment(byte[] data, string format, string name, string description)
        {
            Data = data ?? new byte[0];
            Format = format;
            Name = name;
            Description = description;
        }

        public byte[] Data { get; private set; }

        public string Format { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The image decoded from Data, made on first use.
        /// </summary>
        public Image Image
        {
            get
            {
                if (image == null)
                {
                    image = Image.FromStream(new MemoryStream(Data));
                }
                return image;
            }
        }
    }

    /// <summary>
    /// The checksum of one file of a system definition.
    /// </summary>
    public class ChecksumRecord
    {
        public ChecksumRecord(string path, long size, string name, string value)
        {
            Path = path;
            Size = size;
            Name = name;
            Value = value;
        }

        public string Path { get; private set; }

        public long Size { get; private set; }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
