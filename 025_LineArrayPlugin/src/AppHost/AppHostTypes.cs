namespace AppHost
{
    using System.Collections.Generic;
    using LineArrayPlugin;
    using SpeakerBundles;

    /// <summary>
    /// Marks the host library's assembly for the container's scan of exported types.
    /// </summary>
    public sealed class HostModule
    {
    }

    /// <summary>
    /// A named metadata value of a database item (013's MetadataEntry); Key is its name.
    /// </summary>
    public class MetadataEntry : SpeakerBundles.MetadataEntry
    {
        public MetadataEntry(string key, string value)
            : base(key, value)
        {
        }

        public string Key => Name;
    }

    /// <summary>
    /// The checksum of one file of a system definition, as the data engine reports it.
    /// </summary>
    public class ChecksumInfo
    {
        public ChecksumInfo(string path, long size, string name, string value)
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

    /// <summary>
    /// Makes the stored content of a system definition from its bytes and its sound-source files.
    /// </summary>
    public interface ISourceReader
    {
        object Read(byte[] data, IDictionary<string, byte[]> files);
    }

    /// <summary>
    /// The file name of an imported system definition as its "filename" metadata entry (the
    /// importer sets "hasExternals" itself).
    /// </summary>
    public interface IExternalsCheck
    {
        MetadataEntry CheckExternals(string fileName);
    }

    /// <summary>
    /// The stored content of a system definition: its bytes (scao) and its sound-source files by
    /// name (scap).
    /// </summary>
    public class tgmj
    {
        public tgmj(byte[] data, IDictionary<string, byte[]> files)
        {
            scao = data ?? new byte[0];
            scap = new Dictionary<string, byte[]>(files ?? new Dictionary<string, byte[]>());
        }

        public byte[] scao { get; protected set; }

        public IDictionary<string, byte[]> scap { get; protected set; }

        /// <summary>
        /// Registers the stored system-definition content with FileStore, so a project's saved
        /// payloads load back as AbSystemDefinition, and the sources' channel keys (SurfaceMaterial).
        /// </summary>
        public static void rvaz()
        {
            FileStore.Register(LineArrayPlugin.AbSystemDefinition.TypeId, new ModelVersion(1, 0), () => new LineArrayPlugin.AbSystemDefinition(new byte[0], null));
            LineArrayPlugin.SurfaceMaterial.Register();
        }
    }

    /// <summary>
    /// The data type of the system definitions this program stores (whgm): "System Definition"
    /// 0.2, content in the GLL 1.0 format. Items of version 0.1 are migrated to it (DataTypeSync).
    /// </summary>
    public static class tglx
    {
        public static readonly IWorkflowContext whgm = new SpeakerBundles.DataTypeKey("System Definition", "0.2", "GLL", "1.0");
    }

    /// <summary>
    /// A file of a bundle (013's BundleFile).
    /// </summary>
    public interface IDataFile : IFile
    {
    }

    public class DataFile : BundleFile, IDataFile
    {
        public DataFile(string fileName, byte[] data)
            : base(fileName, data)
        {
        }
    }

    /// <summary>
    /// A bundle of a primary file and its additional files (013's FileBundle).
    /// </summary>
    public class FileBundle : SpeakerBundles.FileBundle
    {
        public FileBundle(DataType type, IFile primaryFile, params IFile[] additionalFiles)
            : base(type, primaryFile, additionalFiles)
        {
        }
    }

    /// <summary>
    /// The kind of a bundle's primary file: a system definition is a GLL file.
    /// </summary>
    public static class FileBundleType
    {
        public const DataType Primary = DataType.Gll;
    }

    /// <summary>
    /// The id of a bundle: 013's hash over its files (IBundleHasher.ComputeId).
    /// </summary>
    public interface IHashFromFileBundle
    {
        string GetHashFile(IFileBundle bundle);
    }

    /// <summary>
    /// The "filename" entry of an import: 013's entry of the file name.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public class FileNameEntry : FileNameMetadataProvider, IExternalsCheck
    {
        public MetadataEntry CheckExternals(string fileName)
        {
            var entry = CreateMetadata(fileName);
            return new MetadataEntry(entry.Name, entry.Value);
        }
    }

    [System.ComponentModel.Composition.Export]
    public class HashFromFileBundle : BundleHasher, IHashFromFileBundle
    {
        public string GetHashFile(IFileBundle bundle)
        {
            return ComputeId(bundle);
        }
    }
}

namespace LineArrayPlugin
{
    using System.Collections.Generic;

    /// <summary>
    /// The stored content of a system definition under the program's readable names:
    /// SystemDefinitionBytes (= ModelData) and the sound-source files (SoundSourceFiles, the
    /// Externals).
    /// </summary>
    public class SourceContext : AppHost.tgmj
    {
        public SourceContext(byte[] data, IDictionary<string, byte[]> files)
            : base(data, files)
        {
        }

        public byte[] SystemDefinitionBytes => scao;

        public byte[] ModelData => scao;

        public IDictionary<string, byte[]> SoundSourceFiles => scap;

        public IDictionary<string, byte[]> Externals => scap;
    }

    /// <summary>
    /// The stored content as FileStore saves it: the definition's bytes under "Data", the names of
    /// its sound-source files under "Files" and each file under "File[i]".
    /// </summary>
    public class AbSystemDefinition : SourceContext, IPersistable
    {
        public const string TypeId = "AbSystemDefinition";

        public AbSystemDefinition(byte[] data, IDictionary<string, byte[]> files)
            : base(data, files)
        {
        }

        public string TypeName => TypeId;

        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            byte[] data = null;
            source.Read(prefix + "Data", ref data, new byte[0]);
            string[] names = null;
            source.Read(prefix + "Files", ref names, new string[0]);
            var files = new Dictionary<string, byte[]>();
            for (int i = 0; i < names.Length; i++)
            {
                byte[] file = null;
                source.Read(prefix + ("File[" + i + "]"), ref file, new byte[0]);
                files[names[i]] = file;
            }
            scao = data;
            scap = files;
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            var names = new List<string>(scap.Keys);
            source.Write(prefix + "Data", scao);
            source.Write(prefix + "Files", names.ToArray());
            for (int i = 0; i < names.Count; i++)
            {
                source.Write(prefix + ("File[" + i + "]"), scap[names[i]]);
            }
        }
    }
}
