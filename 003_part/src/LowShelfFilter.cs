/*
 * Presents an SLOShelfFilter as an editable, persistable low-shelf band. Frequency and Offset
 * clamp and round their input before writing it to the wrapped filter, while labels, colors and
 * flags live in private fields. Setters raise PropertyChanged when the input differs from the
 * stored value. Slope and Q are fixed: SlopeList is null, HasSlope is false, SelectedSlopeIndex
 * stays 0 and QFactor reads 1. Save writes the fields and then the filter under keys derived from
 * one section name, and Load reads the same keys back and replaces the filter. RegisterModel hands
 * CreateInstance to PersistenceHelper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class LowShelfFilter : IFilterBand2, IMagnitudeResponse, IFilterBandSettings, IPersistableObject, IIdentifiable, IStateful, ISaveable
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

    private string shortLabel;
    private bool isActive;
    private bool isBypassed;
    private bool isSelected;
    private bool isSoloed;
    private string themeColor;
    private string themeColorDark;
    private readonly List<double> slopeList = new List<double>();
    /// <summary>
    /// Load swaps in a new object, so any FilterCore taken from Response before a Load is detached
    /// from this band.
    /// </summary>
    private SLOShelfFilter filter = new SLOShelfFilter();
    private readonly ObjectIdentity iD = new ObjectIdentity();

    /// <summary>
    /// TypeName and RegisterModel both read this field, so the reported type name and the
    /// registration key cannot drift apart.
    /// </summary>
    private static readonly string _saveClassName = "BRASATRA.GUI.VirtualEQ.Model.LowShelfFilter";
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
        // Decibels from linear magnitude via 20·log10. A magnitude of 1 gives 0 dB, 10 gives 20
        // dB, and 0 gives negative infinity.
        return 20 * Math.Log10(filter.Response(frequency).Magnitude);
    }

    public double MagnitudeDbRounded(double frequency, int digits)
    {
        // Midpoints round to even, so 2.5 with zero digits gives 2.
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
            // Plain string concatenation. With ThemeColor null, the result is "Alpha".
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
            return FilterType.LowShelf;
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
            // change compares the unadjusted input. So a value that clamps to the current
            // frequency, such as 50000 when already at 22400, still reassigns it and raises
            // Frequency.
            bool change = filter.Frequency != value;
            // The range is 22 to 22400, then four decimals: 5 becomes 22, and 440.00004 becomes
            // 440.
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
            // The same raw-input comparison applies, so -40 while already at -30 reassigns -30 and
            // notifies.
            bool change = filter.Gain.DB != value;
            // Uses a ±30 dB range and two decimals, so 99 becomes 30 and -7.777 becomes -7.78.
            value = value < -30.0 ? -30.0 : value > 30.0 ? 30.0 : value;
            value = Math.Round(value, 2);
            if (change)
            {
                filter.Gain = new Decibels(value);
                // Raised as Gain, the same name NotifyGainChanged uses. Nothing is raised under
                // Offset.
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
    /// Always null with a no-op setter. slopeList is persisted but is not exposed here.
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
    /// Fixed at 0, and assignments are ignored.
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
            // Reports 1 without consulting the wrapped filter, and the setter discards input.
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
            // Each flag setter is silent when assigned its current value.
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
        // Raises Gain without touching the filter.
        NotifyPropertyChanged("Gain");
    }

    /// <summary>
    /// Keys are sectionName plus the suffix constants and must match Save. Absent entries use
    /// the defaults here, with Active true and the remaining flags false.
    /// </summary>
    public void Load(IPropertyStore reader, StoreKey sectionName, LoadContext restorer)
    {
        // Reading into the backing fields skips the setters. So loaded values are neither clamped
        // nor announced through PropertyChanged.
        reader.ReadSection(sectionName + THEME_COLOR_NAME, ref themeColor, "");
        reader.ReadSection(sectionName + THEME_COLOR_DARK_NAME, ref themeColorDark, "");
        reader.ReadSection(sectionName + SHORT_LABEL_NAME, ref shortLabel, "");
        reader.ReadSection(
            sectionName + SLOPE_LIST_NAME, slopeList, new List<double>());
        reader.ReadSection(sectionName + BYPASS_NAME, ref isBypassed, false);
        reader.ReadSection(sectionName + SOLO_NAME, ref isSoloed, false);
        // A new instance from CreateInstance has Active false until a Load or the setter changes
        // it.
        reader.ReadSection(sectionName + ACTIVE_NAME, ref isActive, true);
        reader.ReadSection(sectionName + SELECTED_NAME, ref isSelected, false);

        // An object of any other type in the store makes this cast throw, after the fields above
        // have already been overwritten.
        filter = (SLOShelfFilter)PersistenceHelper.Reload(reader, sectionName + FILTER_NAME, restorer);
    }

    public void Save(IPropertyStore writer, StoreKey sectionName, SaveContext idManager)
    {
        writer.WriteSection(sectionName + THEME_COLOR_NAME, themeColor);
        writer.WriteSection(sectionName + THEME_COLOR_DARK_NAME, themeColorDark);
        writer.WriteSection(sectionName + SHORT_LABEL_NAME, shortLabel);
        // List<double> implements ICollection<double>, so this as-cast only changes the static
        // type handed to WriteSection and never yields null.
        writer.WriteSection(sectionName + SLOPE_LIST_NAME, slopeList as ICollection<double>);
        writer.WriteSection(sectionName + BYPASS_NAME, isBypassed);
        writer.WriteSection(sectionName + SOLO_NAME, isSoloed);
        writer.WriteSection(sectionName + ACTIVE_NAME, isActive);
        writer.WriteSection(sectionName + SELECTED_NAME, isSelected);

        // Written last through PersistenceHelper with idManager, under the key that Load passes to
        // Reload.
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
        // Invoked by ModelRegistry.EnsureRegistered.
        PersistenceHelper.Register(_saveClassName, _saveClassVersion, new ObjectFactory(CreateInstance));
    }

    private static IPersistableObject CreateInstance()
    {
        // Yields a band with every flag false, null strings and a fresh SLOShelfFilter.
        return new LowShelfFilter();
    }
}
