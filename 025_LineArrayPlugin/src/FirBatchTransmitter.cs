/*
 * Sends FIR data for several workspace items in one batch. RecordAll checks the selection step by
 * step: the list must not be empty, the license checker must permit at least one item, and the
 * permitted items must not share labels. A failed check shows a message box. Transmit then runs
 * the settings editor through a CommitTracker and works out one scale for all items. It passes the
 * items and settings to a PatchGroupBuilder that is connected to a local driver application found
 * through the registry. Exceptions raised inside Transmit are caught and shown to the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Win32;
using BRASATRA.Focus;
using BRASATRA.VirtualDSP.ServerDiscovery;
using crnc = DriverDiscovery;

namespace LineArrayPlugin
{
    [Export]
    class FirBatchTransmitter : IBatchRecorder
    {
        private readonly Geometry.ControlProvider settingsEditorFactory;
        private readonly IMessageBoxFactory messageBoxFactory;
        private readonly IPermissions licenseChecker;

        public FirBatchTransmitter(Geometry.ControlProvider firGenerationSettingsEditorReducedFactory, 
                    IMessageBoxFactory messageBoxFactory, 
                    IPermissions firMakerLicenseChecker)
        {
            Guard.NotNull(firGenerationSettingsEditorReducedFactory, "firGenerationSettingsEditorReducedFactory");
            Guard.NotNull(messageBoxFactory, "messageBoxFactory");
            Guard.NotNull(firMakerLicenseChecker, "firMakerLicenseChecker");
            this.settingsEditorFactory = firGenerationSettingsEditorReducedFactory;
            this.messageBoxFactory = messageBoxFactory;
            this.licenseChecker = firMakerLicenseChecker;
        }

        public void RecordAll(ICollection<IWorkspaceItem> items)
        {
            if (items.Count == 0)
            {
                this.ShowMessage(Strings.seha, Strings.segy + " " + Strings.sehe, MessageIcon.Error);
                return;
            }

            // Items refused by CanMove are dropped. If only some are refused, a warning is shown
            // but the rest are still sent.
            var permittedItems = this.FilterPermitted(items).ToArray();
            if (!permittedItems.Any())
            {
                this.ShowMessage(Strings.seha, Strings.segy + " " + Strings.sehb, MessageIcon.Error);
                return;
            }
            if (permittedItems.Count() < items.Count)
            {
                this.ShowMessage(Strings.seha, Strings.sehh, MessageIcon.Warning);
            }

            // Labels are grouped among permitted items only. For labels "A", "A", "B" the list
            // holds the single line "  A (2)", and any duplicate blocks the whole batch. Aggregate
            // needs no seed because Any has already confirmed at least one group.
            var duplicateGroups = permittedItems.Select(xx => xx.Label).GroupBy(xx => xx).Where(xx => xx.Count() > 1);
            if (duplicateGroups.Any())
            {
                string duplicateList = duplicateGroups.Select(xx => string.Format("  {0} ({1})", xx.Key, xx.Count())).Aggregate((xx, yy) => xx + Environment.NewLine + yy);
                string message = Strings.segx + Environment.NewLine + Environment.NewLine +
                       duplicateList + Environment.NewLine + Environment.NewLine + Strings.segz;
                this.ShowMessage(Strings.seha, message, MessageIcon.Error);
                return;
            }

            this.Transmit(permittedItems);
        }

        private void ShowMessage(string title, string text, MessageIcon icon)
        {
            var messageBox = this.messageBoxFactory.vdpx();
            messageBox.cljy = title;
            messageBox.cljx = text;
            messageBox.cljw = icon;
            messageBox.ttes();
        }

        private void Transmit(IWorkspaceItem[] items)
        {
            try
            {
                var settings = new ExportSettings();

                var channelView = (Geometry.IChannelView)ServiceLocator.riwg().pohv(typeof(Geometry.IChannelView));
                var checkControl = (Geometry.CheckControl)ServiceLocator.riwg().pohv(typeof(Geometry.CheckControl));

                var sharedBinder = new SharedValueBinder(channelView, settings);
                var checkBinder = new CheckValueBinder(checkControl, settings);

                // One factor is computed across the layers of all items together. It counts as
                // oversampled when it differs from 1 by more than 1e-8: 2.0 does, 1.000000001 does
                // not.
                var normalizationFactor = TransferFunctionNormalizer.GetNormalizationFactor(items.SelectMany(xx => xx.Surface.Layers));
                var isOversampled = Math.Abs(normalizationFactor - 1) > 1e-8;
                var commitTracker = new CommitTracker(this.settingsEditorFactory, sharedBinder, checkBinder, settings, isOversampled);
                commitTracker.Finish();

                // Any state other than Committed ends the batch without a message and without
                // contacting the driver.
                if (commitTracker.State != CommitTracker.CommitState.Committed)
                    return;

                settings.Scale = settings.Enabled ? normalizationFactor : 1;

                // The driver is looked up only after the settings are committed, so registry or
                // driver problems appear here and reach the catch blocks below.
                var builder = CreateBuilder();
                builder.Assign(items, settings);

                this.ShowMessage(Strings.seha, Strings.sehg, MessageIcon.Information);
            }
            catch (crmz)
            {
                // A crmz exception shows the fixed text segw, while every other exception shows
                // its own Message after segy.
                this.ShowMessage(Strings.seha, Strings.segy + " " + Strings.segw, MessageIcon.Error);
            }
            catch (Exception ex)
            {
                this.ShowMessage(Strings.seha, Strings.segy + " " + ex.Message, MessageIcon.Error);
            }
        }

        private static PatchGroupBuilder CreateBuilder()
        {
            // Registry.GetValue returns null for a missing key and the empty default for a missing
            // value, and both lead to the ArgumentException below.
            var registryValue = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\AFMG\DSP Communication Service", "Thrift Drivers Path",
                string.Empty);
            var driversPath = registryValue?.ToString();
            if (string.IsNullOrEmpty(driversPath))
                throw new ArgumentException(Strings.sehf);
            // The first application found for that path is used. The connection goes to localhost
            // on that application's port with Framed transport.
            DriverApplication driverApplication = new crnc(driversPath, null).ljxx.FirstOrDefault();
            if (driverApplication == null)
                throw new InvalidOperationException(Strings.sehc + Environment.NewLine + Environment.NewLine + Strings.sehd);
            var connectionCredentials = new epex
            {
                teyy = "localhost",
                teyz = driverApplication.Port,
                teza = epew.Framed
            };
            return new PatchGroupBuilder(new epey(connectionCredentials));
        }

        private IEnumerable<IWorkspaceItem> FilterPermitted(IEnumerable<IWorkspaceItem> items)
        {
            return items.Where(this.licenseChecker.CanMove);
        }
    }
}
