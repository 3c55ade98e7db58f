namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using BRASATRA.Focus.Model;

    /// <summary>
    /// A system definition as the program handles it: the .gll bytes (Data) with what was read
    /// from them, the library files that come with it (Attributes, by file name), the installation
    /// data stored in projects (Payload) and a preview image.
    /// </summary>
    public interface IArchiveEntry
    {
        /// <summary>
        /// The file name of the definition (e.g. "Main.gll"); its library is the file name with
        /// ".dll".
        /// </summary>
        string Comment { get; }

        string Filename { get; }

        string Name { get; }

        string Manufacturer { get; }

        double Version { get; }

        DateTime Date { get; }

        string Description { get; }

        /// <summary>
        /// The type as text ("Loudspeaker", "Linearray", "Cluster").
        /// </summary>
        string Tag { get; }

        SystemDefinitionType Kind { get; }

        /// <summary>
        /// What identifies the definition: its database id, or its name when it has none.
        /// </summary>
        string Label { get; }

        /// <summary>The database id, empty or null when the definition came from no database.</summary>
        string DatabaseId { get; }

        Bitmap Preview { get; }

        byte[] Data { get; }

        /// <summary>
        /// The .gll bytes (Data).
        /// </summary>
        byte[] Bytes { get; }

        long Size { get; }

        byte[] Payload { get; set; }

        IDictionary<string, byte[]> Attributes { get; }

        /// <summary>The notice shown over the definition (the invalid-plugin mark), or null.</summary>
        Image Notice { get; set; }

        /// <summary>
        /// Orders definitions by their data, byte by byte and then by length: 0 when both hold
        /// the same definition data.
        /// </summary>
        int CompareTo(IArchiveEntry other);
    }

    public class SystemDefinitionFile : IArchiveEntry
    {
        private readonly Dictionary<string, byte[]> attributes = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public SystemDefinitionFile(string fileName, string name, string manufacturer, double version, DateTime date, Bitmap preview, string description, SystemDefinitionType kind, byte[] data, string id)
        {
            Comment = fileName ?? string.Empty;
            Name = name ?? string.Empty;
            Manufacturer = manufacturer ?? string.Empty;
            Version = version;
            Date = date;
            Preview = preview;
            Description = description ?? string.Empty;
            Kind = kind;
            Data = data ?? new byte[0];
            Id = id;
            Payload = new byte[0];
        }

        public string Comment { get; private set; }

        public string Filename => Comment;

        public string Name { get; private set; }

        public string Manufacturer { get; private set; }

        public double Version { get; private set; }

        public DateTime Date { get; private set; }

        public string Description { get; private set; }

        public string Tag => Kind.ToString();

        public SystemDefinitionType Kind { get; private set; }

        /// <summary>
        /// The database id, when the definition came from the database.
        /// </summary>
        public string Id { get; private set; }

        public string Label => string.IsNullOrEmpty(Id) ? Name : Id;

        public string DatabaseId => Id;

        public Bitmap Preview { get; private set; }

        public byte[] Data { get; private set; }

        public byte[] Bytes => Data;

        public long Size => Data.Length;

        public byte[] Payload { get; set; }

        public IDictionary<string, byte[]> Attributes => attributes;

        public Image Notice { get; set; }

        public int CompareTo(IArchiveEntry other)
        {
            byte[] mine = Data ?? new byte[0];
            byte[] theirs = other?.Data ?? new byte[0];
            int count = Math.Min(mine.Length, theirs.Length);
            for (int i = 0; i < count; i++)
            {
                if (mine[i] != theirs[i])
                {
                    return mine[i].CompareTo(theirs[i]);
                }
            }
            return mine.Length.CompareTo(theirs.Length);
        }
    }

    /// <summary>
    /// Reads system definitions from bytes and projects, finds them in the local database and
    /// wraps them as catalogue tiles.
    /// </summary>
    internal interface IArchiveCodec
    {
        bool HasSystemDefinitions { get; }

        IArchiveEntry Decode(byte[] data, string fileName);

        ISearchSession Build(IStyleProvider definition);

        IEnumerable<string> Tokenize(IEnumerable<SystemDefinitionFile> files);

        CredentialTileBase Wrap(IArchiveEntry entry, bool populate);

        CredentialTileBase Parse(string name);

        CacheLookup<IArchiveEntry> Find(string name);

        CacheLookup<ProjectFile> Query(string name);

        IArchiveEntry Load(SourceTarget store, int index);

        void Flush();
    }

    /// <summary>
    /// The name the main window flushes the system-definition caches by when it opens a project:
    /// wiqc is Flush.
    /// </summary>
    internal static class ArchiveCodecExtensions
    {
        public static void wiqc(this IArchiveCodec codec)
        {
            codec.Flush();
        }
    }
}
