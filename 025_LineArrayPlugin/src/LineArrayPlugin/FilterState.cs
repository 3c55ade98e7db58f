using System.IO;

namespace LineArrayPlugin
{
    /// <summary>
    /// A byte buffer that a state writes itself into and reads itself back from (the Base64
    /// "Filter" entry of a sound source and the project's global filter).
    /// </summary>
    public class MemoryArchive
    {
        private MemoryStream stream = new MemoryStream();

        public BinaryWriter Writer
        {
            get { return new BinaryWriter(stream); }
        }

        public BinaryReader Reader
        {
            get { return new BinaryReader(stream); }
        }

        public byte[] GetBytes()
        {
            return stream.ToArray();
        }

        /// <summary>Replaces the content; reading starts at the first byte.</summary>
        public void SetBytes(byte[] bytes)
        {
            stream = new MemoryStream(bytes ?? new byte[0]);
        }
    }

    /// <summary>
    /// The settings of a FilterCache (bank bypass, gain, delay, polarity and one entry per band)
    /// as written to and read from a MemoryArchive. An empty archive reads as a bank without bands.
    /// </summary>
    public class FilterState : BankState
    {
        /// <summary>
        /// A setting of the filter as the data engine's box filters take it, all under one name:
        /// assigned a bool, whether the bank is bypassed (Bypass); assigned a double, its flat
        /// gain in dB (Gain); read, the filter, whose ekjn sets its transfer function (Response).
        /// </summary>
        public FilterSetting vysm
        {
            get { return new FilterSetting(this); }
            set { value.ApplyTo(this); }
        }

        /// <summary>
        /// The transfer function the filter applies besides its bands (a box filter of the data
        /// engine); null when it has none. It is not part of the bank settings Write stores.
        /// </summary>
        internal laqx Response { get; set; }

        public void Write(MemoryArchive archive)
        {
            BinaryWriter writer = archive.Writer;
            writer.Write(Bypass);
            writer.Write(Gain);
            writer.Write(Delay);
            writer.Write(InvertPolarity);
            writer.Write(Bands.Count);
            foreach (BandState band in Bands)
            {
                writer.Write(band.Bypass);
                writer.Write(band.Label ?? "");
                writer.Write(band.Settings.Frequency);
                writer.Write(band.Settings.Gain);
                writer.Write(band.Settings.QFactor);
                writer.Write(band.Settings.Slope);
                writer.Write((int)band.Settings.Kind);
            }
            writer.Flush();
        }

        public void Read(MemoryArchive archive)
        {
            if (archive.GetBytes().Length == 0)
            {
                return;
            }
            BinaryReader reader = archive.Reader;
            Bypass = reader.ReadBoolean();
            Gain = reader.ReadDouble();
            Delay = reader.ReadDouble();
            InvertPolarity = reader.ReadBoolean();
            int count = reader.ReadInt32();
            Bands.Clear();
            for (int i = 0; i < count; i++)
            {
                BandState band = new BandState();
                band.Bypass = reader.ReadBoolean();
                band.Label = reader.ReadString();
                band.Settings.Frequency = reader.ReadDouble();
                band.Settings.Gain = reader.ReadDouble();
                band.Settings.QFactor = reader.ReadDouble();
                band.Settings.SetSlope(reader.ReadInt32());
                band.Settings.SetKind((global::FilterType)reader.ReadInt32());
                Bands.Add(band);
            }
        }
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// One setting of a FilterState under its engine name (FilterState.vysm): a bypass flag made
    /// from a bool, a flat gain in dB made from a double, or, read from a filter, that filter,
    /// whose transfer function ekjn sets.
    /// </summary>
    public struct FilterSetting
    {
        private readonly FilterState owner;
        private readonly bool? bypass;
        private readonly double? gain;

        internal FilterSetting(FilterState owner)
        {
            this.owner = owner;
            bypass = null;
            gain = null;
        }

        private FilterSetting(bool? bypass, double? gain)
        {
            owner = null;
            this.bypass = bypass;
            this.gain = gain;
        }

        public static implicit operator FilterSetting(bool bypass)
        {
            return new FilterSetting(bypass, null);
        }

        public static implicit operator FilterSetting(double gain)
        {
            return new FilterSetting(null, gain);
        }

        /// <summary>Sets the transfer function of the filter this setting was read from.</summary>
        internal void ekjn(laqx transform)
        {
            owner.Response = transform;
        }

        internal void ApplyTo(FilterState state)
        {
            if (bypass.HasValue)
            {
                state.Bypass = bypass.Value;
            }
            if (gain.HasValue)
            {
                state.Gain = gain.Value;
            }
        }
    }
}
