using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// The warnings and errors of a line array or of a plugin source (the editor's warnings, the
    /// reports' warnings tables): the live issue list of the source, as the issue lists are made
    /// for a source entry.
    /// </summary>
    [Export]
    internal class SourceIssuesResolver : IResolver, IRequestHandler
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
            return Issues(workspace);
        }

        public IBatch Handle(ExternalSoundSource source)
        {
            return Issues(source);
        }

        private IBatch Issues(IWorkspaceItem source)
        {
            return issueLists.Run((ISourceEntry)sourceModels.Find(source));
        }
    }
}
