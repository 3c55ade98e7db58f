using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace LineArrayPlugin
{
    /// <summary>The channel names written with the filters of one file.</summary>
    public class ChannelLabelSet
    {
        public List<string> ksto { get; set; } = new List<string>();
    }

    /// <summary>
    /// Writes designed FIR filters to files: wqyj is the file extension, wqyk the file type's
    /// description, wqym how many channels go into one file (1: a file per channel). vnpj writes
    /// the given channels, labelled, to one file.
    /// </summary>
    internal interface IFileWriter
    {
        string wqyj { get; }

        string wqyk { get; }

        int wqym { get; }

        void vnpj(string fileName, List<ChannelTarget> channels, ChannelLabelSet labels);
    }

    /// <summary>
    /// Text files of filter taps: a header line with the channel labels, then one line a tap with
    /// one column a channel, numbers in invariant culture.
    /// </summary>
    internal abstract class TextFileWriter : IFileWriter
    {
        public abstract string wqyj { get; }

        public abstract string wqyk { get; }

        public abstract int wqym { get; }

        protected abstract string Separator { get; }

        public void vnpj(string fileName, List<ChannelTarget> channels, ChannelLabelSet labels)
        {
            var taps = channels.Select(channel => channel.Coefficients.ToArray()).ToList();
            int length = taps.Count == 0 ? 0 : taps.Max(coefficients => coefficients.Length);
            var text = new StringBuilder();
            text.AppendLine(string.Join(Separator, labels.ksto));
            for (int tap = 0; tap < length; tap++)
            {
                text.AppendLine(string.Join(Separator, taps.Select(coefficients =>
                    tap < coefficients.Length ? coefficients[tap].ToString("R", CultureInfo.InvariantCulture) : "")));
            }
            File.WriteAllText(fileName, text.ToString(), Encoding.ASCII);
        }
    }

    /// <summary>Comma-separated values, one file a channel.</summary>
    internal class DefaultFileWriter : TextFileWriter
    {
        public override string wqyj => "csv";

        public override string wqyk => "FIR coefficients, comma separated, one file per channel";

        public override int wqym => 1;

        protected override string Separator => ",";
    }

    /// <summary>Plain text, one file a channel.</summary>
    internal class SplitFileWriter : TextFileWriter
    {
        public override string wqyj => "txt";

        public override string wqyk => "FIR coefficients, text, one file per channel";

        public override int wqym => 1;

        protected override string Separator => "\t";
    }

    /// <summary>Tab-separated values, all channels side by side in one file.</summary>
    internal class SeparatedFileWriter : TextFileWriter
    {
        public override string wqyj => "tsv";

        public override string wqyk => "FIR coefficients, tab separated, all channels in one file";

        public override int wqym => int.MaxValue;

        protected override string Separator => "\t";
    }

    /// <summary>
    /// Binary files of filter taps, one file a channel, little-endian IEEE numbers without a
    /// header: 32-bit for BinaryFileWriter, 64-bit for RawFileWriter.
    /// </summary>
    internal abstract class NumberFileWriter : IFileWriter
    {
        public abstract string wqyj { get; }

        public abstract string wqyk { get; }

        public int wqym => 1;

        protected abstract void WriteTap(BinaryWriter writer, double value);

        public void vnpj(string fileName, List<ChannelTarget> channels, ChannelLabelSet labels)
        {
            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                foreach (ChannelTarget channel in channels)
                {
                    foreach (double value in channel.Coefficients)
                    {
                        WriteTap(writer, value);
                    }
                }
            }
        }
    }

    internal class BinaryFileWriter : NumberFileWriter
    {
        public override string wqyj => "bin";

        public override string wqyk => "FIR coefficients, 32-bit float binary, one file per channel";

        protected override void WriteTap(BinaryWriter writer, double value)
        {
            writer.Write((float)value);
        }
    }

    internal class RawFileWriter : NumberFileWriter
    {
        public override string wqyj => "raw";

        public override string wqyk => "FIR coefficients, 64-bit float binary, one file per channel";

        protected override void WriteTap(BinaryWriter writer, double value)
        {
            writer.Write(value);
        }
    }
}
