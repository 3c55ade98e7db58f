// Stand-in for the loudspeaker data engine's system-definition (.gll) decoder (s4fs), which
// can't be had: GllParser takes the file's bytes, GllDecoder turns them into a SourceData.
// It reads the plainest system-definition file, UTF-8 text of "key = value" lines:
//
//   # comment                       (blank lines and lines starting with # are skipped)
//   name = X12                      model name, required
//   manufacturer = Acme             required
//   source = Acme X12 data 2022     where the data comes from
//   revision = 1.5                  number, invariant culture
//   kind = line                     loudspeaker | line | array
//   colour = FF0000FF               banner colour, ARGB in hex
//   enableForSubArrays = true       true | false
//   supportsOptimization = false    whether its arrays can be optimized: true | false
//   logo = iVBORw0KGgo...           an image in base64, the first is the banner; required,
//                                   may repeat
//   box = X12, 131, 90, 10          a box: name, dB SPL at 1 m, horizontal and vertical
//                                   coverage in degrees (optional, 0 = flat), then optionally
//                                   width, height and depth in metres, then optionally the
//                                   mass in kg; may repeat
//   splay = X12, 0, 0.5, 1, 2       the splay angles (degrees) between two boxes of a type
//                                   named by an earlier box line; may repeat (appends)
//   steps = X12, 30, 1              the optimizer's number of steps and step size (cm) for
//                                   an array of a type named by an earlier box line
//   configuration = X12, Standard   an input configuration of a type named by an earlier box
//                                   line: its name; may repeat
//   preset = Long throw, X12        a rigging the definition supplies: its name and its frame,
//                                   a type named by an earlier box line; may repeat
//   element = X12, -3, Standard     a box of the last preset, top first: its type, its gain in
//                                   dB and one of that type's configurations; may repeat
//   range = 50, 18000               the recommended frequency range in Hz (lowest, highest)
//   file = data/X12.xhn, 5120, X12.xhn, 9f2c...
//                                   a file the definition was built from: path, size in
//                                   bytes, name, checksum; may repeat
//
// Keys are case-insensitive. A strict parser rejects unknown keys and malformed lines; a
// lenient one skips them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace s4fs
{
    /// <summary>
    /// A decoded system definition.
    /// </summary>
    public class SourceData
    {
        public enum SourceKind
        {
            loudspeaker,
            line,
            array
        }

        /// <summary>Model name.</summary>
        public string phhk { get; set; }

        /// <summary>Manufacturer.</summary>
        public string phhl { get; set; }

        /// <summary>Where the data comes from.</summary>
        public string nrtw { get; set; }

        public double Revision { get; set; }

        public SourceKind Kind { get; set; }

        /// <summary>Banner colour as ARGB.</summary>
        public int Colour { get; set; }

        public bool EnableForSubArrays { get; set; }

        /// <summary>Whether the definition's arrays can be optimized.</summary>
        public bool SupportsOptimization { get; set; }

        public IList<SourceImage> Logos { get; } = new List<SourceImage>();

        /// <summary>The recommended frequency range in Hz, lowest and highest (0 and 0 = not given).</summary>
        public double LowestFrequency { get; set; }

        public double HighestFrequency { get; set; }

        /// <summary>The boxes, in the order the file names them.</summary>
        public IList<BoxData> Boxes { get; } = new List<BoxData>();

        /// <summary>The files the definition was built from, with their checksums.</summary>
        public IList<SourceFileChecksum> Files { get; } = new List<SourceFileChecksum>();

        /// <summary>The riggings the definition supplies, in file order.</summary>
        public IList<PresetData> Presets { get; } = new List<PresetData>();
    }

    /// <summary>
    /// A rigging a system definition supplies: its name, the box type of its frame and its boxes,
    /// top first.
    /// </summary>
    public class PresetData
    {
        public PresetData(string name, string frame)
        {
            Name = name;
            Frame = frame;
        }

        public string Name { get; }

        public string Frame { get; }

        public IList<PresetElement> Elements { get; } = new List<PresetElement>();
    }

    /// <summary>A box of a rigging: its type, its gain in dB and its input configuration.</summary>
    public class PresetElement
    {
        public PresetElement(string box, double gain, string configuration)
        {
            Box = box;
            Gain = gain;
            Configuration = configuration;
        }

        public string Box { get; }

        public double Gain { get; }

        public string Configuration { get; }
    }

    /// <summary>
    /// A file a system definition was built from: its path, size in bytes, name and checksum.
    /// </summary>
    public class SourceFileChecksum
    {
        public SourceFileChecksum(string path, long size, string name, string value)
        {
            Path = path;
            Size = size;
            Name = name;
            Value = value;
        }

        public string Path { get; }

        public long Size { get; }

        public string Name { get; }

        public string Value { get; }
    }

    /// <summary>
    /// An image embedded in a system definition, as stored (PNG, JPEG, ...).
    /// </summary>
    public class SourceImage
    {
        public SourceImage(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }

    /// <summary>
    /// Holds the bytes of one system-definition file until it is decoded.
    /// </summary>
    public class GllParser
    {
        private readonly List<byte> buffer = new List<byte>();

        public GllParser(bool strict)
        {
            Strict = strict;
        }

        public bool Strict { get; }

        /// <summary>
        /// Appends data to what the parser holds.
        /// </summary>
        public void lcbr(byte[] data)
        {
            buffer.AddRange(data);
        }

        internal string Text => Encoding.UTF8.GetString(buffer.ToArray()).TrimStart('\uFEFF');
    }

    public static class GllDecoder
    {
        /// <summary>
        /// Decodes what the parser holds. Returns false, leaving system unchanged, when a required
        /// key is missing or a value (or, for a strict parser, a line or key) can't be read.
        /// </summary>
        public static bool lbnc(GllParser context, ref SourceData system)
        {
            var result = new SourceData();
            foreach (var rawLine in context.Text.Split('\n'))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                var separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    if (context.Strict)
                        return false;
                    continue;
                }
                var key = line.Substring(0, separator).Trim().ToLowerInvariant();
                var value = line.Substring(separator + 1).Trim();
                if (!Apply(result, key, value, context.Strict))
                    return false;
            }
            if (string.IsNullOrEmpty(result.phhk) || string.IsNullOrEmpty(result.phhl) || result.Logos.Count == 0)
                return false;
            system = result;
            return true;
        }

        private static bool Apply(SourceData system, string key, string value, bool strict)
        {
            switch (key)
            {
                case "name":
                    system.phhk = value;
                    return true;
                case "manufacturer":
                    system.phhl = value;
                    return true;
                case "source":
                    system.nrtw = value;
                    return true;
                case "revision":
                    double revision;
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out revision))
                        return false;
                    system.Revision = revision;
                    return true;
                case "kind":
                    // Only the names loudspeaker, line and array, not numbers.
                    string kind = value.ToLowerInvariant();
                    if (Array.IndexOf(Enum.GetNames(typeof(SourceData.SourceKind)), kind) < 0)
                        return false;
                    system.Kind = (SourceData.SourceKind)Enum.Parse(typeof(SourceData.SourceKind), kind);
                    return true;
                case "colour":
                    uint colour;
                    if (!uint.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out colour))
                        return false;
                    system.Colour = unchecked((int)colour);
                    return true;
                case "enableforsubarrays":
                    bool enable;
                    if (!bool.TryParse(value, out enable))
                        return false;
                    system.EnableForSubArrays = enable;
                    return true;
                case "supportsoptimization":
                    bool supports;
                    if (!bool.TryParse(value, out supports))
                        return false;
                    system.SupportsOptimization = supports;
                    return true;
                case "logo":
                    try
                    {
                        system.Logos.Add(new SourceImage(Convert.FromBase64String(value)));
                        return true;
                    }
                    catch (FormatException)
                    {
                        return false;
                    }
                case "box":
                    var box = ParseBox(value);
                    if (box == null)
                        return false;
                    system.Boxes.Add(box);
                    return true;
                case "range":
                    var range = value.Split(',');
                    double lowest, highest;
                    if (range.Length != 2
                        || !double.TryParse(range[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lowest)
                        || !double.TryParse(range[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out highest))
                        return false;
                    system.LowestFrequency = lowest;
                    system.HighestFrequency = highest;
                    return true;
                case "splay":
                    return ParseSplay(system, value);
                case "steps":
                    return ParseSteps(system, value);
                case "configuration":
                    var configuration = value.Split(',');
                    BoxData configured = configuration.Length == 2 ? FindBox(system, configuration[0].Trim()) : null;
                    if (configured == null || configuration[1].Trim().Length == 0)
                        return false;
                    configured.Configurations.Add(configuration[1].Trim());
                    return true;
                case "preset":
                    var preset = value.Split(',');
                    if (preset.Length != 2 || preset[0].Trim().Length == 0 || FindBox(system, preset[1].Trim()) == null)
                        return false;
                    system.Presets.Add(new PresetData(preset[0].Trim(), preset[1].Trim()));
                    return true;
                case "element":
                    return ParseElement(system, value);
                case "file":
                    var file = value.Split(',');
                    long size;
                    if (file.Length != 4
                        || !long.TryParse(file[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
                        return false;
                    system.Files.Add(new SourceFileChecksum(file[0].Trim(), size, file[2].Trim(), file[3].Trim()));
                    return true;
                default:
                    return !strict;
            }
        }

        /// <summary>
        /// Reads "name, sensitivity[, horizontal coverage[, vertical coverage[, width, height,
        /// depth[, mass]]]]"; null when the name is empty or a number can't be read.
        /// </summary>
        private static BoxData ParseBox(string value)
        {
            var parts = value.Split(',');
            if (parts.Length < 2 || parts.Length > 8 || parts.Length == 5 || parts.Length == 6 || parts[0].Trim().Length == 0)
                return null;
            var numbers = new double[7];
            for (int i = 1; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]))
                    return null;
            }
            return new BoxData(parts[0].Trim(), numbers[0], numbers[1], numbers[2])
            {
                Width = numbers[3],
                Height = numbers[4],
                Depth = numbers[5],
                Mass = numbers[6]
            };
        }

        /// <summary>
        /// Reads "name, angle[, angle...]" for a box named before; false when there is no such
        /// box or an angle can't be read.
        /// </summary>
        private static bool ParseSplay(SourceData system, string value)
        {
            var parts = value.Split(',');
            if (parts.Length < 2)
                return false;
            BoxData box = FindBox(system, parts[0].Trim());
            if (box == null)
                return false;
            for (int i = 1; i < parts.Length; i++)
            {
                double angle;
                var text = parts[i].Trim();
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out angle))
                    return false;
                box.SplayAngles.Add(new SplayAngle(angle, text));
            }
            return true;
        }

        /// <summary>
        /// Reads "name, number of steps, step size" for a box named before; false when there is
        /// no such box or a number can't be read.
        /// </summary>
        private static bool ParseSteps(SourceData system, string value)
        {
            var parts = value.Split(',');
            int count, size;
            if (parts.Length != 3
                || !int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out count)
                || !int.TryParse(parts[2].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
                return false;
            BoxData box = FindBox(system, parts[0].Trim());
            if (box == null)
                return false;
            box.StepCount = count;
            box.StepSize = size;
            return true;
        }

        /// <summary>
        /// Reads "name, gain, configuration" for a box named before, as the last preset's next
        /// box; false when there is no preset, no such box or configuration of it, or the gain
        /// can't be read.
        /// </summary>
        private static bool ParseElement(SourceData system, string value)
        {
            var parts = value.Split(',');
            double gain;
            if (parts.Length != 3 || system.Presets.Count == 0
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out gain))
                return false;
            BoxData box = FindBox(system, parts[0].Trim());
            if (box == null || !box.Configurations.Contains(parts[2].Trim()))
                return false;
            system.Presets[system.Presets.Count - 1].Elements.Add(new PresetElement(box.Name, gain, parts[2].Trim()));
            return true;
        }

        /// <summary>The first box with the name, or null.</summary>
        private static BoxData FindBox(SourceData system, string name)
        {
            foreach (var candidate in system.Boxes)
            {
                if (candidate.Name == name)
                    return candidate;
            }
            return null;
        }
    }
}
