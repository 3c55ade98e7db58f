/*
 * Loads, caches and wraps system definition archives. Definitions come from a project store
 * (Load), from raw bytes (Decode) or from a database server query by name (Find, Parse, Query).
 * Wrap turns an entry into a tile, and entries that carry attributes become SystemDefinitionView
 * objects whose opened library sessions stay in loadedSources until Flush disposes them. Parsed
 * acoustic models are cached per process by a CRC-64 of their bytes, and the server and query
 * factory live in static fields, so the most recently constructed instance supplies them to all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    class SystemDefinitionRepository : IArchiveCodec
    {
        private static IArchiveCodec current;

        internal SystemDefinitionRepository(IQueryObjectFactory queryObjectFactory, DatabaseService localServer, ISnapshotFactory sdiFactory)
        {
            Guard.NotNull(queryObjectFactory, "queryObjectFactory");
            Guard.NotNull(localServer, "localServer");
            Guard.NotNull(sdiFactory, "sdiFactory");


            // queryFactory and server are static, so this assignment replaces the values that
            // every other instance and QueryAvailability use.
            queryFactory = queryObjectFactory;
            server = localServer;
            snapshotFactory = sdiFactory;
        }

        /// <summary>
        /// This is a process-wide instance slot; nothing in this class assigns it.
        /// </summary>
        [Obsolete("TODO: remove static access in favor of DI to reduce coupling.")]
        public static IArchiveCodec Current
        {
            get { return current; }
            set { current = value; }
        }


        public bool HasSystemDefinitions
        {
            // Each read runs a fresh server query and returns true when the returned count is
            // above zero.
            get { return QueryAvailability(); }
        }

        public IArchiveEntry Decode(byte[] data, string fileName)
        {
            return SystemFileLoader.LoadSystemBytes(data, fileName, null);
        }

        public ISearchSession Build(IStyleProvider definition)
        {
            // Only views created by GetOrCreateView have a session here; any other key throws
            // KeyNotFoundException, and so does a view after Flush.
            return loadedSources[definition];
        }

        public IEnumerable<string> Tokenize(IEnumerable<SystemDefinitionFile> files)
        {
            // For example, files named b, a, b give ["a", "b"].
            var names = files
                       .Select(file => file.Name)
                       .Distinct()
                       .OrderBy(name => name);
            string[] result = names.ToArray();
            return result;
        }

        public CredentialTileBase Wrap(IArchiveEntry entry, bool populate)
        {
            if (entry == null)
            {
                return null;
            }

            // Entries with attributes always go through the name cache, whatever their Kind.
            if (entry.Attributes.Any())
            {
                return this.GetOrCreateView(entry);
            }

            switch (entry.Kind)
            {
                case SystemDefinitionType.Linearray:
                    return new CredentialTile(entry);
                case SystemDefinitionType.Loudspeaker:
                    return new SimpleCredentialTile(entry);
                default:
                    throw new NotSupportedException();
            }
        }

        public CredentialTileBase Parse(string name)
        {
            var definition = Find(name);

            // A failed or empty lookup gives a null definition, and Wrap returns null for it.
            return Wrap(definition?.Value, true);
        }

        public CacheLookup<IArchiveEntry> Find(string name)
        {
            ProjectFile file;
            // A ProjectLoadException from the server becomes a null result instead of propagating.
            try
            {
                file = server.SendDataAndWaitResult<ProjectFile>(queryFactory.GetCommonFileObject(name));
            }
            catch (ProjectLoadException error)
            {
                return null;
            }

            if (file == null)
            {
                return null;
            }

            return new CacheLookup<IArchiveEntry>(snapshotFactory.Snapshot(file));
        }

        public CacheLookup<ProjectFile> Query(string name)
        {
            try
            {
                // Unlike Find, a null server result is still wrapped in a CacheLookup.
                return new CacheLookup<ProjectFile>(server.SendDataAndWaitResult<ProjectFile>(queryFactory.GetCommonFileObject(name)));
            }
            catch (ProjectLoadException error)
            {
                return null;
            }
        }

        public IArchiveEntry Load(SourceTarget store, int index)
        {
            // All keys share the prefix Enclosures.SystemDefinition[index]; for index 2 the file
            // name is read from "Enclosures.SystemDefinition[2].Filename".
            string dataKey = $"Enclosures.SystemDefinition[{index}].Data";
            string installationDataKey = $"Enclosures.SystemDefinition[{index}].InstallationData";
            string additionalFileCountKey = $"Enclosures.SystemDefinition[{index}].AdditionalFileCount";
            string filenameKey = $"Enclosures.SystemDefinition[{index}].Filename";

            string filename = store.GetValue(filenameKey, string.Empty);
            byte[] data = store.GetData(dataKey, new byte[] { });
            byte[] installationData = store.GetValue(installationDataKey, new byte[] { });

            var entry = Decode(data, filename);
            entry.Payload = installationData;
            // When no count is stored, the default 0 applies and no additional files are added.
            var count = store.GetValue(additionalFileCountKey, 0);

            for (int i = 0; i < count; i++)
            {
                string fileNameKey = $"Enclosures.SystemDefinition[{index}].AdditionalFile[{i}].Filename";
                string fileDataKey = $"Enclosures.SystemDefinition[{index}].AdditionalFile[{i}].Data";
                string fileName = store.GetValue(fileNameKey, string.Empty);

                // The "__BASENAME__.dll" placeholder is replaced by entry.Comment with its
                // extension changed to dll, so a Comment of "Main.xyz" gives "Main.dll".
                if (fileName == "__BASENAME__.dll")
                {
                    fileName = Path.ChangeExtension(entry.Comment, "dll");
                }

                byte[] fileData = store.GetData(fileDataKey, new byte[] { });
                entry.Attributes.Add(fileName, fileData);
            }

            return entry;
        }

        public void Flush()
        {
            // Every opened session is disposed before the maps are cleared; definitionsByContent
            // is static, so Flush on any instance also empties the shared model cache.
            foreach (var pair in loadedSources)
            {
                pair.Value.Dispose();
            }
            loadedSources.Clear();

            definitionsByContent.Clear();
            definitionsByName.Clear();
        }

        private static readonly KeyedCache<ulong, SystemSpec> definitionsByContent = new KeyedCache<ulong, SystemSpec>();

        public static SystemSpec GetAcousticModel(byte[] data)
        {
            var result = (SystemSpec)null;
            // The cache is keyed by content, so identical byte arrays share one parsed model
            // regardless of file name.
            var hashValue = Crc64Extensions.ComputeCrc64(data);
            var cachedMetaData = definitionsByContent.Get(hashValue);

            if (cachedMetaData.IsEmpty)
            {
                // A read failure is swallowed: the method returns null and caches nothing, so the
                // next call with the same bytes tries again.
                try
                {
                    result = AcousticModelReader.Read(data);
                    definitionsByContent.Put(hashValue, result);
                }
                catch (Exception) { }
            }
            else
            {
                result = cachedMetaData.Value;
            }

            return result;
        }

        private CredentialTileBase GetOrCreateView(IArchiveEntry entry)
        {
            SystemDefinitionView result = null;

            // Views are cached by Label only, so a later entry with the same Label gets the first
            // view even if its contents differ.
            var cached = definitionsByName.Get(entry.Label);
            if (cached.IsEmpty)
            {
                ISearchSession session;
                // Opening the library yields the session that Build later returns and Flush
                // disposes.
                result = new SystemDefinitionView(SystemFileLoader.OpenLibrary(SystemFileLoader.ExtractAssembly(entry, new InstallPathResolver()), out session), entry);

                loadedSources.Add(result, session);

                definitionsByName.Put(entry.Label, result);
            }
            else
            {
                result = cached.Value;
            }

            return result;
        }

        private static bool QueryAvailability()
        {
            // Being static, this uses whichever server and query factory were stored last.
            return server.SendDataAndWaitResult<int>(queryFactory.CreateDebugOutputQuery()) > 0;
        }

        /// <summary>
        /// Maps each created view to its library session; GetOrCreateView fills it, Build reads it
        /// and Flush empties it.
        /// </summary>
        readonly Dictionary<IStyleProvider, ISearchSession> loadedSources = new Dictionary<IStyleProvider, ISearchSession>();
        readonly ISnapshotFactory snapshotFactory;
        static IQueryObjectFactory queryFactory;
        static DatabaseService server;

        readonly KeyedCache<string, SystemDefinitionView> definitionsByName = new KeyedCache<string, SystemDefinitionView>();
    }


}
