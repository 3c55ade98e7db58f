/*
 * Exports a workspace item in one of two ways. Items of style ybag export beam steering transfer
 * functions through the QFlex writer without a permission check. Other items need CanEdit: the
 * filter export binds views from the service locator to a fresh ExportSettings, runs a
 * SelectionTracker, and sets the normalization factor. It then shows a dialog whose filters follow
 * the static writer list and checks CanDelete. Finally it splits the channels and writes them one
 * per file or in groups of the writer's channel count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Exports the channel filters or the beam steering transfer functions of a workspace item to files.
    /// </summary>
    internal class ExportCoordinator
    {
        /// <summary>
        /// The writers available for channel filter files.
        /// </summary>
        private static List<IFileWriter> fileWriters;

        /// <summary>
        /// The writers available for transfer function files.
        /// </summary>
        private static List<ITransferWriter> transferWriters;

        private IWorkspaceItem item;

        private ExportSettings exportSettings;

        private IPermissions permissions;

        /// <summary>
        /// The order of this list is also the order of the dialog filters, and SelectExportTarget
        /// maps the chosen filter back to a writer by its position.
        /// </summary>
        static ExportCoordinator()
        {
            fileWriters = new List<IFileWriter>();
            fileWriters.Add(new DefaultFileWriter());
            fileWriters.Add(new SplitFileWriter());
            fileWriters.Add(new BinaryFileWriter());
            fileWriters.Add(new SeparatedFileWriter());
            fileWriters.Add(new RawFileWriter());

            transferWriters = new List<ITransferWriter>();
            transferWriters.Add(new QFlexTransferWriter());
        }

        public ExportCoordinator(IWorkspaceItem item, IPermissions permissions)
        {
            this.permissions = permissions;
            this.item = item;
        }

        /// <summary>
        /// The two branches are exclusive: transfer function export returns before the edit
        /// permission is checked.
        /// </summary>
        public void Export()
        {
            if (item.Style == Stage.ybag)
            {
                ExportTransferFunctions();
                return;
            }

            if (permissions.CanEdit(item))
            {
                ExportFilters();
            }
        }

        private void ExportTransferFunctions()
        {
            // Writers are matched by the exact text of rqxw; the first match is used.
            IEnumerable<ITransferWriter> writers =
                transferWriters.Where(writer => writer.rqxw == "Tannoy QFlex Beam Steering Files");

            // With no matching writer this throws instead of showing a dialog.
            if (writers.Count() == 0)
            {
                throw new Exception("To transfer function writer for QFlex beam steering files avaliable.");
            }

            string basePath;
            ITransferWriter transferWriter = writers.ElementAt(0);
            if (TryGetBeamSteeringPath(out basePath, transferWriter))
            {
                FileDescriptor descriptor = CreateFileDescriptor();
                transferWriter.ygnn(basePath, descriptor);
            }
        }

        private bool TryGetBeamSteeringPath(out string basePath, ITransferWriter writer)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // The dialog offers the writer's own extension first and an all-files entry second;
            // FilterIndex 1 selects the writer's entry.
            dialog.Filter = writer.rqxw + " (*." + writer.rqxv + ")|*." + writer.rqxv + "|" + BRASATRA.Focus.Strings.seum + " (*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            dialog.AddExtension = false;
            dialog.Title = BRASATRA.Focus.Strings.seva;
            // The suggested name keeps the %Boxnumber% placeholder, and it survives into basePath
            // because only the extension is stripped.
            dialog.FileName = "Basename_box%Boxnumber%.bef";
            dialog.DefaultExt = "";

            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                basePath = "";
                return false;
            }

            // For "dir\Basename_box%Boxnumber%.bef" this gives "dir\Basename_box%Boxnumber%", the
            // base handed to the writer.
            basePath = System.IO.Path.GetDirectoryName(dialog.FileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);
            return true;
        }

        private FileDescriptor CreateFileDescriptor()
        {
            List<FileChannelItem> channelItems = new List<FileChannelItem>();
            // One channel item is made for each layer, in layer order; the cast throws if a layer
            // is not a ChannelInfo.
            for (int index = 0; index < item.Surface.Layers.Count; index++)
            {
                // One entry per channel, in the order of Layers; the cast throws if an element is
                // not a ChannelInfo.
                channelItems.Add(new FileChannelItem("", "", (ChannelInfo)item.Surface.Layers[index], null));
            }

            return new FileDescriptor(item.Info.Description, "", "", "", channelItems);
        }

        private void ExportFilters()
        {
            exportSettings = new ExportSettings();

            IChannelView channelView = (IChannelView)ServiceLocator.riwg().pohv(typeof(IChannelView));
            CheckControl checkControl = (CheckControl)ServiceLocator.riwg().pohv(typeof(CheckControl));
            IBeamView beamView = (IBeamView)ServiceLocator.riwg().pohv(typeof(IBeamView));

            SharedValueBinder valueBinder = new SharedValueBinder(channelView, exportSettings);
            CheckValueBinder checkBinder = new CheckValueBinder(checkControl, exportSettings);

            // The factor counts as normalizable only when it differs from 1 by more than 1e-8:
            // 1.0000001 does, while 1.000000001 does not.
            double normalizationFactor = TransferFunctionNormalizer.GetNormalizationFactor(item.Surface.Layers);
            bool isNormalizable = Math.Abs(normalizationFactor - 1d) > 1e-08;

            SelectionTracker tracker = new SelectionTracker(beamView, valueBinder, checkBinder, exportSettings, isNormalizable);
            // Only a Selected state continues the export; any other state ends it without a
            // dialog.
            tracker.Finish();

            if (tracker.State == SelectionTracker.SelectionState.Selected)
            {
                // With normalization chosen the computed factor is stored, otherwise a neutral 1
                // is stored.
                if (exportSettings.wlfi)
                {
                    exportSettings.wlfj = normalizationFactor;
                }
                else
                {
                    exportSettings.wlfj = 1d;
                }

                SelectExportTarget();
            }
        }

        private void SelectExportTarget()
        {
            // One filter is made per writer, in the same order as fileWriters.
            List<FileFilter> filters = fileWriters
                .Select(fileWriter => new FileFilter(fileWriter.wqyj, fileWriter.wqyk))
                .ToList();

            ExportDialog dialog = CreateExportDialog(filters);
            if (!dialog.ywfk())
            {
                return;
            }

            // The permission check comes after the dialog, so a user without permission reaches
            // the warning only after choosing a file; nothing is written in that case.
            if (!permissions.CanDelete(item))
            {
                MessageBox message = ServiceLocator.zv().uaxr<MessageBox>();
                message.cljx = "System Definition not licensed for FIRMaker.";
                message.cljw = MessageIcon.Warning;
                return;
            }

            int index = filters.IndexOf(dialog.gils);
            // The filter's position selects the writer at the same position; an index at or past
            // the list's count falls back to the first writer.
            IFileWriter writer = index < fileWriters.Count ? fileWriters[index] : fileWriters[0];
            string basePath = System.IO.Path.GetDirectoryName(dialog.gilx) + "\\" + System.IO.Path.GetFileNameWithoutExtension(dialog.gilx);

            WriteFiles(basePath, writer);
        }

        private ExportDialog CreateExportDialog(IReadOnlyList<FileFilter> filters)
        {
            DialogFactory factory = new ExportDialogImpl();
            ExportDialog dialog = factory.uaxr<ExportDialog>();
            dialog.ywfe(filters);
            dialog.ywff(filters[0]);
            dialog.ywfg(false);
            dialog.ywfh(BRASATRA.Focus.Strings.seva);
            dialog.ywfj("Basename_%Channel%.csv");
            return dialog;
        }

        /// <summary>
        /// A null channel list from the splitter ends the export without writing anything.
        /// </summary>
        private void WriteFiles(string basePath, IFileWriter writer)
        {
            List<ChannelTarget> channels = ChannelSplitter.tbrx(item.Surface.Layers, exportSettings);
            if (channels == null)
            {
                return;
            }

            // A writer that holds one channel per file gets one file per channel; any other count
            // groups channels across several files.
            if (writer.wqym == 1)
            {
                WriteSingleChannelFiles(basePath, channels, writer);
                return;
            }

            WriteMultiChannelFiles(basePath, channels, writer);
        }

        /// <summary>
        /// Channels are numbered from 1. A %Channel% placeholder in the base is replaced by the
        /// number, otherwise "_n" is appended, so channel 3 gives "Basename_3" followed by "." and
        /// wqyj.
        /// </summary>
        private static void WriteSingleChannelFiles(string basePath, List<ChannelTarget> channels, IFileWriter writer)
        {
            for (int channel = 1; channel <= channels.Count; channel++)
            {
                string channelNumber = channel.ToString();
                string fileName = "";

                if (basePath.Contains("%Channel%"))
                {
                    try
                    {
                        fileName = basePath.Replace("%Channel%", channelNumber) + "." + writer.wqyj;
                    }
                    catch
                    {
                        fileName = basePath + "_" + channelNumber + "." + writer.wqyj;
                    }
                }
                else
                {
                    fileName = basePath + "_" + channelNumber + "." + writer.wqyj;
                }

                writer.vnpj(fileName, channels.GetRange(channel - 1, 1), CreateLabels(channel, channel));
            }
        }

        private static void WriteMultiChannelFiles(string basePath, List<ChannelTarget> channels, IFileWriter writer)
        {
            // "_%Channel%" is removed before "%Channel%", so no stray underscore is left in
            // multi-channel names.
            basePath = basePath.Replace("_%Channel%", "");
            basePath = basePath.Replace("%Channel%", "");

            // The file count is rounded up: 10 channels with 4 per file give 3 files.
            int fileCount = (int)Math.Ceiling((double)channels.Count / (double)writer.wqym);

            for (int file = 1; file <= fileCount; file++)
            {
                int firstChannel = (file - 1) * writer.wqym + 1;
                string firstChannelText = firstChannel.ToString();

                // The last file is cut short at the channel count; for 10 channels and 4 per file
                // the ranges are 1-4, 5-8 and 9-10.
                int lastChannel = Math.Min(file * writer.wqym, channels.Count);
                string lastChannelText = lastChannel.ToString();

                // This produces names such as "Basename_file3of3_ch9to10." followed by wqyj.
                string fileName = basePath + "_file" + file.ToString() + "of" + fileCount.ToString() + "_ch" + firstChannelText + "to" + lastChannelText + "." + writer.wqyj;

                writer.vnpj(fileName, channels.GetRange(firstChannel - 1, lastChannel - firstChannel + 1), CreateLabels(firstChannel, lastChannel));
            }
        }

        /// <summary>
        /// Makes one "Channel n" label for each channel from first to last inclusive, matching the
        /// range passed to the writer.
        /// </summary>
        private static ChannelLabelSet CreateLabels(int firstChannel, int lastChannel)
        {
            ChannelLabelSet labelSet = new ChannelLabelSet();
            List<string> labels = new List<string>();

            for (int channel = firstChannel; channel <= lastChannel; channel++)
            {
                labels.Add("Channel " + channel.ToString());
            }
            labelSet.ksto = labels;

            return labelSet;
        }
    }
}
