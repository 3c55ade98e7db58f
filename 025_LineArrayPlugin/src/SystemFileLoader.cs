/*
 * Loads system definitions from a file or from raw bytes, reading the spec with
 * AcousticModelReader, mapping its kind through SystemTypeMapper and rendering a 468×60 preview.
 * When a .dll with the same base name sits next to the file, that assembly and the files its
 * library lists are stored in the definition's Attributes, keyed by file name. It also opens
 * plugin libraries through one of two search session kinds and lists search directories from
 * registry lookups. Backend must be assigned before CreateSourceFor is called, since the static
 * field starts null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using BRASATRA.Focus.Model;
using S4.SoundSources;
namespace LineArrayPlugin {
    internal static class SystemFileLoader {
        private static SystemDefinitionConverter backend;
        /// <summary>
        /// Only the setter is public, and CreateSourceFor is its sole reader.
        /// </summary>
        public static SystemDefinitionConverter  Backend {
            private get {
                return backend;
            }
            set {
                backend = value;
            }
        }
        public static SystemDefinitionFile LoadSystemFile(FileInfo file) {
            // A missing file is reported before any bytes are read.
            if (!file.Exists) {
                throw new ArgumentException("File " + file.FullName + " does not exist.");
            }
            byte[]     data = File.ReadAllBytes(file.FullName);
            SystemSpec spec = AcousticModelReader.Read(data);
            // The definition is stamped with the load time, and its extra value is null.
            var        definition = new SystemDefinitionFile(file.Name, spec.Name, spec.Manufacturer, spec.Model, DateTime.Now, RenderPreview(spec), spec.Description,
                              SystemTypeMapper.FromCode(spec.Kind), data, null);
            // For a file named X.ext, this looks for X.dll in the same directory.
            var assemblyFile = new FileInfo(Path.ChangeExtension(file.FullName, "dll"));
            if (assemblyFile.Exists) {
                AddAssociatedFiles(assemblyFile, definition);
            }
            return definition;
        }
        /// <summary>
        /// Same parsing as LoadSystemFile, but it never collects associated files, and the caller
        /// supplies the name and optional extra.
        /// </summary>
        public static SystemDefinitionFile LoadSystemBytes(byte[] data, string fileName, string extra = null) {
            SystemSpec           spec = AcousticModelReader.Read(data);
            SystemDefinitionType type = SystemTypeMapper.FromCode(spec.Kind);
            return new SystemDefinitionFile(fileName, spec.Name, spec.Manufacturer, spec.Model, DateTime.Now, RenderPreview(spec), spec.Description, type, data, extra);
        }
        /// <summary>
        /// Scales the first header image to 60 pixels high, keeping its aspect ratio, and draws it
        /// from the left edge. A 936×120 image gives scale 2 and is drawn at 468×60; wider images
        /// are cut off at the right. Empty image data or an unreadable image falls back to a solid
        /// fill.
        /// </summary>
        public static Bitmap RenderPreview(SystemSpec spec) {
            Bitmap preview = new Bitmap(468, 60);
            if (spec.Header.Images[0].Data.Length == 0) {
                return RenderFallback(spec);
            }
            MemoryStream stream = new MemoryStream(spec.Header.Images[0].Data);
            Image       image;
            try {
                image = Image.FromStream(stream);
            } catch (ArgumentException) {
                return RenderFallback(spec);
            }
            using (Graphics graphics = Graphics.FromImage(preview)) {
                float scale = (float)image.Height / (float)preview.Height;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                int width = (int)Math.Round(image.Width / scale);
                graphics.DrawImage(image, 0, 0, width, preview.Height);
            }
            return preview;
        }
        public static IArchiveEntry CreateSourceFor(ProjectFile file) {
            return Backend.Snapshot(file);
        }
        /// <summary>
        /// Tries CecilPluginLoader first and switches to IsolatedPluginHost when no IPluginInfo
        /// match is found. The first library found then gets the current UI culture's name and
        /// format provider.
        /// </summary>
        public static ILibrary OpenLibrary(string path, out ISearchSession session) {
            session = new CecilPluginLoader(path);
            if (!session.HasMatch(new[] {
                typeof(S4.Plugin.Interfaces.IPluginInfo)
            })) {
                session = new IsolatedPluginHost(path);
            }
            var             library   = GetLibrary(session);
            library.SetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            library.SetFormatProvider(System.Threading.Thread.CurrentThread.CurrentUICulture);
            return          library;
        }
        /// <summary>
        /// The directory comes from the store, is created if needed and written back. The returned
        /// path is entry.Comment with a .dll extension inside that directory.
        /// </summary>
        public static string ExtractAssembly(IArchiveEntry entry, INameStore store) {
            string directory = store.GetName(entry);
            DirectoryHelper.EnsureExists(directory);
            store.SetName(entry, directory);
            return Path.Combine(directory, Path.ChangeExtension(entry.Comment, ".dll"));
        }
        public static IEnumerable<DirectoryInfo> GetSearchDirectories() {
            return (from path in GetSearchPaths()
                    select new DirectoryInfo(path));
        }
        private static IEnumerable<string> GetSearchPaths() {
            return FindSearchPaths().ToArray();
        }
        /// <summary>
        /// The assembly goes in first, and since AddFiles skips names already present, a listed
        /// file with the same name is not added twice.
        /// </summary>
        private static void AddAssociatedFiles(FileInfo assemblyFile, SystemDefinitionFile definition) {
            AddFiles(definition, new[] {
                assemblyFile
            });
            AddFiles(definition, GetAssociatedFiles(assemblyFile, definition));
        }
        /// <summary>
        /// The file list is materialized before Dispose, so the library is queried while its host
        /// is still open. The system file's own name and names already stored are excluded, and the
        /// rest resolve against the assembly's directory.
        /// </summary>
        private static IEnumerable<FileInfo> GetAssociatedFiles(FileInfo assemblyFile, SystemDefinitionFile definition) {
            ISearchSession session = new IsolatedPluginHost(assemblyFile.FullName);
            var      files = GetLibrary(session).GetFiles()
                      .ExceptSystemFile(definition)
                      .Where((name) => !definition.Attributes.ContainsKey(name))
                      .Select((name) => new FileInfo(Path.Combine(assemblyFile.DirectoryName, name)))
                      .ToArray();
            session.Dispose();
            return files;
        }
        /// <summary>
        /// Throws if the session finds no library.
        /// </summary>
        private static ILibrary GetLibrary(ISearchSession session) {
            return (ILibrary)session
                    .Search(new List<Type> {
                     typeof(ILibrary)
                 }, session)
                    .First();
        }
        private static IEnumerable<string> ExceptSystemFile(this IEnumerable<string> names, SystemDefinitionFile definition) {
            return names.Where((name) => name != definition.Comment);
        }
        private static void AddFiles(this SystemDefinitionFile definition, IEnumerable<FileInfo> files) {
            // Listed files that are not on disk are skipped silently.
            foreach (FileInfo file in files.Where((candidate) => !definition.Attributes.ContainsKey(candidate.Name))) {
                if (!File.Exists(file.FullName)) {
                    continue;
                }
                definition.Attributes.Add(file.Name, File.ReadAllBytes(file.FullName));
            }
        }
        private static IEnumerable<string> FindSearchPaths() {
            List<string> paths = new List<string>();
            // Machine-wide lookup comes first, then per-user; empty results are dropped.
            string machinePath = ProjectPaths.FindUserDataProject(Registry.LocalMachine, "Temp");
            string userPath = ProjectPaths.FindUserDataProject(Registry.CurrentUser, "Temp");
            if (machinePath.Length > 0) {
                paths.Add(machinePath);
            }
            if (userPath.Length > 0) {
                paths.Add(userPath);
            }
            return paths;
        }
        private static Bitmap RenderFallback(SystemSpec spec) {
            // The fallback fills the preview size with the spec's ARGB color.
            return RenderSolid(Color.FromArgb(spec.ArgbColor));
        }
        private static Bitmap RenderSolid(Color color) {
            Bitmap bitmap = new Bitmap(468, 60);
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                using (Brush brush = new SolidBrush(color)) {
                    graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
                }
            }
            return bitmap;
        }
    }
}
