/*
 * Exported filter-info component that records on each project file whether its source context has
 * any externals. The answer is stored as the string "true" or "false" under the "hasExternals"
 * metadata key. It declares no dependencies and returns true for every file.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.Composition;
    using AppHost;

    [Export]
    internal class HasExternalsCheck : IFilterInfo
    {
        private readonly IEnumerable<string> dependencies;
        private readonly string flagName;

        public HasExternalsCheck()
        {
            this.dependencies = new string[0];
            this.flagName = "hasExternals";
        }

        public IEnumerable<string> Dependencies
        {
            get
            {
                return this.dependencies;
            }
        }

        public string FlagName
        {
            get
            {
                return this.flagName;
            }
        }

        public bool ComputeFlag(ProjectFile file)
        {
            var hasExternals = GetHasExternals(file);
            // The metadata key is written literally and matches the flag name set in the
            // constructor.
            file.Metadata["hasExternals"] = hasExternals;
            return true;
        }

        private static string GetHasExternals(ProjectFile file)
        {
            // The file context is cast to SourceContext; a context of any other type throws
            // InvalidCastException.
            if (!((SourceContext)file.Context).Externals.Any())
            {
                return "false";
            }

            return "true";
        }
    }
}
