/*
 * Copies the Info of the selected source's payload into the panel's Settings. When there is no
 * selection, the panel keeps the settings it already has.
 */
namespace LineArrayPlugin
{
    internal class LogoSyncer : IRefreshable
    {
        private readonly ISettingsHolder panelLogo;
        private readonly ITryParser selectedSourceFinder;

        public LogoSyncer(ISettingsHolder panelLogo, ITryParser selectedSourceFinder)
        {
            // Both collaborators are passed to Guard.NotNull when the syncer is built.
            Guard.NotNull(panelLogo, "panelLogo");
            Guard.NotNull(selectedSourceFinder, "getSelectedSoundSource");
            this.panelLogo = panelLogo;
            this.selectedSourceFinder = selectedSourceFinder;
        }

        public void SyncLogo()
        {
            ISectionItem selected;
            if (!selectedSourceFinder.TryFindSelected(out selected))
            {
                return;
            }
            // The payload is read as an IWorkspaceItem through an as cast before its Info is read.
            panelLogo.Settings = (selected.Payload as IWorkspaceItem).Info;
        }
    }
}
