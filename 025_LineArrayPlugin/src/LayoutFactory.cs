/*
 * Exported for composition, this factory creates each Layout from a tile and a tool workspace,
 * adding the job queue and persistence store it received at construction.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class LayoutFactory : ICreator
    {
        private readonly IJobQueue jobQueue;
        private readonly IPersistence persistence;

        public LayoutFactory(IJobQueue queue, IPersistence store)
        {
            jobQueue = queue;
            persistence = store;
        }

        public Layout Create(CredentialTile tile, IToolWorkspace workspace)
        {
            return new Layout(tile, workspace, jobQueue, persistence);
        }
    }
}
