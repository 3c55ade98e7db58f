/*
 * Checks speaker bundles. The tests cover the content hash that identifies a bundle, loading
 * through extension-specific loaders, BundleLoader's logging and ambiguity handling, and a save,
 * load and convert round trip of a system definition. FolderLoader and ListLog stand in for real
 * loaders and logs. WriteFolder makes a fresh temporary folder holding box.gll and box.mat, so
 * tests never share files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FileSystem = System.IO.Abstractions.FileSystem;
using System.Linq;
using System.Security.Cryptography;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.ObjectModel.Logging;
using SpeakerBundles;
using Xunit;

public class SpeakerBundleTests
{
    /// <summary>
    /// ListLog keeps every entry so tests can assert on the count and type.
    /// </summary>
    private class ListLog : ILog
    {
        public readonly List<LogEntry> Entries = new List<LogEntry>();

        public void AddEntry(LogEntry entry) => Entries.Add(entry);
    }

    /// <summary>
    /// Loads a file of one extension together with every other file of its folder.
    /// </summary>
    private class FolderLoader : ISpecificBundleLoader
    {
        private readonly string extension;

        public FolderLoader(string extension) => this.extension = extension;

        /// <summary>
        /// A path with another extension gets the argument-less ihkt result. A matching path
        /// becomes the primary file, and every other file in its folder becomes an additional file.
        /// Every bundle is tagged Gll whatever the extension.
        /// </summary>
        public LoadResult<IFileBundle> TryLoad(string path, ILog logger)
        {
            if (Path.GetExtension(path) != extension)
                return LoadResultFactory<IFileBundle>.ihkt();
            // Paths are compared as plain strings, so the given path must match the form
            // Directory.GetFiles returns.
            var others = Directory.GetFiles(Path.GetDirectoryName(path)).Where(f => f != path)
                .Select(f => (IFile)new BundleFile(Path.GetFileName(f), File.ReadAllBytes(f))).ToArray();
            return LoadResultFactory<IFileBundle>.ihkt(new FileBundle(DataType.Gll, new BundleFile(Path.GetFileName(path), File.ReadAllBytes(path)), others));
        }
    }

    private static string WriteFolder()
    {
        // The "N" format gives 32 hex digits without dashes, so each call gets its own folder.
        string folder = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "box.gll"), new byte[] { 1, 2, 3 });
        File.WriteAllBytes(Path.Combine(folder, "box.mat"), new byte[] { 9, 8 });
        return folder;
    }

    [Fact]
    public void BundleIdIsSha256OfPrimaryThenSortedExtraContents()
    {
        var a = new BundleFile("a.bin", new byte[] { 5, 1 });
        var b = new BundleFile("b.bin", new byte[] { 2 });
        var bundle = new FileBundle(DataType.Gll, new BundleFile("x.gll", new byte[] { 7 }), a, b);
        // The hashed bytes are the primary's 7 followed by the extras ordered by content: b's 2
        // before a's 5, 1. The digest is rendered as lowercase hex.
        string expected = string.Concat(SHA256.Create().ComputeHash(new byte[] { 7, 2, 5, 1 }).Select(x => x.ToString("x2")));

        var hasher = new BundleHasher();
        Assert.Equal(expected, hasher.ComputeId(bundle));
        // Neither the order of the extra files nor any file name enters the id; the primary does.
        Assert.Equal(expected, hasher.ComputeId(new FileBundle(DataType.Spk, new BundleFile("y", new byte[] { 7 }), new BundleFile("c", b.Content), a)));
        // Moving different bytes into the primary gives 2, 7, 5, 1, and the id changes.
        Assert.NotEqual(expected, hasher.ComputeId(new FileBundle(DataType.Gll, new BundleFile("x.gll", new byte[] { 2 }), new BundleFile("c", new byte[] { 7 }), a)));
    }

    [Fact]
    public void BundleIsLoadedFromAFolder()
    {
        string folder = WriteFolder();
        // Only the .gll loader accepts box.gll; the .spk loader does not.
        var loader = new BundleLoader(new FileSystem(), new ISpecificBundleLoader[] { new FolderLoader(".spk"), new FolderLoader(".gll") });

        var result = loader.LoadBundles(Path.Combine(folder, "box.gll"), new ListLog());

        Assert.True(result.mypj);
        Assert.Equal(new byte[] { 1, 2, 3 }, result.mypi.PrimaryFile.Content);
        // The folder's other file, box.mat, is the single additional file.
        Assert.Equal("box.mat", result.mypi.AdditionalFiles.Single().Name);
    }

    [Fact]
    public void MissingFileIsLoggedAndTwoMatchingLoadersThrow()
    {
        string folder = WriteFolder();
        var log = new ListLog();
        var loader = new BundleLoader(new FileSystem(), new ISpecificBundleLoader[] { new FolderLoader(".gll"), new FolderLoader(".gll") });

        // A missing file yields a result whose mypj is false and logs exactly one Error entry.
        Assert.False(loader.LoadBundles(Path.Combine(folder, "none.gll"), log).mypj);
        Assert.Equal(LogEntryType.Error, log.Entries.Single().Type);
        // When both loaders accept the same path, LoadBundles throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => loader.LoadBundles(Path.Combine(folder, "box.gll"), log));
    }

    [Fact]
    public void SystemDefinitionIsSavedAndLoadedAndConvertedBackToABundle()
    {
        // The wrapper is registered before the definition is saved and loaded.
        SystemDefinitionWrapper.RegisterWrapper();
        var bundle = new FileBundle(DataType.Gll, new BundleFile("box.gll", new byte[] { 1, 2 }), new BundleFile("box.mat", new byte[] { 3 }));
        var definition = new SystemDefinitionFactory().Create(bundle);
        var store = new PropertyStore();

        PersistenceHelper.Save(definition, store, new StoreKey("def"), new SaveContext());
        var loaded = (ISystemDefinition)PersistenceHelper.Load(store, new StoreKey("def"), new LoadContext());

        Assert.Equal(new byte[] { 1, 2 }, loaded.Data);
        // Dependencies are keyed by file name and keep each file's bytes.
        Assert.Equal(new byte[] { 3 }, loaded.Dependencies["box.mat"]);

        // The FileNameKey metadata supplies the name the primary file gets back.
        var item = new ContentItem(DataTypes.Gll, new Dictionary<string, string> { { MetadataKeys.FileNameKey, "box.gll" } }, loaded);
        var back = new ItemBundleConverter().ConvertItem(item);
        Assert.Equal(DataType.Gll, back.Kind);
        Assert.Equal("box.gll", back.PrimaryFile.Name);
        Assert.Equal("box.mat", back.AdditionalFiles.Single().Name);
        // Only the GLL, SPK and DLL formats convert.
        Assert.Throws<Exception>(() => new ItemBundleConverter().ConvertItem(new ContentItem(new DataTypeDescriptor("MAT", "1.0", ""), item.prbv, loaded)));
    }
}
