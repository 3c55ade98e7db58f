/*
 * Defines style objects that supply a color, a gradient or an image for drawing, each paired with
 * a map from highlight state to value, plus a theme that holds named colors, images, gradients and
 * their per-state maps. A theme is built either from a config tree through FromFile or from a
 * binary archive through FromBytes, and Save2 writes the archive back in the same section order
 * the archive constructor reads it: name, images, image maps, color maps, colors, gradient maps,
 * gradients. The static constructor registers the decorator types with the persistence helper
 * before any theme is loaded or saved. Several styles build their state map on first access and
 * drop it when their source is replaced, so the next read rebuilds it from the new value.
 * ThemeFactory ignores the requested name and returns pink placeholder styles.
 */
using IColorMap = IStateColorMap;
using IStateGradient = IPositionalColor;
using IGradient = IColorSampler;
using IImageMap = IStateImageMap;
using GradientStops = LinearColorGradient;
using ColorMapTable = HighlightColors;
using ColorHighlightDecorator = HighlightColorDecorator;
using GradientHighlightDecorator = GradientStrategyHighlight;
using ImageHighlight = HighlightImageMap;
using NoHighlightStrategy = NoOpHighlightStrategy;
using HighlightGradientModel = HighlightGradientMap;
using ImageHighlightMap = SingleImageHighlight;
using GradientColorMap = PositionedHighlightColor;
using StatisticsBlock = ObjectIdentity;
using SizeCounter = ObjectIdentity;
using ElementInfo = SchemaVersion;
using ThemeRegistry = PersistenceHelper;
using System;
using System.Drawing;
using System.Linq;

/// <summary>
/// Style with one fixed color, which ColorMap returns for every highlight state.
/// </summary>
public class ColorStyle : IStyle {
    private readonly SolidColorMap _colorMap;
    private Color _color;
    private readonly StatisticsBlock _statistics = new StatisticsBlock();

    public ColorStyle(Color value) {
        Color = value;
        // The map captures the color passed here; setting Color later does not rebuild _colorMap,
        // so ColorMap keeps returning the constructor's color.
        _colorMap = new SolidColorMap(Color);
    }

    public Color Color {
        get { return _color; }
        set { _color = value; }
    }

    public long Size {
        get { return (long)_statistics.Value; }
    }

    public IColorMap ColorMap {
        get { return _colorMap; }
    }
}

/// <summary>
/// Returns the same color whatever the highlight state; its identity, type name, metadata, Save and
/// Load all throw NotSupportedException.
/// </summary>
internal class SolidColorMap : IColorMap {
    private readonly Color _color;

    internal SolidColorMap(Color value) {
        _color = value;
    }

    public Color this[HighlightState state] {
        get { return _color; }
    }

    public void Save(IPropertyStore c, StoreKey n, SaveContext r) {
        throw new NotSupportedException();
    }

    public StatisticsBlock Id {
        get { throw new NotSupportedException(); }
    }

    public string TypeName {
        get { throw new NotSupportedException(); }
    }

    public ElementInfo Metadata {
        get { throw new NotSupportedException(); }
    }

    public void Load(IPropertyStore c, StoreKey n, LoadContext x) {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Gives placeholder styles: the nm argument is ignored and each call builds a new object.
/// </summary>
public class ThemeFactory : IThemeFactory {
    public event Action Invalidated;
    public event Action<System.Collections.Generic.List<long>> InvalidatedIds;

    public IStyle GetColorStyle(string nm) {
        return new ColorStyle(Color.Pink);
    }

    public IGradientStyle GetGradientStyle(string nm) {
        // Two stops at positions 0 and 1, both pink, so both ends of the gradient are pink.
        return new GradientSourceStyle(new GradientStops(new System.Collections.Generic.List<Tuple<double, Color>> {
            new Tuple<double, Color>(0, Color.Pink),
            new Tuple<double, Color>(1, Color.Pink),
        }.AsEnumerable<Tuple<double, Color>>()));
    }

    public IImageStyle GetImageStyle(string nm) {
        // Builds a 40 by 20 pink bitmap with "Null" drawn in blue at the top left; the bitmap is
        // handed to the returned ImageStyle, while the brush and graphics are disposed here.
        var _bitmap = new Bitmap(40, 20);
        var _graphics = Graphics.FromImage(_bitmap);
        _graphics.Clear(Color.Pink);
        var _brush = new SolidBrush(Color.Blue);
        _graphics.DrawString("Null", new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular), _brush, 0, 0);
        _brush.Dispose();
        _graphics.Save();
        _graphics.Dispose();
        return new ImageStyle(_bitmap);
    }
}

public partial class Theme : IThemeFactory {
    /// <summary>
    /// Suffix for the entry holding the list of names in a section; Save2 writes it and the archive
    /// constructor reads it back before reading each named entry.
    /// </summary>
    private const string Keys = "Keys";
    /// <summary>
    /// These four suffixes name the per-channel entries of a color, so color "x" is stored as four
    /// ints under the colors key plus "x" plus A, R, G or B.
    /// </summary>
    private const string A = "A";
    private const string R = "R";
    private const string G = "G";
    private const string B = "B";
    /// <summary>
    /// Formats whose original file bytes are kept in _formats and written back unchanged by Save2;
    /// every other image is re-encoded as PNG on save. LoadImages matches on the file extension,
    /// the archive constructor on the decoded image's RawFormat.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Drawing.Imaging.ImageFormat> FormatFromExtension = 
        new System.Collections.Generic.Dictionary<string, System.Drawing.Imaging.ImageFormat> {
            { ".wmf", System.Drawing.Imaging.ImageFormat.Wmf },
            { ".gif", System.Drawing.Imaging.ImageFormat.Gif }
    };
    /// <summary>
    /// Maps state names from the config file to HighlightState; lookups are case-sensitive, so
    /// "Selected" is not found.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, HighlightState> Decorators =
        new System.Collections.Generic.Dictionary<string, HighlightState>{
            { "none", HighlightState.None },
            { "highlighted", HighlightState.Highlighted },
            { "selected", HighlightState.Selected },
            { "highlightSelected", HighlightState.HighlightedSelected },
            { "locked", HighlightState.Locked },
            { "hidden", HighlightState.Hidden } 
    };

    /// <summary>
    /// Original bytes for images in a format listed in FormatFromExtension, keyed like
    /// _imageSchemes; Save2 prefers these over re-encoding.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, RawImageData> _formats = new System.Collections.Generic.Dictionary<string, RawImageData>();
    /// <summary>
    /// Root keys of the archive sections; each is combined with a name or suffix through + to form
    /// the key of a single entry.
    /// </summary>
    private readonly StoreKey _NODE_NAME = new StoreKey("_name");
    private readonly StoreKey _NODE_IMAGES = new StoreKey("_images");
    private readonly StoreKey _NODE_HI_IMAGES = new StoreKey("_hiImages");
    private readonly StoreKey _NODE_HI_COLORS = new StoreKey("_hiColors");
    private readonly StoreKey _NODE_COLORS = new StoreKey("_colors");
    private readonly StoreKey _NODE_HI_GRADIENTS = new StoreKey("_hiGradients");
    private readonly StoreKey _NODE_GRADIENTS = new StoreKey("_gradients");
    private string _name;
    private readonly System.Collections.Generic.Dictionary<string, IColorMap> _colorSchemeDecorations =
        new System.Collections.Generic.Dictionary<string, IColorMap>();
    private readonly System.Collections.Generic.Dictionary<string, IGradient> _gradients =
        new System.Collections.Generic.Dictionary<string, IGradient>();
    private readonly System.Collections.Generic.Dictionary<string, IStateGradient> _gradientDecorations =
        new System.Collections.Generic.Dictionary<string, IStateGradient>();
    private readonly System.Collections.Generic.Dictionary<string, System.Drawing.Image> _imageSchemes =
        new System.Collections.Generic.Dictionary<string, System.Drawing.Image>();
    private readonly System.Collections.Generic.Dictionary<string, IImageMap> _imageSchemeDecorations =
        new System.Collections.Generic.Dictionary<string, IImageMap>();
    private readonly System.Collections.Generic.Dictionary<string, System.Drawing.Color> _colors =
        new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();
    
    /// <summary>
    /// Registers each persisted type with a name, a default version and a factory that builds a
    /// blank instance, so the helper's LoadAll calls below have something to construct when reading
    /// an archive.
    /// </summary>
    static Theme() {
        ThemeRegistry.Register("BRASATRA.Drawing.LinearGradient", GradientStops.DefaultVersion, () => new GradientStops(new System.Collections.Generic.List<Tuple<double, Color>>()));
        // The color table type registers itself instead of being registered here by name.
        ColorMapTable.Register();
        ThemeRegistry.Register("BRASATRA.Drawing.HighlightColorDecorator", ColorHighlightDecorator.registrationDescriptor, () => new ColorHighlightDecorator(Color.Black, null));
        ThemeRegistry.Register("BRASATRA.Drawing.HighlightGradientDecorator", GradientHighlightDecorator.DefaultVersion, () => new GradientHighlightDecorator(null, null));
        ThemeRegistry.Register("BRASATRA.Drawing.HighlightImage", ImageHighlight.DefaultVersion, () => new ImageHighlight());
        ThemeRegistry.Register("BRASATRA.Drawing.NopHighlightStrategy", NoHighlightStrategy.DefaultVersion, () => new NoHighlightStrategy());
        ThemeRegistry.Register("BRASATRA.Drawing.HighlightGradient", HighlightGradientModel.DefaultVersion, () => new HighlightGradientModel());
    }
    
    private Theme(string path, byte[] key) {
        _formats = new System.Collections.Generic.Dictionary<string, RawImageData>();
        _NODE_NAME = new StoreKey("_name");
        _NODE_IMAGES = new StoreKey("_images");
        _NODE_HI_IMAGES = new StoreKey("_hiImages");
        _NODE_HI_COLORS = new StoreKey("_hiColors");
        _NODE_COLORS = new StoreKey("_colors");
        _NODE_HI_GRADIENTS = new StoreKey("_hiGradients");
        _NODE_GRADIENTS = new StoreKey("_gradients");
        _colorSchemeDecorations = new System.Collections.Generic.Dictionary<string, IColorMap>();
        _gradients = new System.Collections.Generic.Dictionary<string, IGradient>();
        _gradientDecorations = new System.Collections.Generic.Dictionary<string, IStateGradient>();
        _imageSchemes = new System.Collections.Generic.Dictionary<string, System.Drawing.Image>();
        _imageSchemeDecorations = new System.Collections.Generic.Dictionary<string, IImageMap>();
        _colors = new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();

        // The whole file is read into memory and both streams are closed before the archive is
        // parsed.
        var inputStreamFile = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        var inputStream = new System.IO.BinaryReader(inputStreamFile);
        var bytes = inputStream.ReadBytes((int)inputStreamFile.Length);
        inputStream.Close();
        inputStreamFile.Close();

        var theme = new ArchiveStore();
        theme.Deserialize(bytes, true);
        // One load context is shared by every LoadAll call in this constructor.
        var dict = new LoadContext();
    
        ((IPropertyStore)theme).Read(_NODE_NAME, ref _name, "");

        // Holds the memory streams behind the decoded images; none is closed, since each image
        // keeps reading its own stream.
        var memoryStreams = new System.Collections.Generic.List<System.IO.MemoryStream>();
        _imageSchemes = new System.Collections.Generic.Dictionary<string, System.Drawing.Image>();
        string[] imageKeys;
        ((IPropertyStore)theme).Read(_NODE_IMAGES + Keys, out imageKeys, new string[0]);
        // The name list defaults to an empty array, so an archive without an image list loads no
        // images.
        foreach (var key1 in imageKeys) {
            byte[] imageBytes = null;
            ((IPropertyStore)theme).Read(_NODE_IMAGES + key1, ref imageBytes, new byte[0]);
            var memStream = new System.IO.MemoryStream(imageBytes);
            memoryStreams.Add(memStream);
            // Add throws ArgumentException if the name list repeats a key.
            _imageSchemes.Add(key1, System.Drawing.Image.FromStream(memStream));
            // A WMF or GIF image keeps its archived bytes, so a later Save2 writes them back as
            // they are; other formats are re-encoded to PNG on save.
            if (FormatFromExtension.ContainsValue(_imageSchemes[key1].RawFormat)) {
                _formats[key1] = new RawImageData(_imageSchemes[key1].RawFormat, imageBytes);
            }
        }
        _imageSchemeDecorations = ThemeRegistry.LoadAll<IImageMap>(theme, _NODE_HI_IMAGES, dict);

        _colorSchemeDecorations = ThemeRegistry.LoadAll<IColorMap>(theme, _NODE_HI_COLORS, dict);

        _colors = new System.Collections.Generic.Dictionary<string, Color>();
        string[] colorKeys;
        ((IPropertyStore)theme).Read(_NODE_COLORS + Keys, out colorKeys, new string[0]);
        // Each color is four separate int channels; a missing channel reads as 0, and
        // Color.FromArgb throws ArgumentException for any channel outside 0 to 255. For example
        // A=255, R=255, G=0, B=0 gives opaque red.
        foreach (var key1 in colorKeys) {
            var baseAtt = _NODE_COLORS + key1 + A;
            var baseRed = _NODE_COLORS + key1 + R;
            var baseGreen = _NODE_COLORS + key1 + G;
            var baseBlue = _NODE_COLORS + key1 + B;
            int a = 0, r = 0, g = 0, b = 0;
            ((IPropertyStore)theme).Read(baseAtt, ref a, 0);
            ((IPropertyStore)theme).Read(baseRed, ref r, 0);
            ((IPropertyStore)theme).Read(baseGreen, ref g, 0);
            ((IPropertyStore)theme).Read(baseBlue, ref b, 0);
            _colors.Add(key1, Color.FromArgb(a, r, g, b));
        }
        _gradientDecorations = ThemeRegistry.LoadAll<IStateGradient>(theme, _NODE_HI_GRADIENTS, dict);

        _gradients = ThemeRegistry.LoadAll<IGradient>(theme, _NODE_GRADIENTS, dict);
    }

    /// <summary>
    /// Writes the theme in the layout the archive constructor reads and then serializes it to path;
    /// FileMode.Create replaces any existing file there.
    /// </summary>
    public void Save2(string path, byte[] key) {
        var theme = new ArchiveStore();
        var dict = new SaveContext();

        ((IPropertyStore)theme).Write(_NODE_NAME, _name);
        ((IPropertyStore)theme).Write(_NODE_IMAGES + Keys, _imageSchemes.Keys.ToArray());
        // Images with kept original bytes are written unchanged; the rest are encoded as PNG into
        // a memory stream, so a BMP loaded from config comes back as PNG.
        foreach (var key1 in _imageSchemes.Keys) {
            byte[] imageBytes;
            if (_formats.ContainsKey(key1)) {
                imageBytes = _formats[key1].Data;
            }
            else {
                var memStream = new System.IO.MemoryStream();
                _imageSchemes[key1].Save(memStream, System.Drawing.Imaging.ImageFormat.Png);
                imageBytes = memStream.ToArray();
            }

            ((IPropertyStore)theme).Write(_NODE_IMAGES + key1, imageBytes);

        }
        ThemeRegistry.SaveAll<IImageMap>(_imageSchemeDecorations, theme, _NODE_HI_IMAGES, dict);
        ThemeRegistry.SaveAll<IColorMap>(_colorSchemeDecorations, theme, _NODE_HI_COLORS, dict);

        ((IPropertyStore)theme).Write(_NODE_COLORS + Keys, _colors.Keys.ToArray());
        foreach (var key1 in _colors.Keys) {
            ((IPropertyStore)theme).Write(_NODE_COLORS + key1 + A, (int)_colors[key1].A);
            ((IPropertyStore)theme).Write(_NODE_COLORS + key1 + R, (int)_colors[key1].R);
            ((IPropertyStore)theme).Write(_NODE_COLORS + key1 + G, (int)_colors[key1].G);
            ((IPropertyStore)theme).Write(_NODE_COLORS + key1 + B, (int)_colors[key1].B);
        }
        ThemeRegistry.SaveAll<IStateGradient>(_gradientDecorations, theme, _NODE_HI_GRADIENTS, dict);
       
        ThemeRegistry.SaveAll<IGradient>(_gradients, theme, _NODE_GRADIENTS, dict);

        var outputStreamFile = new System.IO.FileStream(path, System.IO.FileMode.Create);
        var outputStream = new System.IO.BinaryWriter(outputStreamFile);
        outputStream.Write(theme.Serialize(true));
        outputStream.Close();
        outputStreamFile.Close();
    }

    /// <summary>
    /// Builds a theme from the binary archive at path; any exception from the constructor is
    /// rethrown to the caller.
    /// </summary>
    public static Theme FromBytes(string path, byte[] key) {
        try {
            return new Theme(path, key);
        }
        catch (System.Exception e) {
            throw e;
        }
    }

    /// <summary>
    /// Parses decimal, or hexadecimal after a lowercase "0x" prefix. "0xFF00FF00" parses as base 16
    /// to -16711936, which Color.FromArgb reads as opaque green; the same value written in decimal,
    /// 4278255360, overflows Int32 and throws. An uppercase "0X" goes to the decimal branch and
    /// throws FormatException.
    /// </summary>
    private int ParseNumber(string a) {
        if (!a.StartsWith("0x")) {
            return Convert.ToInt32(a);
        }
        return Convert.ToInt32(a.Substring(2), 16);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a state name not in Decorators, which aborts the surrounding
    /// load.
    /// </summary>
    private HighlightState GetState(string name) {
        return Decorators[name];
    }

    internal string Name {
        get { return _name; }
    }

    /// <summary>
    /// These properties return the live dictionaries, so changes made through them alter the theme
    /// and what Save2 writes.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, IColorMap> ColorMaps {
        get { return _colorSchemeDecorations; }
    }

    internal System.Collections.Generic.Dictionary<string, IGradient> Gradients {
        get { return _gradients; }
    }

    internal System.Collections.Generic.Dictionary<string, IStateGradient> GradientMaps {
        get { return _gradientDecorations; }
    }

    internal System.Collections.Generic.Dictionary<string, System.Drawing.Image> Images {
        get { return _imageSchemes; }
    }

    internal System.Collections.Generic.Dictionary<string, IImageMap> ImageMaps {
        get { return _imageSchemeDecorations; }
    }

    internal System.Collections.Generic.Dictionary<string, System.Drawing.Color> Colors {
        get { return _colors; }
    }

    /// <summary>
    /// Builds a theme from a config tree: "name" is required and every other section is optional.
    /// Sections load one after another, and the first failing entry aborts construction with no
    /// theme returned. Relative file paths are resolved against the directory of the config file.
    /// </summary>
    private Theme(string path) {
        // For a bare file name this is "", which the loaders take as no directory prefix.
        var directory = System.IO.Path.GetDirectoryName(path);
        var root = ConfigNode.Load(path);
        if (!root.TryGetValue("name", ref _name)) {
            throw new System.Exception("Name of theme not found.");
        }
        var images = root.Child("images");
        if (images != null) {
            LoadImages(images, directory);
        }
        var hiImages = root.Child("hi_images");
        if (hiImages != null) {
            LoadImageMaps(hiImages, directory);
        }
        var colors = root.Child("colors");
        if (colors != null) {
            LoadColors(colors);
        }
        var hiColors = root.Child("hi_colors");
        if (hiColors != null) {
            LoadColorMaps(hiColors);
        }
        var gradients = root.Child("gradients");
        if (gradients != null) {
            LoadGradients(gradients);
        }
        var hiGradients = root.Child("hi_gradients");
        if (hiGradients != null) {
            LoadGradientMaps(hiGradients);
        }
    }

    /// <summary>
    /// Loads a theme from a config file; any exception from the constructor is rethrown to the
    /// caller.
    /// </summary>
    public static Theme FromFile(string path) {
        try {
            return new Theme(path);
        }
        catch (System.Exception e) {
            throw e;
        }
    }

    /// <summary>
    /// Each key names an image whose value is a file path; keys without a value are skipped. With
    /// the config at "themes\a.cfg", the value "img/x.GIF" becomes "themes\img\x.GIF", matches
    /// ".gif" case-insensitively and goes through LoadImageFile, so its bytes are kept; any other
    /// extension is decoded through new Bitmap(file).
    /// </summary>
    private void LoadImages(ConfigNode node, string directory) {
        foreach (var key1 in node.GetKeys()) {
            string file = null;
            if (node.TryGetValue(key1, ref file)) {
                if (directory != "") {
                    file = directory + "\\" + file;
                }
                // Forward slashes are turned into backslashes after joining, so both separators
                // work in config values.
                file = file.Replace("/", "\\");
                var extension = "";
                System.Drawing.Image image;
                foreach (var candidate in FormatFromExtension.Keys) {
                    if (file.ToLowerInvariant().EndsWith(candidate)) {
                        extension = candidate;
                    }
                }
                image = extension != "" ? LoadImageFile(file, key1, FormatFromExtension[extension]) : new Bitmap(file);
                _imageSchemes.Add(key1, image);
            }
        }
    }

    private System.Drawing.Image LoadImageFile(string file, string key1, System.Drawing.Imaging.ImageFormat format) {
        using (var inputStreamFile = System.IO.File.Open(file, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
            // The whole file is kept as raw bytes for Save2 to write back unchanged. The image is
            // decoded from a memory stream over them that stays open, as GDI+ reads the stream
            // for as long as the image lives.
            var bytes = new byte[inputStreamFile.Length];
            inputStreamFile.Read(bytes, 0, bytes.Length);
            // Add throws ArgumentException if the key already has raw bytes, which happens when an
            // image name repeats.
            _formats.Add(key1, new RawImageData(format, bytes));
            var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(bytes));
            return image;
        }
    }

    /// <summary>
    /// Each child node is a map name whose entries pair a state name with an image file, using the
    /// same path rules as LoadImages. Unlike LoadImages, every file goes through Bitmap, so no
    /// original bytes are kept. A state without a value or with an unknown name aborts the load.
    /// </summary>
    private void LoadImageMaps(ConfigNode node, string directory) {
        foreach (var key1 in node.GetKeys()) {
            var child = node.Child(key1);
            var highlight = new ImageHighlight();
            foreach (var state in child.GetKeys()) {
                string file = null;
                if (child.TryGetValue(state, ref file)) {
                    if (directory != "") {
                        file = directory + "\\" + file;
                    }
                    file = file.Replace("/", "\\");
                    var bitmap = new Bitmap(file);
                    highlight[GetState(state)] = bitmap;
                }
                else {
                    throw new System.Exception("Failed to get image: " + key1 + ":" + state);
                }
            }
            _imageSchemeDecorations.Add(key1, highlight);
        }
    }

    /// <summary>
    /// Each value is a 32-bit ARGB number parsed by ParseNumber; keys without a value are skipped.
    /// The catch also covers Add, so a duplicate key is reported with the same "Failed to read
    /// color" message as a bad number.
    /// </summary>
    private void LoadColors(ConfigNode node) {
        foreach (var key1 in node.GetKeys()) {
            string value = null;
            if (node.TryGetValue(key1, ref value)) {
                try {
                    _colors.Add(key1, Color.FromArgb(ParseNumber(value)));
                }
                catch {
                    throw new System.Exception("Failed to read color: " + key1);
                }
            }
        }
    }

    /// <summary>
    /// Each child node is a map name whose entries pair a state name with an ARGB number. Unlike
    /// LoadColors, a value that cannot be parsed becomes pink instead of failing, but a missing
    /// value or an unknown state name, looked up outside the try, aborts the load.
    /// </summary>
    private void LoadColorMaps(ConfigNode node) {
        foreach (var key1 in node.GetKeys()) {
            var child = node.Child(key1);
            var table = new ColorMapTable();
            foreach (var state in child.GetKeys()) {
                string value = null;
                if (!child.TryGetValue(state, ref value)) {
                    throw new System.Exception("Failed to get color: " + key1 + ":" + state);
                }
                Color color;
                try {
                    color = Color.FromArgb(ParseNumber(value));
                }
                catch (System.Exception) {
                    color = Color.Pink;
                }
                table[GetState(state)] = color;
            }
            _colorSchemeDecorations.Add(key1, table);
        }
    }

    /// <summary>
    /// Each child node is a gradient whose keys are stop positions, parsed as invariant-culture
    /// doubles, and whose values are ARGB numbers. For example "0" mapped to 0xFF000000 and "1"
    /// mapped to 0xFFFFFFFF gives a black stop and a white stop. Stops are added in the order
    /// GetKeys returns them, with no sorting here.
    /// </summary>
    private void LoadGradients(ConfigNode node) {
        foreach (var key1 in node.GetKeys()) {
            var child = node.Child(key1);
            var stops = new System.Collections.Generic.List<Tuple<double, Color>>();
            foreach (var stop in child.GetKeys()) {
                string value = null;
                if (child.TryGetValue(stop, ref value)) {
                    stops.Add(new Tuple<double, Color>(Convert.ToDouble(stop, System.Globalization.CultureInfo.InvariantCulture), Color.FromArgb(ParseNumber(value))));
                }
                else {
                    throw new System.Exception("Failed to get color: " + key1 + ":" + stop);
                }
            }
            _gradients.Add(key1, new GradientStops(stops));
        }
    }

    /// <summary>
    /// Three levels deep: map name, then state name, then stop position mapped to an ARGB number.
    /// Each state gets its own stop list, built the same way as in LoadGradients.
    /// </summary>
    private void LoadGradientMaps(ConfigNode node) {
        foreach (var key1 in node.GetKeys()) {
            var model = new HighlightGradientModel();
            var child = node.Child(key1);
            foreach (var state in child.GetKeys()) {
                var stopsNode = child.Child(state);
                var stops = new System.Collections.Generic.List<Tuple<double, Color>>();
                foreach (var stop in stopsNode.GetKeys()) {
                    string value = null;
                    if (stopsNode.TryGetValue(stop, ref value)) {
                        stops.Add(new Tuple<double, Color>(Convert.ToDouble(stop, System.Globalization.CultureInfo.InvariantCulture), Color.FromArgb(ParseNumber(value))));
                    }
                    else {
                        throw new System.Exception("Failed to get color: " + key1 + ":" + state + ":" + stop);
                    }
                }
                model[GetState(state)] = new GradientStops(stops);
            }
            _gradientDecorations.Add(key1, model);
        }
    }

    /// <summary>
    /// Pairs an image format with the exact bytes the image was read from, for Save2 to write back.
    /// </summary>
    private class RawImageData {
        public RawImageData(System.Drawing.Imaging.ImageFormat k, byte[] l) {
            Format = k;
            Data = l;
        }

        public System.Drawing.Imaging.ImageFormat Format { get; private set; }

        public byte[] Data { get; private set; }
    }
}

/// <summary>
/// Color style whose state map is built on first read of ColorMap as a highlight decorator with a
/// no-op strategy; SetColor discards the cached map, so the next read rebuilds it with the new
/// color.
/// </summary>
internal class LazyColorStyle : IStyle {
    internal LazyColorStyle(System.Drawing.Color value) {
        _color = value;
        _size = new SizeCounter();
    }

    public long Size {
        get { return (long)_size; }
    }

    public System.Drawing.Color Color {
        get { return _color; }
    }

    public IColorMap ColorMap {
        get { return _colorMap = (_colorMap != null) ? _colorMap : new ColorHighlightDecorator(_color, new NoHighlightStrategy()); }
    }

    private readonly SizeCounter _size;
    private ColorHighlightDecorator _colorMap;
    private System.Drawing.Color _color;

    internal void SetColor(System.Drawing.Color value) {
        _color = value;
        _colorMap = null;
    }
}

/// <summary>
/// Style for one position on a shared gradient style. Color samples the source's Gradient again on
/// every read, whereas ColorMap is built once, here, from the HighlightGradient the source returns
/// at construction, so a later SetGradient on the source changes Color but not ColorMap. Size comes
/// from the source style.
/// </summary>
public class GradientStyle : IStyle {
    public GradientStyle(IGradientStyle x, double p) {
        _style = x;
        _position = p;
        _colorMap = new GradientColorMap(_style.HighlightGradient, p);

    }

    public System.Drawing.Color Color {
        get { return _style.Gradient.SampleColor(_position); }
    }

    public long Size {
        get { return _style.Size; }
    }

    public IColorMap ColorMap {
        get { return _colorMap; }
    }

    private readonly double _position;
    private readonly IGradientStyle _style;
    private readonly IColorMap _colorMap;
}

/// <summary>
/// Gradient style whose state gradient is created on first read of HighlightGradient, wrapping the
/// plain gradient in a decorator with a no-op strategy; SetGradient discards it so the next read
/// wraps the new gradient.
/// </summary>
internal class GradientSourceStyle : IGradientStyle {
    internal GradientSourceStyle(IGradient x) {
        _gradient = x;
        _size = new SizeCounter();
    }

    public long Size {
        get { return (long)_size; }
    }

    public IGradient Gradient {
        get { return _gradient; }
    }

    public IStateGradient HighlightGradient {
        get { return _highlightGradient = (_highlightGradient != null) ? _highlightGradient : new GradientHighlightDecorator(_gradient, new NoHighlightStrategy()); }
    }

    private SizeCounter _size;
    private GradientHighlightDecorator _highlightGradient;
    private IGradient _gradient;

    internal void SetGradient(IGradient value) {
        _gradient = value;
        _highlightGradient = null;
    }
}

/// <summary>
/// Color style driven entirely by a state map: Color is the map's None entry, read on each access,
/// so SetColorMap takes effect at once with nothing cached.
/// </summary>
internal class ColorBrushStyle : IStyle {
    internal ColorBrushStyle(IColorMap value) {
        _colorMap = value;
        _size = new SizeCounter();
    }

    public long Size {
        get { return (long)_size; }
    }

    public void SetColorMap(IColorMap value) {
        _colorMap = value;
    }

    public System.Drawing.Color Color {
        get { return _colorMap[HighlightState.None]; }
    }

    public IColorMap ColorMap {
        get { return _colorMap; }
    }

    private readonly SizeCounter _size;
    private IColorMap _colorMap;
}

/// <summary>
/// Gradient style that takes its source the other way round from GradientSourceStyle: the state
/// gradient is given, and the plain Gradient is an adapter created on first read. SetGradientMap
/// discards the adapter so the next read wraps the new map.
/// </summary>
internal class GradientHighlightStyle : IGradientStyle {
    internal GradientHighlightStyle(IStateGradient value) {
        _gradientMap = value;
        _size = new SizeCounter();
    }

    public long Size {
        get { return (long)_size; }
    }

    public void SetGradientMap(IStateGradient value) {
        _gradientMap = value;
        _gradient = null;
    }

    public IGradient Gradient {
        get { return _gradient = (_gradient != null) ? _gradient : new GradientStrategyAdapter(_gradientMap); }
    }

    public IStateGradient HighlightGradient {
        get { return _gradientMap; }
    }

    private readonly SizeCounter _size;
    private IStateGradient _gradientMap;
    private GradientStrategyAdapter _gradient;

    /// <summary>
    /// Presents a state gradient as a plain gradient by always using the None state. Persistence
    /// members do nothing, and TypeName and Id are null.
    /// </summary>
    private class GradientStrategyAdapter : IGradient {
        public GradientStrategyAdapter(IStateGradient a) {
            _gradientMap = a;
        }

        public System.Drawing.Color SampleColor(double p) {
            return _gradientMap.ColorAt(HighlightState.None, p);
        }

        public StatisticsBlock Id {
            get { return null; }
        }

        public void Save(IPropertyStore c, StoreKey n, SaveContext r) {
        }

        public void Load(IPropertyStore c, StoreKey n, LoadContext x) {
        }

        public string TypeName {
            get { return null; }
        }

        public ElementInfo Metadata {
            get { return default(ElementInfo); }
        }

        private readonly IStateGradient _gradientMap;
    }
}

/// <summary>
/// Image style driven by a state map: Image is the map's None entry, read on each access, so
/// SetImageMap takes effect at once.
/// </summary>
internal class ImageStyleBrush : IImageStyle {
    internal ImageStyleBrush(IImageMap value) {
        _imageMap = value;
        _size = new SizeCounter();
    }

    public long Size {
        get { return (long)_size; }
    }

    public void SetImageMap(IImageMap value) {
        _imageMap = value;
    }

    public System.Drawing.Image Image {
        get { return _imageMap[HighlightState.None]; }
    }

    public IImageMap ImageMap {
        get { return _imageMap; }
    }

    private readonly SizeCounter _size;
    private IImageMap _imageMap;
}

/// <summary>
/// Image style around one image; ImageMap is created on first read as a single-image highlight with
/// a no-op strategy, and SetImage discards it so the next read uses the new image.
/// </summary>
internal class ImageStyle : IImageStyle {
    internal ImageStyle(System.Drawing.Image value) {
        _image = value;
        _size = new SizeCounter();
    }

    public long Size {
        get { return (long)_size; }
    }

    public System.Drawing.Image Image {
        get { return _image; }
    }

    public IImageMap ImageMap {
        get { return _imageMap = (_imageMap != null) ? _imageMap : new ImageHighlightMap(_image, new NoHighlightStrategy()); }
    }

    private readonly SizeCounter _size;
    private System.Drawing.Image _image;
    private ImageHighlightMap _imageMap;

    internal void SetImage(System.Drawing.Image value) {
        _image = value;
        _imageMap = null;
    }
}
