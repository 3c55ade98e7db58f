/*
 * Sends FIR data for a single workspace item. Record skips items the license checker refuses and
 * shows no message. Transmit resolves a cabinet key from the item's type and runs the settings
 * editor. It then asks the ITableWriter driver for that cabinet's schema and tap count, splits the
 * item's layers into channel targets and writes them. The outcome, success or failure, is shown in
 * a message box.
 */
using System;
using System.ComponentModel.Composition;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    [Export]
    class FirTransmitter : IRecorder
    {
        private readonly Geometry.ControlProvider settingsEditorFactory;
        private readonly ITableWriter driver;
        private readonly IMessageBoxFactory messageBoxFactory;
        private readonly IPermissions licenseChecker;

        public FirTransmitter(Geometry.ControlProvider firGenerationSettingsEditorReducedFactory, 
                            ITableWriter driver, 
                            IMessageBoxFactory messageBoxFactory, 
                            IPermissions firMakerLicenseChecker)
        {
            Guard.NotNull(firGenerationSettingsEditorReducedFactory, "firGenerationSettingsEditorReducedFactory");
            Guard.NotNull(driver, "driver");
            Guard.NotNull(messageBoxFactory, "messageBoxFactory");
            Guard.NotNull(firMakerLicenseChecker, "firMakerLicenseChecker");
            this.settingsEditorFactory = firGenerationSettingsEditorReducedFactory;
            this.driver = driver;
            this.messageBoxFactory = messageBoxFactory;
            this.licenseChecker = firMakerLicenseChecker;
        }

        public void Record(IWorkspaceItem item)
        {
            if (!this.licenseChecker.CanMove(item)) return;

            this.Transmit(item);
        }

        /// <summary>
        /// Behaves exactly like Record, including the license check.
        /// </summary>
        public void jrgo(IWorkspaceItem item)
        {
            Record(item);
        }

        private void Transmit(IWorkspaceItem item)
        {
            try
            {
                // The key is resolved before the settings editor runs, so an unsupported item
                // fails at once. Its InvalidOperationException is shown through the seni format
                // below.
                var cabinetKey = GetCabinetKey(item);
                var settings = new ExportSettings();

                var normalizationFactor = TransferFunctionNormalizer.GetNormalizationFactor(item.Surface.Layers);
                if (!this.ValidateSettings(settings, normalizationFactor))
                    return;

                // The normalization factor is used only when Enabled was set during editing;
                // otherwise the scale is 1.
                settings.Scale = settings.Enabled ? normalizationFactor : 1;

                var schema = this.driver.GetSchemaSettings(cabinetKey);
                settings.Unit = schema;
                settings.Index = this.driver.GetTapCount(cabinetKey, schema);

                var channelTargets = ChannelSplitter.tbrx(item.Surface.Layers, settings);
                // A null result throws a plain Exception, and that exception's default message
                // ends up in the seni error text.
                if (channelTargets == null)
                    throw new Exception();

                this.driver.WriteFirCabinets(channelTargets, item.Surface.ryhf(), cabinetKey, item.Label);
                this.ShowMessage(Strings.senj, MessageIcon.Information);
            }
            catch (System.ServiceModel.EndpointNotFoundException)
            {
                // EndpointNotFoundException, raised when the service endpoint cannot be reached,
                // gets the fixed text senh instead of its own message.
                this.ShowMessage(Strings.senh, MessageIcon.Error);
            }
            catch (Exception ex)
            {
                this.ShowMessage(string.Format(Strings.seni, ex.Message), MessageIcon.Error);
            }
        }

        private void ShowMessage(string text, MessageIcon icon)
        {
            var messageBox = this.messageBoxFactory.vdpx();
            messageBox.cljx = text;
            messageBox.cljw = icon;
            messageBox.ttes();
        }

        private static string GetCabinetKey(IWorkspaceItem item)
        {
            // ExternalSoundSource is tested first, so an item of both types takes this branch. Its
            // Host must be a PointSourceDefinition or the cast throws. This branch reads index 1
            // of xfib, while a workspace reads index 0.
            if (item is ExternalSoundSource externalSource)
                return ((PointSourceDefinition)externalSource.Host).xfib(1).qgxx.rxvc;
            if (item is IToolWorkspace workspace)
                return workspace.Swatch.xfib(0).qgxx.rxvc;
            throw new InvalidOperationException("The selected system can not be used to transmit FIRs to Armonia.");
        }

        private bool ValidateSettings(ExportSettings settings, double normalizationFactor)
        {
            // The services are resolved from the service locator on every call. The method returns
            // true only if the CommitTracker is in Committed state after Finish, and any other
            // state makes Transmit return without writing.
            var channelView = (Geometry.IChannelView)ServiceLocator.riwg().pohv(typeof(Geometry.IChannelView));
            var checkControl = (Geometry.CheckControl)ServiceLocator.riwg().pohv(typeof(Geometry.CheckControl));

            var sharedBinder = new SharedValueBinder(channelView, settings);
            var checkBinder = new CheckValueBinder(checkControl, settings);

            var isOversampled = Math.Abs(normalizationFactor - 1) > 1e-8;
            var commitTracker = new CommitTracker(this.settingsEditorFactory, sharedBinder, checkBinder, settings, isOversampled);
            commitTracker.Finish();
            return commitTracker.State == CommitTracker.CommitState.Committed;
        }
    }
}
