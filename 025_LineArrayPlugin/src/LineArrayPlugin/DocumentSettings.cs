using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// One band of a background-noise profile: its centre frequency in Hz (0 for the broadband
    /// level), its name and its level in dB.
    /// </summary>
    internal class NoiseBand
    {
        public NoiseBand(double frequency, double level)
        {
            Frequency = frequency;
            Level = level;
        }

        public double Frequency { get; }

        public double Level { get; set; }

        public string Name => Frequency <= 0.0 ? "Broadband" : Frequency.ToString("0.#", CultureInfo.CurrentCulture) + " Hz";
    }

    /// <summary>
    /// A noise file could not be read; Details says why.
    /// </summary>
    internal class NoiseFileLoadException : Exception
    {
        public NoiseFileLoadException(string details, Exception inner = null)
            : base(details, inner)
        {
            Details = details;
        }

        public string Details { get; }
    }

    /// <summary>
    /// A noise file could not be written; Details says why.
    /// </summary>
    internal class NoiseFileSaveException : Exception
    {
        public NoiseFileSaveException(string details, Exception inner = null)
            : base(details, inner)
        {
            Details = details;
        }

        public string Details { get; }
    }

    /// <summary>
    /// The project's background-noise profile: levels in octave bands (Bandwidth Vertical),
    /// third-octave bands (the project's band set) or one broadband level. bxyv gives the noise
    /// power summed over a range of the project's bands, which the level maps subtract. Saved in
    /// the project and in .exn files (a "Bandwidth" line, then one "frequency;level" line a band).
    /// </summary>
    internal class DocumentSettings
    {
        private static readonly double[] OctaveCentres = { 31.5, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };

        private readonly Dictionary<Orientation2, List<NoiseBand>> levels = new Dictionary<Orientation2, List<NoiseBand>>();
        private Orientation2 bandwidth = Orientation2.ThirdOctave;

        /// <summary>
        /// The level every band starts with.
        /// </summary>
        public static double DefaultNoiseLevel { get; set; } = 40.0;

        public static double DefaultNoiseLevelBroadband { get; set; } = 50.0;

        public DocumentSettings(BandSet bandSet)
        {
            BandSet = bandSet;
        }

        /// <summary>
        /// The project's bands the profile was made for.
        /// </summary>
        public BandSet BandSet { get; }

        public Orientation2 Bandwidth
        {
            get { return bandwidth; }
            set
            {
                bandwidth = value;
                EnsureBands(value);
            }
        }

        public Orientation2 Orientation => Bandwidth;

        /// <summary>
        /// The bands of the current bandwidth with their levels.
        /// </summary>
        public IEnumerable<NoiseBand> Bands => EnsureBands(bandwidth);

        /// <summary>
        /// Every bandwidth back to its default levels.
        /// </summary>
        public void Initialize()
        {
            levels.Clear();
            EnsureBands(Orientation2.Vertical);
            EnsureBands(Orientation2.ThirdOctave);
            EnsureBands(Orientation2.Broadband);
        }

        public void SetLevel(double frequency, double level)
        {
            NoiseBand band = EnsureBands(bandwidth).FirstOrDefault(b => Math.Abs(b.Frequency - frequency) < 1e-6);
            if (band != null)
            {
                band.Level = level;
            }
        }

        /// <summary>
        /// The noise of the project's bands first..last together, in dB: an octave's power is
        /// shared by the thirds in it, the broadband power by all bands.
        /// </summary>
        public double bxyv(int first, int last)
        {
            double power = 0.0;
            for (int i = Math.Max(0, first); i <= last && i < BandSet.Count; i++)
            {
                power += BandPower(BandSet.GetFrequency(i));
            }
            return 10.0 * Math.Log10(power);
        }

        public DocumentSettings Copy()
        {
            DocumentSettings copy = new DocumentSettings(BandSet);
            CopyTo(copy);
            return copy;
        }

        public void CopyTo(DocumentSettings target)
        {
            target.levels.Clear();
            foreach (KeyValuePair<Orientation2, List<NoiseBand>> entry in levels)
            {
                target.levels[entry.Key] = entry.Value.Select(b => new NoiseBand(b.Frequency, b.Level)).ToList();
            }
            target.bandwidth = bandwidth;
        }

        public void LoadFrom(SourceTarget store, string prefix)
        {
            Initialize();
            bandwidth = (Orientation2)store.Read(prefix + ".Bandwidth", (int)bandwidth);
            foreach (Orientation2 kind in levels.Keys.ToList())
            {
                List<NoiseBand> bands = levels[kind];
                for (int i = 0; i < bands.Count; i++)
                {
                    bands[i].Level = store.Read(Key(prefix, kind, i), bands[i].Level);
                }
            }
        }

        public void Save(SourceTarget store, string prefix)
        {
            store.Write(prefix + ".Bandwidth", (int)bandwidth);
            foreach (Orientation2 kind in new[] { Orientation2.Vertical, Orientation2.ThirdOctave, Orientation2.Broadband })
            {
                List<NoiseBand> bands = EnsureBands(kind);
                for (int i = 0; i < bands.Count; i++)
                {
                    store.Write(Key(prefix, kind, i), bands[i].Level);
                }
            }
        }

        /// <summary>
        /// Reads a .exn file: its bandwidth and the level of each of its bands.
        /// </summary>
        public void Import(string fileName)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (IOException ex)
            {
                throw new NoiseFileLoadException(ex.Message, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new NoiseFileLoadException(ex.Message, ex);
            }
            string[] header = lines.Length == 0 ? new string[0] : lines[0].Split('=');
            Orientation2 kind;
            if (header.Length != 2 || header[0].Trim() != "Bandwidth" || !Enum.TryParse(header[1].Trim(), out kind))
            {
                throw new NoiseFileLoadException("The file does not start with a Bandwidth line.");
            }
            List<NoiseBand> bands = EnsureBands(kind);
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                {
                    continue;
                }
                string[] parts = lines[i].Split(';');
                double frequency;
                double level;
                if (parts.Length != 2
                    || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out frequency)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out level))
                {
                    throw new NoiseFileLoadException(string.Format(CultureInfo.InvariantCulture, "Line {0} is not \"frequency;level\".", i + 1));
                }
                NoiseBand band = bands.FirstOrDefault(b => Math.Abs(b.Frequency - frequency) < 1e-6);
                if (band == null)
                {
                    throw new NoiseFileLoadException(string.Format(CultureInfo.InvariantCulture, "{0} Hz is not a band of this bandwidth.", frequency));
                }
                band.Level = level;
            }
            bandwidth = kind;
        }

        /// <summary>
        /// Writes the current bandwidth and its levels as a .exn file.
        /// </summary>
        public void Export(string fileName)
        {
            List<string> lines = new List<string> { "Bandwidth=" + bandwidth };
            lines.AddRange(EnsureBands(bandwidth).Select(b => b.Frequency.ToString("R", CultureInfo.InvariantCulture) + ";" + b.Level.ToString("R", CultureInfo.InvariantCulture)));
            try
            {
                File.WriteAllLines(fileName, lines);
            }
            catch (IOException ex)
            {
                throw new NoiseFileSaveException(ex.Message, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new NoiseFileSaveException(ex.Message, ex);
            }
        }

        private List<NoiseBand> EnsureBands(Orientation2 kind)
        {
            List<NoiseBand> bands;
            if (!levels.TryGetValue(kind, out bands))
            {
                bands = CreateBands(kind);
                levels[kind] = bands;
            }
            return bands;
        }

        private List<NoiseBand> CreateBands(Orientation2 kind)
        {
            if (kind == Orientation2.Broadband)
            {
                return new List<NoiseBand> { new NoiseBand(0.0, DefaultNoiseLevelBroadband) };
            }
            if (kind == Orientation2.Vertical)
            {
                return OctaveCentres.Select(f => new NoiseBand(f, DefaultNoiseLevel)).ToList();
            }
            List<NoiseBand> thirds = new List<NoiseBand>();
            for (int i = 0; i < BandSet.Count; i++)
            {
                thirds.Add(new NoiseBand(BandSet.GetFrequency(i), DefaultNoiseLevel));
            }
            return thirds;
        }

        /// <summary>
        /// The noise power falling in the project's band at this frequency.
        /// </summary>
        private double BandPower(double frequency)
        {
            List<NoiseBand> bands = EnsureBands(bandwidth);
            if (bandwidth == Orientation2.Broadband)
            {
                return Math.Pow(10.0, bands[0].Level / 10.0) / Math.Max(1, BandSet.Count);
            }
            NoiseBand nearest = bands.OrderBy(b => Math.Abs(Math.Log(b.Frequency / frequency))).First();
            double power = Math.Pow(10.0, nearest.Level / 10.0);
            // An octave holds three third-octave bands, which share its power.
            return bandwidth == Orientation2.Vertical ? power / 3.0 : power;
        }

        private static string Key(string prefix, Orientation2 kind, int index)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.Band{2}", prefix, kind, index);
        }
    }
}
