/*
 * Turns raw assembly bytes into a plugin instance. The bytes are written into a temporary
 * directory under a name taken from their CRC-64 hash. Mono.Cecil then finds the single top-level
 * type that implements an interface named like T, without loading the assembly. The assembly is
 * then loaded with Assembly.LoadFrom and that type is created with its parameterless constructor.
 * The result is a Hit, or a Miss if creation fails. The directory is created in the constructor
 * and released in Dispose.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace LineArrayPlugin
{
    [Export]
    class PluginAssemblyLoader : IByteLoader, IDisposable
    {
        private readonly TemporaryDirectoryFactory temporaryDirectoryFactory;
        private readonly DirectoryInfo directory;
        private readonly IFileSystem fileSystem;

        public PluginAssemblyLoader(TemporaryDirectoryFactory temporaryDirectoryFactory, IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
            this.temporaryDirectoryFactory = temporaryDirectoryFactory;

            // One directory per loader; every written assembly shares it until Dispose.
            directory = temporaryDirectoryFactory.CreateDirectory();
        }

        public void Dispose()
        {
            temporaryDirectoryFactory.DisposeDirectoryToBeRenderedTempDirectory(directory);
        }

        public CacheLookup<T> LoadFromBytes<T>(byte[] dllBits) where T : class
        {
            // Identical bytes hash to the same path, so loading the same plugin twice reuses the
            // file.
            string filePath = GetFilePath(dllBits);
            WriteFile(dllBits, filePath);
            string type = FindImplementation<T>(filePath);
            return CreateType<T>(Activate(filePath, type));
        }

        private string GetFilePath(byte[] dllBits)
        {
            using (MemoryStream memoryStream = new MemoryStream(dllBits))
            using (Crc64Algorithm cryptographicHash = new Crc64Algorithm())
            {
                cryptographicHash.ComputeHash(memoryStream);

                // The file name is the hex form of the hash followed by ".dll".
                string fileName = new HashFormatter().ToHexString(cryptographicHash.Hash) + ".dll";

                return Path.Combine(directory.FullName, fileName);
            }
        }

        private void WriteFile(byte[] dllBits, string filePath)
        {
            // A file already at the path is not written again.
            if (!fileSystem.File.Exists(filePath))
            {
                fileSystem.File.WriteAllBytes(filePath, dllBits);
            }
        }

        private string FindImplementation<T>(string filePath) where T : class
        {
            string type;

            using (MemoryStream memoryStream = new MemoryStream(fileSystem.File.ReadAllBytes(filePath)))
            {
                Mono.Cecil.AssemblyDefinition module = Mono.Cecil.AssemblyDefinition.ReadAssembly(memoryStream);

                try
                {
                    // Single throws for zero matches and for more than one match; both cases
                    // become the InvalidOperationException below. The match compares only the
                    // simple interface name, not its namespace.
                    type = module.MainModule.Types.Single(_ => _.Interfaces.Any(__ => __.InterfaceType.Name == typeof(T).Name)).FullName;
                }
                catch (Exception exception)
                {
                    throw new InvalidOperationException($"The plugin misses an implementation of {typeof(T).Name}.", exception);
                }
            }

            return type;
        }

        private static Type Activate(string filePath, string type)
        {
            // GetType returns null if the name is not found; Activator.CreateInstance then throws
            // on null, and CreateType turns that into a Miss.
            return Assembly.LoadFrom(filePath).GetType(type);
        }

        private static CacheLookup<T> CreateType<T>(Type type) where T : class
        {
            try
            {
                // A failed cast or a constructor exception also yields a Miss, and the exception
                // itself is discarded.
                return CacheLookup<T>.Hit((T)Activator.CreateInstance(type));
            }
            catch (Exception)
            {
                return CacheLookup<T>.Miss();
            }
        }
    }
}
