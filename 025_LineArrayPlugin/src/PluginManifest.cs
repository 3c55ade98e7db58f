/*
 * Immutable record of a plug-in's identity and module lists, built once from the constructor
 * arguments. Its properties return the stored values unchanged. A second set of properties exposes
 * the same fields again under the names the metadata writer reads.
 */
namespace LineArrayPlugin
{
    internal class PluginManifest
    {
        private readonly string id;
        private readonly string name;
        private readonly System.Collections.Generic.IEnumerable<string> requires;
        private readonly System.Collections.Generic.IEnumerable<string> provides;
        private readonly bool isOptional;
        private readonly System.Collections.Generic.IEnumerable<string> tags;
        public PluginManifest (string id, string name, bool isOptional, System.Collections.Generic.IEnumerable<string> requires, System.Collections.Generic.IEnumerable<string> provides, string[] tags)
        {
            this.id = id;
            this.name = name;
            // The sequences are stored by reference, so later changes to a caller's collection
            // show through Requires and Provides.
            this.requires = requires;
            this.provides = provides;
            this.isOptional = isOptional;
            // A null tags argument becomes an empty array, so Tags is never null; requires and
            // provides are stored as passed and may be null.
            this.tags = tags ?? new string[0];
        }

        internal string Id
        {
            get
            {
                return this.id;
            }
        }

        internal string Name
        {
            get
            {
                return this.name;
            }
        }

        internal System.Collections.Generic.IEnumerable<string> Requires
        {
            get
            {
                return this.requires;
            }
        }

        internal System.Collections.Generic.IEnumerable<string> Provides
        {
            get
            {
                return this.provides;
            }
        }

        internal bool IsOptional
        {
            get
            {
                return this.isOptional;
            }
        }

        internal System.Collections.Generic.IEnumerable<string> Tags
        {
            get
            {
                return this.tags;
            }
        }

        // The loader passes (name, version, necessary for the GLL, mandatory modules, optional
        // modules, exceptions from the necessity): the readable names the metadata writer reads.
        internal string DefaultPluginName => this.id;

        /// <summary>
        /// Returns the name field, the same value as Name.
        /// </summary>
        internal string PluginVersion => this.name;

        /// <summary>
        /// Returns isOptional as stored, without negating it.
        /// </summary>
        internal bool PluginNecessaryForGll => this.isOptional;

        internal System.Collections.Generic.IEnumerable<string> AllStandardModules => this.requires;

        internal System.Collections.Generic.IEnumerable<string> AllOptionalModules => this.provides;
    }
}
