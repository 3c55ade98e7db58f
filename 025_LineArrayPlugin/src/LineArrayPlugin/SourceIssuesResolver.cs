using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// The warnings and errors of a line array (the editor's warnings, the report's warnings
    /// table): the live issue list of its source, as the issue lists are made for a source entry.
    /// </summary>
    [Export]
    internal class SourceIssuesResolver : IResolver
    {
        private readonly IFinder22 sourceModels;
        private readonly IRunner issueLists;

        public SourceIssuesResolver(IFinder22 sourceModels, IRunner issueLists)
        {
            Guard.NotNull(sourceModels, "sourceModels");
            Guard.NotNull(issueLists, "issueLists");
            this.sourceModels = sourceModels;
            this.issueLists = issueLists;
        }

        public IBatch Resolve(IToolWorkspace workspace)
        {
            return issueLists.Run((ISourceEntry)sourceModels.Find(workspace));
        }
    }
}
