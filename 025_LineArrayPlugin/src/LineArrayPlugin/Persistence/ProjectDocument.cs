namespace LineArrayPlugin
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Text;
    using EASE.SB.Base;

    /// <summary>
    /// A project document: the store written to a project file and to undo snapshots. A file holds
    /// the header document as a length-prefixed text (miur(name)) and, from version 3.0, the whole
    /// document after it, deflated (miur(name, upqf.Compressed, true), read by mitq). A document
    /// whose content was loaded is in loading mode (IsLoading).
    /// </summary>
    public class ProjectDocument : SourceTarget
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("PDOC1");

        /// <summary>What loading the document reported (its load messages).</summary>
        public LoadReport ajkx => new LoadReport(Messages);

        /// <summary>
        /// Writes the document to the file: Plain as its text, Compressed as its deflated bytes;
        /// append adds to what the file holds.
        /// </summary>
        public void miur(string fileName, upqf format = upqf.Plain, bool append = false)
        {
            using (var stream = new FileStream(fileName, append ? FileMode.Append : FileMode.Create, FileAccess.Write))
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                if (format == upqf.Plain)
                {
                    writer.Write(mius(false));
                }
                else
                {
                    writer.Write(Deflate(Serialize()));
                }
            }
        }

        /// <summary>
        /// Reads a document from the deflated bytes that follow in the reader (what
        /// miur(name, upqf.Compressed, true) appended).
        /// </summary>
        public static ProjectDocument mitq(BinaryReader reader)
        {
            using (var rest = new MemoryStream())
            {
                reader.BaseStream.CopyTo(rest);
                var document = new ProjectDocument();
                document.Deserialize(Inflate(rest.ToArray()));
                return document;
            }
        }

        /// <summary>
        /// The document as an undo snapshot; withFiles false leaves out the saved objects' archive.
        /// </summary>
        public CompressedBytes ToBytes(bool withFiles)
        {
            return new CompressedBytes(Serialize(withFiles));
        }

        public void LoadBytes(CompressedBytes bytes)
        {
            Guard.NotNull(bytes, "bytes");
            Deserialize(bytes.Decompress());
        }

        /// <summary>
        /// Loads the values of a text that mius wrote (the header of a project file).
        /// </summary>
        public new void miun(string text)
        {
            base.miun(text);
            IsLoading = true;
        }

        private byte[] Serialize(bool withFiles = true)
        {
            using (var buffer = new MemoryStream())
            {
                using (var writer = new BinaryWriter(buffer, Encoding.UTF8, true))
                {
                    writer.Write(Magic);
                    writer.Write(mius(false));
                    byte[] archive = withFiles ? FileArchive.Serialize(false) : new byte[0];
                    writer.Write(archive.Length);
                    writer.Write(archive);
                }
                return buffer.ToArray();
            }
        }

        private void Deserialize(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                byte[] magic = reader.ReadBytes(Magic.Length);
                if (Encoding.ASCII.GetString(magic) != "PDOC1")
                {
                    throw new ProjectLoadException("The data is not a project document.");
                }
                base.miun(reader.ReadString());
                int length = reader.ReadInt32();
                if (length > 0)
                {
                    FileArchive.Deserialize(reader.ReadBytes(length), false);
                }
            }
            IsLoading = true;
        }

        private static byte[] Deflate(byte[] data)
        {
            using (var buffer = new MemoryStream())
            {
                using (var deflate = new DeflateStream(buffer, CompressionMode.Compress))
                {
                    deflate.Write(data, 0, data.Length);
                }
                return buffer.ToArray();
            }
        }

        private static byte[] Inflate(byte[] data)
        {
            using (var deflate = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var result = new MemoryStream())
            {
                deflate.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
