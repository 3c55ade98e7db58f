/*
 * Base for tiles built from an archive entry. It exposes the entry's name, preview, kind and size
 * directly and leaves the model, color and file details to subclasses through Payload and the
 * abstract properties. The icon is decoded lazily from the model's header images, and a flat tile
 * in the model's color is the fallback.
 */
using System;
using System.Drawing;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    internal abstract class CredentialTileBase : ISystemInfo
    {
        private readonly IArchiveEntry entry;

        private Bitmap icon;

        private bool isEnabled;

        public CredentialTileBase()
        {
        }

        protected CredentialTileBase(IArchiveEntry entry)
            : this()
        {
            this.entry = entry;
            // Starts disabled; a subclass constructor may enable it afterwards.
            IsEnabled = false;
        }

        public abstract Color Color { get; }

        public abstract string Filename { get; }

        public abstract string Extension { get; }

        public abstract string Path { get; }

        public abstract string Author { get; }

        public abstract string Version { get; }

        public abstract AcousticModel Payload { get; }

        /// <summary>Whether the definition's arrays can be optimized (as its model says).</summary>
        public bool SupportsOptimization => Payload.SupportsOptimization;

        public DefinitionContent Definition => Payload.Definition;

        public bool IsEnabled
        {
            get { return isEnabled; }

            protected set { isEnabled = value; }
        }

        public Bitmap Icon
        {
            get
            {
                // Loaded once and cached, including the fallback bitmap.
                if (icon == null)
                {
                    icon = LoadTileImage(Payload);
                }

                return icon;
            }
        }

        public string Title => entry.Name;

        public Bitmap Thumbnail => entry.Preview;

        public bool IsLocked
        {
            get
            {
                // True only for the Amplifier, PowerController and VirtualNode kinds.
                switch (Kind)
                {
                    case SystemDefinitionType.Amplifier:
                    case SystemDefinitionType.PowerController:
                    case SystemDefinitionType.VirtualNode:
                        return true;
                    default: return false;
                }
            }
        }

        public IArchiveEntry Data => entry;

        public SystemDefinitionType Kind => entry.Kind;

        public virtual string Description => entry.Filename;

        public double Size => entry.Size;

        /// <summary>
        /// Decodes the header's second image. The decoded bitmap is copied so the stream and the
        /// stream-bound original can be released. Any exception, such as too few images or
        /// undecodable data, is printed and the fallback is used.
        /// </summary>
        protected static Bitmap LoadTileImage(AcousticModel model)
        {
            Bitmap result = null;

            try
            {
                if (model.Header.Images[1].Data.Length != 0)
                {
                    var memoryStream = new System.IO.MemoryStream(model.Header.Images[1].Data);
                    var bitmap = new Bitmap(memoryStream);
                    result = new Bitmap(bitmap);
                    bitmap.Dispose();
                    memoryStream.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            if (result != null)
            {
                return result;
            }

            // Fallback when there is no image: a bitmap filled with the model's ARGB color,
            // without the alpha adjustment the tiles' Color applies.
            result = new Bitmap(234, 60);
            var graphics = Graphics.FromImage(result);
            using (var solidBrush = new SolidBrush(Color.FromArgb(model.ColorArgb)))
            {
                graphics.FillRectangle(solidBrush, 0, 0, 235, 61);
            }

            return result;
        }
    }
}
