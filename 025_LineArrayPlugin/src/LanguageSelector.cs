/*
 * Offers the UI languages found beside the program and switches the current thread's UI culture
 * among them. At construction it lists the subdirectories of the folder that holds MainWindow's
 * assembly and adds en-US. It keeps only names that form a valid CultureInfo and wraps each in a
 * CultureOption. Setting Name switches to the requested tag if the list has it, and falls back to
 * en-US otherwise.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO.Abstractions;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    public class LanguageSelector : INamed
    {
        private const String NeutralLanguage = "en-US";

        readonly System.IO.Abstractions.IFileSystem fileSystem;
        readonly IEnumerable<CultureOption> languages;

        public LanguageSelector(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
            Guard.NotNull(fileSystem,"fileSystem");
            languages = LoadLanguages();
        }

        /// <summary>
        /// Acts on the calling thread only; other threads keep their UI culture.
        /// </summary>
        private static string CurrentCultureName
        {
            get { return Thread.CurrentThread.CurrentUICulture.Name; }
            set { Thread.CurrentThread.CurrentUICulture = new CultureInfo(value); }
        }

        public IEnumerable<CultureOption> Languages
        {
            get { return languages; }
        }

        public string Name
        {
            get
            {
                return CurrentCultureName;
            }
            set
            {
                if (CurrentCultureName == value) {
                    return;
                }

                // Example: with folders de-DE and fr, setting "fr" selects fr, while "it" selects
                // en-US.
                if (Languages.Any(language => language.LanguageTag == value)) {
                    CurrentCultureName = value;
                }
                else {
                    CurrentCultureName = NeutralLanguage;
                }
            }
        }

        /// <summary>
        /// The list is built once and frozen with ToArray, so folders added later are not seen; a
        /// folder named en-US gives a second en-US entry, since nothing removes duplicates.
        /// </summary>
        private IEnumerable<CultureOption> LoadLanguages()
        {
            return
                fileSystem.FileInfo.New(Assembly.GetAssembly(typeof(MainWindow)).Location).Directory
                    .GetDirectories()
                    .Select(directory => directory.Name)
                    .Concat(new[] {NeutralLanguage})
                    .Select(TryGetCulture)
                    .Where(culture => NullExtensions.IsNotNull(culture))
                    .Select(CreateOption)
                    .ToArray();
        }

        
        static CultureInfo TryGetCulture(string name)
        {
            CultureInfo culture;
            try {
                culture = new CultureInfo(name);
            }
            catch (Exception) {
                return null;
            }
            return culture;
        }

        /// <summary>
        /// A specific culture shows its parent's native name, so de-DE is listed as Deutsch.
        /// </summary>
        static CultureOption CreateOption(CultureInfo culture)
        {
            var displayName = culture.IsNeutralCulture ? culture.NativeName : culture.Parent.NativeName;
            return new CultureOption(culture.IetfLanguageTag, displayName);
        }

    }
}
