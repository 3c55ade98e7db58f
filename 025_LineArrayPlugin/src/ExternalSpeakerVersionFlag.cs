/*
 * Fills the ExternalSpeakerDllVersion field of a project file with the version of the sound-source
 * assembly kept in its snapshot. ComputeFlag first asks rejectCheck whether to skip the file.
 * Otherwise GetDllVersion takes a snapshot, and GetSoundSourceBytes looks up the attribute named
 * after the entry comment with a .dll extension. The assembly version is then read from those
 * bytes, or DefaultValue is used when no such attribute exists.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using Mono.Cecil;

    /// <summary>
    /// Computes the external speaker dll version flag.
    /// </summary>
    [Export]
    internal class ExternalSpeakerVersionFlag : IFilterInfo
    {
        private readonly ISnapshotFactory snapshotFactory;
        private readonly IRejectCheck rejectCheck;
        private readonly string defaultValue = string.Empty;
        /// <summary>
        /// Empty, so UpdateOperationSorter places this operation in its first, independent group.
        /// </summary>
        private readonly IEnumerable<string> dependencies = new string[0];
        private readonly string flagName = "ExternalSpeakerDllVersion";

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalSpeakerVersionFlag"/> class.
        /// </summary>
        /// <param name="snapshotFactory">Snapshot factory.</param>
        /// <param name="rejectCheck">Check for entries that are skipped.</param>
        public ExternalSpeakerVersionFlag(ISnapshotFactory snapshotFactory, IRejectCheck rejectCheck)
        {
            this.snapshotFactory = snapshotFactory;
            this.rejectCheck = rejectCheck;
        }

        /// <summary>
        /// The version used if no sound source dll is found.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.Dependencies"/>.
        /// </summary>
        public IEnumerable<string> Dependencies
        {
            get
            {
                return this.dependencies;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.FlagName" />.
        /// </summary>
        public string FlagName
        {
            get
            {
                return this.flagName;
            }
        }

        /// <summary>
        /// See <see cref="IFilterInfo.ComputeFlag"/>.
        /// </summary>
        public bool ComputeFlag(ProjectFile file)
        {
            // A rejected file keeps its fields unchanged; CompatibilityFlagRunner then sets
            // FocusCompatibilityV3_1_13 to false and runs no further operations for that file.
            if (this.rejectCheck.IsNotGll10(file.DataType))
            {
                return false;
            }

            file.Fields[this.FlagName] = this.GetDllVersion(file);

            return true;
        }

        private static string GetSoundSourceAssemblyVersionFromBytes(byte[] soundSourceAssembly)
        {
            var memoryStream = new MemoryStream(soundSourceAssembly);
            // Mono.Cecil reads the assembly metadata from the stream without loading the assembly
            // into the process.
            var assemblyDefinition = AssemblyDefinition.ReadAssembly(memoryStream);

            // The assembly version renders as four dotted parts, for example 2.1.0.0.
            return assemblyDefinition.Name.Version.ToString();
        }

        private static CacheLookup<byte[]> GetSoundSourceBytes(IArchiveEntry entry)
        {
            // The comment names the sound source, and its extension is replaced or added, so a
            // comment of SpeakerA.ssd or of SpeakerA both give the key SpeakerA.dll.
            string dllName = Path.ChangeExtension(entry.Comment, ".dll");

            return (CacheLookup<byte[]>)(entry.Attributes.ContainsKey(dllName) ? entry.Attributes[dllName] : null);
        }

        private string GetDllVersion(ProjectFile file)
        {
            CacheLookup<byte[]> maybeSoundSourceBytes = GetSoundSourceBytes(this.snapshotFactory.Snapshot(file));

            // An empty string is stored as the version when no matching dll attribute was found.
            if (!maybeSoundSourceBytes.HasValue)
            {
                return this.DefaultValue;
            }
            else
            {
                return GetSoundSourceAssemblyVersionFromBytes(maybeSoundSourceBytes.Value);
            }
        }
    }
}
