using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace LineArrayPlugin
{
    /// <summary>One channel of a transfer-function export: its names and its response.</summary>
    public class FileChannelItem
    {
        public FileChannelItem(string name, string label, ChannelInfo response, object tag)
        {
            Name = name;
            Label = label;
            Response = response;
            Tag = tag;
        }

        public string Name { get; }

        public string Label { get; }

        public ChannelInfo Response { get; }

        public object Tag { get; }
    }

    /// <summary>What a transfer-function export writes: the system's name and its channels.</summary>
    public class FileDescriptor
    {
        public FileDescriptor(string name, string manufacturer, string model, string comment, List<FileChannelItem> channels)
        {
            Name = name;
            Manufacturer = manufacturer;
            Model = model;
            Comment = comment;
            Channels = channels;
        }

        public string Name { get; }

        public string Manufacturer { get; }

        public string Model { get; }

        public string Comment { get; }

        public List<FileChannelItem> Channels { get; }
    }

    /// <summary>
    /// Writes the transfer functions of a system: rqxw is the file type's name, rqxv its
    /// extension; ygnn writes the descriptor's channels from a base path.
    /// </summary>
    internal interface ITransferWriter
    {
        string rqxw { get; }

        string rqxv { get; }

        void ygnn(string basePath, FileDescriptor descriptor);
    }

    /// <summary>
    /// Beam steering files: one file a box ("%Boxnumber%" in the base path is the 1-based box
    /// number, else "_box" and the number are appended), each a header with the system's name and
    /// the box, then a line a frequency: frequency in Hz, magnitude, phase in degrees.
    /// </summary>
    internal class QFlexTransferWriter : ITransferWriter
    {
        public string rqxw => "Tannoy QFlex Beam Steering Files";

        public string rqxv => "bef";

        public void ygnn(string basePath, FileDescriptor descriptor)
        {
            for (int box = 1; box <= descriptor.Channels.Count; box++)
            {
                string number = box.ToString(CultureInfo.InvariantCulture);
                string fileName = basePath.Contains("%Boxnumber%")
                    ? basePath.Replace("%Boxnumber%", number) + "." + rqxv
                    : basePath + "_box" + number + "." + rqxv;
                var text = new StringBuilder();
                text.AppendLine(descriptor.Name + " box " + number);
                var response = (object)descriptor.Channels[box - 1].Response as ComplexSignal;
                if (response != null)
                {
                    for (int i = 0; i < response.Length; i++)
                    {
                        double frequency = i < response.BaseFrequencies.Count ? response.BaseFrequencies[i] : i;
                        var value = response[i];
                        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0:R}\t{1:R}\t{2:R}",
                            frequency, value.Magnitude, value.Phase * 180.0 / System.Math.PI));
                    }
                }
                File.WriteAllText(fileName, text.ToString(), Encoding.ASCII);
            }
        }
    }
}
