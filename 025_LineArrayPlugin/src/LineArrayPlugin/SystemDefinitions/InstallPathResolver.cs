namespace LineArrayPlugin
{
    using System;
    using System.IO;

    /// <summary>
    /// Where a system definition's library files are written to be loaded: a folder of its own
    /// (named after its label) under the program's folder in the user's local application data.
    /// GetName gives that folder, SetName writes the definition's files (its Attributes) into a
    /// folder.
    /// </summary>
    internal class InstallPathResolver : INameStore
    {
        private readonly string root;

        public InstallPathResolver()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LineArrayPlugin", "SystemDefinitions"))
        {
        }

        public InstallPathResolver(string root)
        {
            this.root = root;
        }

        public string GetName(IArchiveEntry entry)
        {
            Guard.NotNull(entry, "entry");
            string name = entry.Label ?? entry.Name ?? "unnamed";
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }
            return Path.Combine(root, name);
        }

        /// <summary>The folder the definition's library files are loaded from (GetName).</summary>
        public string Resolve(IArchiveEntry entry)
        {
            return GetName(entry);
        }

        public void SetName(IArchiveEntry entry, string directory)
        {
            Guard.NotNull(entry, "entry");
            DirectoryHelper.EnsureExists(directory);
            foreach (var file in entry.Attributes)
            {
                File.WriteAllBytes(Path.Combine(directory, Path.GetFileName(file.Key)), file.Value);
            }
        }
    }

    internal static class DirectoryHelper
    {
        /// <summary>
        /// Creates the directory (with its parents) unless it exists.
        /// </summary>
        public static void EnsureExists(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
    }

    /// <summary>
    /// Whether a zone's coordinates are shown relative to its reference point (Enabled), and the
    /// reference height (Value).
    /// </summary>
    internal class DisplayCoordinates : IValueControl
    {
        private bool enabled;
        private double value;

        public event Action<double> ValueChanged;

        public event Action Toggled;

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                if (enabled == value)
                {
                    return;
                }
                enabled = value;
                EventHelper.Raise(Toggled);
            }
        }

        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                if (this.value == value)
                {
                    return;
                }
                this.value = value;
                EventHelper.Raise(ValueChanged, value);
            }
        }
    }
}
