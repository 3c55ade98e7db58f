using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// The FIRMaker feature licence check (FirTransmitter, FirBatchTransmitter, ExportCoordinator,
    /// OptimizerPresenter and the sound sources ask it). The licence comes from the licensing
    /// client, whose stand-in grants no licence: every item is refused, as for an unlicensed user.
    /// </summary>
    [Export]
    internal class FirMakerLicenseChecker : IPermissions
    {
        public bool CanEdit(IWorkspaceItem item)
        {
            return IsLicensed(item);
        }

        public bool CanDelete(IWorkspaceItem item)
        {
            return IsLicensed(item);
        }

        public bool CanMove(IWorkspaceItem item)
        {
            return IsLicensed(item);
        }

        private static bool IsLicensed(IWorkspaceItem item)
        {
            // No licence key exists on this machine and the licensing client grants none.
            return false;
        }
    }
}
