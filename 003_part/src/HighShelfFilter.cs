/*
 * Wraps an SHOShelfFilter as an editable equalizer band. Setters for filter parameters adjust the
 * input and write it into the wrapped filter, while the flag and label setters update private
 * fields. Each setter raises PropertyChanged when the incoming value differs from the current one.
 * MagnitudeDb and MagnitudeDbRounded read the wrapped filter's response at one frequency. Save
 * writes each field and then the filter under keys built from one section name, and Load reads
 * them back in the same order, replacing the filter object. RegisterModel hands CreateInstance to
 * PersistenceHelper under the name and version that TypeName and Version report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// High-shelf band. Frequency and gain are clamped, Q is fixed at 1, and there is no slope.
/// Settings persist through Load and Save.
/// </summary>
public class HighShelfFilter : IFilterBand2, IMagnitudeResponse, IFilterBandSettings, IPersistableObject, IIdentifiable, IStateful, ISaveable
{
    private const string THEME_COLOR_NAME = "_themeColor";
    private const string THEME_COLOR_DARK_NAME = "_themeColorDark";
    private const string SHORT_LABEL_NAME = "_shortLabel";
    private const string SLOPE_LIST_NAME = "_slopeList";
    private const string BYPASS_NAME = "_bypass";
    private const string SOLO_NAME = "_solo";
    private const string ACTIVE_NAME = "_active";
    private const string SELECTED_NAME = "_selected";
    private const string FILTER_NAME = "_filter";

    private bool isActive;
    private bool isBypassed;
    private bool isSelected;
    private string themeColor;
    private bool isSoloed;
    private string themeColorDark;
    private string shortLabel;
    private readonly ObjectIdentity iD = new ObjectIdentity();
    /// <summary>
    /// Read by Load and written by Save under the _slopeList key, but not returned by SlopeList.
    /// </summary>
    private readonly List<double> slopeList = new List<double>();
    /// <summary>
    /// Load replaces this object outright, so references obtained earlier through Response keep
    /// pointing at the previous filter.
    /// </summary>
    private SHOShelfFilter filter = new SHOShelfFilter();

    /// <summary>
    /// Also the key passed to PersistenceHelper.Register, so TypeName and the registration always
    /// agree.
    /// </summary>
    private static readonly string _saveClassName = "BRASATRA.GUI.VirtualEQ.Model.HighShelfFilter";
    private static readonly SchemaVersion _saveClassVersion = new SchemaVersion(1, 0);

    public event PropertyChangedEventHandler PropertyChanged;

    public FilterCore Response
    {
        get
        {
            return filter;
        }
    }

    public double MagnitudeDb(double frequency)
    {
        // Converts the linear magnitude to decibels. A magnitude of 2 gives about 6.02 dB, 0.5
        // gives about -6.02 dB, and 0 gives negative infinity.
        return 20 * Math.Log10(filter.Response(frequency).Magnitude);
    }

    public double MagnitudeDbRounded(double frequency, int digits)
    {
        // Math.Round here rounds midpoints to even, so 0.125 with two digits becomes 0.12.
        return Math.Round(MagnitudeDb(frequency), digits);
    }

    public string ThemeColor
    {
        get
        {
            return themeColor;
        }

        set
        {
            if (themeColor != value)
            {
                themeColor = value;
                NotifyPropertyChanged("ThemeColor");
            }
        }
    }

    public string ThemeColorDark
    {
        get
        {
            return themeColorDark;
        }

        set
        {
            if (themeColorDark != value)
            {
                themeColorDark = value;
                NotifyPropertyChanged("ThemeColorDark");
            }
        }
    }

    public string ThemeColorWithAlpha
    {
        get
        {
            // Appends the suffix to the color name. A null ThemeColor yields just "Alpha".
            return ThemeColor + "Alpha";
        }
    }

    public string ShortLabel
    {
        get
        {
            return shortLabel;
        }

        set
        {
            if (shortLabel != value)
            {
                shortLabel = value;
                NotifyPropertyChanged("ShortLabel");
            }
        }
    }

    public ObjectIdentity Id
    {
        get { return iD; }
    }

    public string TypeName
    {
        get 
        { 
            return _saveClassName;
        }
    }

    public SchemaVersion Version
    {
        get 
        { 
            return _saveClassVersion;
        }
    }

    public FilterType Kind
    {
        get
        {
            return FilterType.HighShelf;
        }
    }

    public double Frequency
    {
        get
        {
            return filter.Frequency;
        }

        set
        {
            // The comparison uses the raw input before clamping and rounding. So setting 30000
            // while the band already sits at 22400 still assigns 22400 and raises Frequency again.
            bool change = filter.Frequency != value;
            // Clamps to the range 22 to 22400 and then rounds to four decimals. For example, 10
            // becomes 22 and 1000.123456 becomes 1000.1235.
            value = value < 22.0 ? 22.0 : value > 22400 ? 22400.0 : value;
            value = Math.Round(value, 4);
            if (change)
            {
                filter.Frequency = value;
                NotifyPropertyChanged("Frequency");
            }
        }
    }

    public bool HasFrequency
    {
        get
        {
            return true;
        }
    }

    public double Offset
    {
        get
        {
            return filter.Gain.DB;
        }

        set
        {
            // As with Frequency, change is decided from the unclamped input.
            bool change = filter.Gain.DB != value;
            // Clamps to ±30 dB and rounds to two decimals, so -45 becomes -30 and 3.14159 becomes
            // 3.14.
            value = value < -30.0 ? -30.0 : value > 30.0 ? 30.0 : value;
            value = Math.Round(value, 2);
            if (change)
            {
                filter.Gain = new Decibels(value);
                // Listeners must watch for Gain, because no Offset notification is raised.
                NotifyPropertyChanged("Gain");
            }
        }
    }

    public bool HasSlope
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Shelves have no slope. HasSlope is false, SlopeList is null, and assignments are discarded.
    /// </summary>
    public IEnumerable<double> SlopeList
    {
        get
        {
            return null;
        }

        set
        {
        }
    }

    /// <summary>
    /// Always 0, and assignments are ignored, matching the null SlopeList.
    /// </summary>
    public int SelectedSlopeIndex
    {
        get
        {
            return 0;
        }

        set
        {
        }
    }

    public bool IsPeaking
    {
        get
        {
            return false;
        }
    }

    public double QFactor
    {
        get
        {
            return 1;
        }

        set
        {
        }
    }

    public bool Bypass
    {
        get
        {
            return isBypassed;
        }

        set
        {
            // Flag setters raise their notification only on a real change, so assigning the
            // current value is silent.
            if (isBypassed != value)
            {
                isBypassed = value;
                NotifyPropertyChanged("Bypass");
            }
        }
    }

    public bool Solo
    {
        get
        {
            return isSoloed;
        }

        set
        {
            if (isSoloed != value)
            {
                isSoloed = value;
                NotifyPropertyChanged("Solo");
            }
        }
    }

    public bool Active
    {
        get
        {
            return isActive;
        }

        set
        {
            if (isActive != value)
            {
                isActive = value;
                NotifyPropertyChanged("Active");
            }
        }
    }

    public bool Selected
    {
        get
        {
            return isSelected;
        }

        set
        {
            if (isSelected != value)
            {
                isSelected = value;
                NotifyPropertyChanged("Selected");
            }
        }
    }

    public void NotifyGainChanged()
    {
        // Raises the same Gain notification as the Offset setter without changing any value.
        NotifyPropertyChanged("Gain");
    }

    /// <summary>
    /// Each key is sectionName plus a suffix, and the suffixes must match the ones Save uses.
    /// Missing entries fall back to the defaults given here: Active comes back true, the other
    /// flags false, and the strings empty.
    /// </summary>
    public void Load(IPropertyStore reader, StoreKey sectionName, LoadContext restorer)
    {
        // Values go straight into the backing fields and bypass the setters. As a result, no
        // PropertyChanged is raised and no clamping applies.
        reader.ReadSection(sectionName + THEME_COLOR_NAME, ref themeColor, "");
        reader.ReadSection(sectionName + THEME_COLOR_DARK_NAME, ref themeColorDark, "");
        reader.ReadSection(sectionName + SHORT_LABEL_NAME, ref shortLabel, "");
        reader.ReadSection(
            sectionName + SLOPE_LIST_NAME, slopeList, new List<double>());
        reader.ReadSection(sectionName + BYPASS_NAME, ref isBypassed, false);
        reader.ReadSection(sectionName + SOLO_NAME, ref isSoloed, false);
        // A band created by CreateInstance starts with Active false until it is loaded or set.
        reader.ReadSection(sectionName + ACTIVE_NAME, ref isActive, true);
        reader.ReadSection(sectionName + SELECTED_NAME, ref isSelected, false);

        // The cast throws InvalidCastException if the stored object is not an SHOShelfFilter. By
        // then the fields above have already been overwritten.
        filter = (SHOShelfFilter)PersistenceHelper.Reload(reader, sectionName + FILTER_NAME, restorer);
    }

    public void Save(IPropertyStore writer, StoreKey sectionName, SaveContext idManager)
    {
        writer.WriteSection(sectionName + THEME_COLOR_NAME, themeColor);
        writer.WriteSection(sectionName + THEME_COLOR_DARK_NAME, themeColorDark);
        writer.WriteSection(sectionName + SHORT_LABEL_NAME, shortLabel);
        writer.WriteSection(sectionName + SLOPE_LIST_NAME, slopeList);
        writer.WriteSection(sectionName + BYPASS_NAME, isBypassed);
        writer.WriteSection(sectionName + SOLO_NAME, isSoloed);
        writer.WriteSection(sectionName + ACTIVE_NAME, isActive);
        writer.WriteSection(sectionName + SELECTED_NAME, isSelected);

        // The filter is saved through PersistenceHelper with idManager rather than as a plain
        // value. Load reads it back with Reload under the same key.
        PersistenceHelper.Save(filter, writer, sectionName + FILTER_NAME, idManager);
    }

    private void NotifyPropertyChanged(String info)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
    }

    internal static void RegisterModel()
    {
        // Called from ModelRegistry.EnsureRegistered alongside the other band types.
        PersistenceHelper.Register(_saveClassName, _saveClassVersion, new ObjectFactory(CreateInstance));
    }

    private static IPersistableObject CreateInstance()
    {
        // Returns a band with default fields: all flags false, null strings and a new
        // SHOShelfFilter.
        return new HighShelfFilter();
    }
}
