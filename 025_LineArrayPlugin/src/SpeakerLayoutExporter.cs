/*
 * Exports every view of a document into one text file of loudspeaker records. Submit refuses a
 * document with no views by showing a warning. Otherwise it builds the lines in order: title
 * block, fixed file header, then one record per speaker. It then asks for a save location and
 * writes the lines in ASCII. Each element of a linear array becomes its own speaker, and all
 * levels are written relative to the largest speaker level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO.Abstractions;
using System.Linq;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    /// <summary>
    /// Implementation of system export: a loudspeaker file (.xld) including the array settings is created
    /// </summary>
    [Export]
    sealed class SpeakerLayoutExporter : ISubmitter
    {
        private const string Separator = ";";
        private const string WattsLine = "\"Watts\",0";
        private const string PhaseLine = "\"Phase\",0";

        private readonly IProjectInfo projectInfo;
        private readonly IViewSettings dialogFactory;
        private readonly IFileSystem fileSystem;
        private readonly IMessageBoxFactory messageBoxFactory;

        /// <summary>
        /// Computed once and shared by every export; the item responses and the document filter are
        /// all evaluated on these bands.
        /// </summary>
        private static readonly BandSet StandardBands = Acoustics.mevb();

        private static readonly nmha TargetFrame = new nmgy().evdy(new Point3D(0, -1, 0), new Point3D(0, 0, 1));

        // Rotate by 90 degrees around Z
        private static readonly AxisAngle QuarterTurnZ = new AxisAngle(new Point3D(0, 0, 1), Math.PI / 2);

        public SpeakerLayoutExporter(IProjectInfo projectInfo, IViewSettings dialogFactory, IFileSystem fileSystem, IMessageBoxFactory messageBoxFactory)
        {
            this.projectInfo = projectInfo;
            this.dialogFactory = dialogFactory;
            this.fileSystem = fileSystem;
            this.messageBoxFactory = messageBoxFactory;
        }

        public void Submit(IDocumentContext document)
        {
            if (!document.Views.Any())
            {
                var messageBox = this.messageBoxFactory.vdpx();
                messageBox.cljy = Strings.semy;
                messageBox.cljw = MessageIcon.Warning;
                messageBox.cljx = Strings.sevj;
                messageBox.ttes();

                return;
            }

            var lines = new List<string>();

            AddTitle(document, lines, this.projectInfo.Title);
            AddFileHeader(lines);
            AddSpeakers(document, lines);

            this.SaveLines(document, lines);
        }

        private static void AddSpeakers(IDocumentContext document, List<string> lines)
        {
            SpectralTransform filter = document.Options.Filter.hxli().roes(StandardBands);
            // ToArray matters because GetSpeakers is a lazy iterator and the speakers are
            // enumerated twice: once for the maximum and once for writing.
            var speakers = document.Views.SelectMany(item => GetSpeakers(item, document, (larn)filter)).ToArray();

            var maximumLevel = GetMaximumLevel(speakers);

            foreach (var speaker in speakers)
                AddSpeaker(lines, speaker, maximumLevel);
        }

        private static double GetMaximumLevel(SpeakerDescriptor[] speakers)
        {
            // Max throws on an empty array, so at least one speaker is needed. A negative maximum
            // is clamped to 0, so if every maximum is below 0 the levels are written unchanged.
            var maximumLevel = speakers.Max(speaker => ((ISpectralTransform)speaker.Response).xkab());

            if (maximumLevel < 0)
                maximumLevel = 0;
            return maximumLevel;
        }

        private static void AddSpeaker(List<string> lines, SpeakerDescriptor speaker, double maximumLevel)
        {
            int milliseconds, nanoseconds;
            BandSet bands;
            double[] levels;
            double[] phases;
            double delay;
            ((ISpectralTransform)speaker.Response).xjzp(out bands, out levels, out phases, out delay);
            // With a maximum of 100, a band level of 94 is written as -6.
            var relativeLevels = levels.Select(level => level - maximumLevel).ToArray();

            (milliseconds, nanoseconds) = SplitDelay(delay + speaker.YOffset);

            var labelLine = @"""Label"",""" + speaker.Label + @"""";
            var positionLine = @"""Position""," + FormatPosition(speaker.Position);
            var rotationLine = @"""Ver/Hor/Rot""," + FormatRotation(speaker.Rotation);
            var typeOfDevice = @"""Speaker""," + @"""" + speaker.Speaker + @"""";
            // The delay written here is the response delay plus the speaker's YOffset, split by
            // SplitDelay.
            var delayAlignLine = @"""Delay/Align""," + $"{milliseconds},{nanoseconds}";
            var dB1m = @"""dB 1m""," + FormatValues(relativeLevels);

            // Each record has nine lines in fixed order and ends with the ";" separator; Watts and
            // Phase are always written as 0.
            lines.AddRange(new[] { labelLine, positionLine, rotationLine, typeOfDevice, delayAlignLine,
                dB1m, WattsLine, PhaseLine, Separator });
        }

        private static IEnumerable<SpeakerDescriptor> GetSpeakers(IWorkspaceItem item, IDocumentContext document, larn filter)
        {
            SpectralTransform response = item.Surface.Palette.hxli().roes(StandardBands);
            ((larn)response).aouk(filter);

            if (item is LinearArraySource array)
            {
                // For an array, the clip supplies per-element offsets (Values) and positions
                // (Samples), and Samples must hold at least as many entries as Values. Element i
                // gets a label such as "Main #1", the item position plus positions[i] as its
                // position, and offsets[i] as its YOffset.
                var clip = document.Layout.vgog(array.Content).irrw;
                var offsets = clip.Values;
                var positions = clip.Samples;

                for (int i = 0; i < offsets.Count; i++)
                    yield return new SpeakerDescriptor(string.Format("{0} #{1}", item.Label, i + 1), response.lvsp(), item.Settings.qkau() + positions[i], item.Controller.tvyx.mtgm, item.Info.Description, offsets[i]);
            }
            else
            {
                yield return new SpeakerDescriptor(item.Label, response.lvsp(), item.Settings.qkau(), item.Controller.tvyx.mtgm, item.Info.Description);
            }
        }

        /// <summary>
        /// Format rotation as vertical, horizontal and roll angles to be used in the export file
        /// </summary>
        public static string FormatRotation(AxisAngle rotation)
        {
            // The fixed quarter turn is composed with the item rotation through xpck before
            // TargetFrame yields Euler angles. The angles are written as Beta, Alpha, Gamma to
            // fill the "Ver/Hor/Rot" field.
            var combined = AxisAngle.xpck(QuarterTurnZ, rotation);
            EulerAngles angles = TargetFrame.hwre(combined);
            double x = GeometryMath.wxrd(angles.Alpha);
            double y = GeometryMath.wxrd(angles.Beta);
            double z = GeometryMath.wxrd(angles.Gamma);

            return FormatNumber(y) + "," + FormatNumber(x) + "," + FormatNumber(z);
        }

        private static string FormatValues(double[] values)
        {
            return string.Join(",", values.Select(FormatNumber));
        }

        private static string FormatPosition(Point3D position)
        {
            return FormatNumber(position.X) + "," + FormatNumber(position.Y) + "," + FormatNumber(position.Z);
        }

        /// <summary>
        /// Value in seconds is broken apart into milliseconds and nanoseconds because of 32bit float precision limitations
        /// </summary>
        public static (int milliseconds, int nanoseconds) SplitDelay(double seconds)
        {
            // calculating the position more precisely: first use whole ms as float and calculate the remainder not representable by float in ns
            int ms = (int)Math.Floor(seconds * 1000);
            // For 0.0123456 s, 12.3456 floors to 12, and the remainder 0.0003456 times 1,000,000
            // is 345.6, which rounds to 346, giving (12, 346). Floor keeps the second part
            // non-negative: -0.0005 gives (-1, 500).
            int ns = (int)Math.Round((seconds - (ms * 0.001)) * 1000000);
            return (ms, ns);
        }

        private static void AddFileHeader(List<string> lines)
        {
            lines.AddRange(new[]
            {
                "\"FileType\",\"Loudspeakers\"",
                "\"Format\",4.1",
                "\"LengthUnit\",\"m\"",
                ";",
            });
        }

        private static void AddTitle(IDocumentContext document, List<string> lines, string title)
        {
            // The path comes before the name, each added with " - " only when it is not empty,
            // giving "; T - p - n".
            var name = string.IsNullOrEmpty(document.Name) ? string.Empty : " - " + document.Name;
            var path = string.IsNullOrEmpty(document.Path) ? string.Empty : " - " + document.Path;

            var header = new[]
            {
                "; " + title + path + name,
                ";",
                string.Format("{0} Exported on {1:g}", Separator, DateTime.Now),
                Separator,
            };

            lines.AddRange(header);
            // The rule line is ";" followed by one '=' fewer than the longest header line, so both
            // lines are the same length. A 30-character longest line gives ";" plus 29 '='.
            lines.Add(";" + new string(Enumerable.ToArray(Enumerable.Repeat('=', header.Max(line => line.Length) - 1))));
        }

        private static string FormatNumber(double value)
        {
            // Invariant culture keeps a decimal point in every locale, which matters because
            // commas separate the fields. At most two decimals are kept: 3.14159 becomes "3.14"
            // and 2.0 becomes "2".
            return string.Format(CultureInfo.InvariantCulture, "{0:0.##}", value);
        }

        private void SaveLines(IDocumentContext document, IEnumerable<string> lines)
        {
            var fileSaveDialog = this.dialogFactory.yvwj();
            // The suggested name is the document Version after SanitizeFileName. Cancelling the
            // dialog writes nothing.
            fileSaveDialog.ywfj(StringExtensions.SanitizeFileName(document.Version));
            fileSaveDialog.ywfh(Strings.semy);
            fileSaveDialog.ywfe(new[] { new FileFilter("xld", Strings.semw), new FileFilter("*", Strings.semv) });
            if (!fileSaveDialog.ywfk())
                return;

            try
            {
                // Encoding.ASCII turns any non-ASCII character in labels or titles into '?'. A
                // failed write is reported with the exception type and message.
                this.fileSystem.File.WriteAllLines(fileSaveDialog.gilx, lines, System.Text.Encoding.ASCII);
            }
            catch (Exception ex)
            {
                var messageBox = this.messageBoxFactory.vdpx();
                messageBox.cljw = MessageIcon.Error;
                messageBox.cljx = string.Format(Strings.semx, ex.GetType(), ex.Message);
                messageBox.ttes();
            }
        }

        /// <summary>
        /// Holds the data for one speaker. YOffset defaults to 0 for items that are not array
        /// elements.
        /// </summary>
        private sealed class SpeakerDescriptor
        {
            private readonly string label;
            private readonly SpectralTransform response;
            private readonly Point3D position;
            private readonly AxisAngle rotation;
            private readonly string speaker;
            private readonly double yOffset;

            public SpeakerDescriptor(string label, SpectralTransform response, Point3D position, AxisAngle rotation, string speaker, double yOffset = 0)
            {
                this.label = label;
                this.response = response;
                this.position = position;
                this.rotation = rotation;
                this.speaker = speaker;
                this.yOffset = yOffset;
            }

            public string Label => this.label;
            public SpectralTransform Response => this.response;
            public Point3D Position => this.position;
            public AxisAngle Rotation => this.rotation;
            public string Speaker => this.speaker;
            public double YOffset => this.yOffset;
        }
    }
}
