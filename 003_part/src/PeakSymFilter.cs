/*
 * Exposes an SSymFilter as an editable, persistable peaking band whose frequency, gain and Q all
 * live in the wrapped filter. Frequency and Offset clamp and round their input, and QFactor clamps
 * it to a fixed range. The remaining setters store labels, colors and flags in private fields,
 * each raising PropertyChanged when the value changes. MagnitudeDb reads the filter's response at
 * a frequency. Save and Load move the fields and then the filter through a property store under
 * keys that share one section name. RegisterModel ties CreateInstance to the persisted type name
 * and version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class PeakSymFilter : IFilterBand2, IMagnitudeResponse, IFilterBandSettings, IPersistableObject, IIdentifiable, IStateful, ISaveable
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
    private bool isSoloed;

    private string themeColor;
    private string themeColorDark;
    private string shortLabel;

    private readonly ObjectIdentity iD = new ObjectIdentity();
    private readonly List<double> slopeList = new List<double>();
    /// <summary>
    /// Load replaces this object, so a FilterCore fetched from Response beforehand no longer
    /// belongs to the band.
    /// </summary>
    private SSymFilter filter = new SSymFilter();

    /// <summary>
    /// Bounds for QFactor. Unlike Frequency and Offset, Q is clamped but not rounded.
    /// </summary>
    private const double MAX_Q_FACTOR = 10.0;
    private const double MIN_Q_FACTOR = 0.1;

    /// <summary>
    /// Shared by TypeName and RegisterModel, which keeps the reported name and the factory key
    /// identical.
    /// </summary>
    private static readonly string _saveClassName = "BRASATRA.GUI.VirtualEQ.Model.PeakSymFilter";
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
        // 20·log10 of the linear magnitude: 4 gives about 12.04 dB, 1 gives 0 dB, and 0 gives
        // negative infinity.
        return 20 * Math.Log10(filter.Response(frequency).Magnitude);
    }

    public double MagnitudeDbRounded(double frequency, int digits)
    {
        // Math.Round uses round-half-to-even, so with zero digits 1.5 gives 2 and 0.5 gives 0.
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
            // Appends the suffix to ThemeColor. A null ThemeColor concatenates as empty, giving
            // "Alpha".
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
            return FilterType.Peak;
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
            // Decided on the raw input, so assigning 30000 to a band already at 22400 still
            // reassigns 22400 and notifies.
            bool change = filter.Frequency != value;
            // Clamped to the range 22 to 22400, then rounded to four decimals, so 15 becomes 22.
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
            // Also compared before clamping, so 50 on a band at +30 dB reassigns 30 and notifies.
            bool change = filter.Gain.DB != value;
            // Clamped to ±30 dB, then rounded to two decimals, so 2.468 becomes 2.47.
            value = value < -30.0 ? -30.0 : value > 30.0 ? 30.0 : value;
            value = Math.Round(value, 2);
            if (change)
            {
                filter.Gain = new Decibels(value);
                // The event name is Gain, shared with NotifyGainChanged. No Offset notification is
                // raised.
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
    /// Peaking bands have no slope. SlopeList is null and SelectedSlopeIndex is 0, and both setters discard
    /// input.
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
            return true;
        }
    }

    public double QFactor
    {
        get
        {
            return filter.QFactor;
        }

        set
        {
            // change records that clamping happened. A clamped value is therefore written and
            // announced even when the filter already holds that limit: setting 15 at Q 10
            // reassigns 10 and raises QFactor.
            bool change = false;
            if (value > MAX_Q_FACTOR)
            {
                value = MAX_Q_FACTOR;
                change = true;
            }

            // Checked after the upper bound, so 0.05 becomes 0.1 and 100 becomes 10. In-range
            // values such as 2.5 pass unchanged.
            if (value < MIN_Q_FACTOR)
            {
                value = MIN_Q_FACTOR;
                change = true;
            }
            // An in-range value equal to the current Q, such as 2.5 at 2.5, changes nothing and
            // raises no event.
            if (filter.QFactor != value || change)
            {
                filter.QFactor = value;
                NotifyPropertyChanged("QFactor");
            }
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
            // Flag setters fire only on a real change, so repeating the current value is silent.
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
        // Raises Gain without modifying the filter or the Offset value.
        NotifyPropertyChanged("Gain");
    }

    /// <summary>
    /// Keys combine sectionName with the suffix constants and must match Save. Missing
    /// entries fall back to these defaults: Active true, the other flags false.
    /// </summary>
    public void Load(IPropertyStore reader, StoreKey sectionName, LoadContext restorer)
    {
        // Writing straight into the fields bypasses the setters, so no clamping and no
        // PropertyChanged happen during Load.
        reader.ReadSection(sectionName + THEME_COLOR_NAME, ref themeColor, "");
        reader.ReadSection(sectionName + THEME_COLOR_DARK_NAME, ref themeColorDark, "");
        reader.ReadSection(sectionName + SHORT_LABEL_NAME, ref shortLabel, "");
        reader.ReadSection(
            sectionName + SLOPE_LIST_NAME, slopeList, new List<double>());
        reader.ReadSection(sectionName + BYPASS_NAME, ref isBypassed, false);
        reader.ReadSection(sectionName + SOLO_NAME, ref isSoloed, false);
        // A band from CreateInstance has Active false until it is loaded or set.
        reader.ReadSection(sectionName + ACTIVE_NAME, ref isActive, true);
        reader.ReadSection(sectionName + SELECTED_NAME, ref isSelected, false);

        // Throws InvalidCastException if the stored object is not an SSymFilter. By that point the
        // fields above are already replaced.
        filter = (SSymFilter)PersistenceHelper.Reload(reader, sectionName + FILTER_NAME, restorer);
    }

    public void Save(IPropertyStore writer, StoreKey sectionName, SaveContext idManager)
    {
        writer.WriteSection(sectionName + THEME_COLOR_NAME, themeColor);
        writer.WriteSection(sectionName + THEME_COLOR_DARK_NAME, themeColorDark);
        writer.WriteSection(sectionName + SHORT_LABEL_NAME, shortLabel);
        // slopeList is persisted even though SlopeList does not return it. Load reads the same key
        // back into it.
        writer.WriteSection(sectionName + SLOPE_LIST_NAME, slopeList);
        writer.WriteSection(sectionName + BYPASS_NAME, isBypassed);
        writer.WriteSection(sectionName + SOLO_NAME, isSoloed);
        writer.WriteSection(sectionName + ACTIVE_NAME, isActive);
        writer.WriteSection(sectionName + SELECTED_NAME, isSelected);

        // Saved last via PersistenceHelper with idManager, under the key that Load hands to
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
        // Called from ModelRegistry.EnsureRegistered with the other model types.
        PersistenceHelper.Register(_saveClassName, _saveClassVersion, new ObjectFactory(CreateInstance));
    }

    private static IPersistableObject CreateInstance()
    {
        // A new band has all flags false, null strings and a default SSymFilter.
        return new PeakSymFilter();
    }
}
