/*
 * Builds a new SoundSourceModel for each item; results are not cached.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SourceModelFactory : IFinder22
    {
        public ISectionItem Find(IWorkspaceItem item) { return new SoundSourceModel(item); }
    }
}
