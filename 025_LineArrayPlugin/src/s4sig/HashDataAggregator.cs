using System.IO;
using System.Text;
using LineArrayPlugin;

namespace s4sig
{
    /// <summary>
    /// Builds the data a plugin's signature signs: the plugin's hash bound to the system
    /// definition it ships with (its manufacturer and its model's name).
    /// </summary>
    internal abstract class HashDataAggregator
    {
        public abstract byte[] a(byte[] pluginHash, string manufacturer, EaseCatalog catalog);
    }

    /// <summary>
    /// The hash, then the manufacturer and the model name as UTF-8, each text preceded by its
    /// byte length (4 bytes, little-endian) so that no two pairs of texts give the same data.
    /// </summary>
    internal class DefaultHashDataAggregator : HashDataAggregator
    {
        public override byte[] a(byte[] pluginHash, string manufacturer, EaseCatalog catalog)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(pluginHash);
                WriteText(writer, manufacturer);
                WriteText(writer, catalog.Name);
                writer.Flush();
                return stream.ToArray();
            }
        }

        private static void WriteText(BinaryWriter writer, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }
    }
}
