/*
 * Implements the high-pass equalizer band by wrapping a HighPassModel. Frequency and slope are
 * bindable settings that write straight into that model, and each accepted change is reported
 * through PropertyChanged, which FilterBank listens to. Gain and Q are fixed, so their setters
 * ignore input and HasGain and HasQFactor report false. Colors, label, slope list and the bypass,
 * solo, active and selected flags are plain fields that Load and Save persist with the model under
 * keys built from one section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;

public class HighPassFilter : IFilterBand2, IMagnitudeResponse, IFilterBandSettings, IPersistableObject, IIdentifiable, IStateful, ISaveable
{
    private const string ThemeColorKey = "_themeColor";
    private const string ThemeColorDarkKey = "_themeColorDark";
    private const string ShortLabelKey = "_shortLabel";
    private const string SlopeListKey = "_slopeList";
    private const string BypassKey = "_bypass";
    private const string SoloKey = "_solo";
    private const string ActiveKey = "_active";
    private const string SelectedKey = "_selected";
    private const string FilterKey = "_filter";
    /// <summary>
    /// The Frequency setter clamps to this range in Hz.
    /// </summary>
    private const double MinFreq = 22;
    private const double MaxFreq = 22400;

    /// <summary>
    /// RegisterFactory registers the creator under this name and version.
    /// </summary>
    private static readonly string TypeIdentifier = "BRASATRA.GUI.VirtualEQ.Model.ButterworthHighPassFilter";
    private static readonly SchemaVersion TypeVersion = new SchemaVersion(1, 0);

    private readonly ObjectIdentity _id = new ObjectIdentity();
    /// <summary>
    /// Response hands this model to FilterBank, and Load replaces it with the stored instance.
    /// </summary>
    private HighPassModel _filter = new HighPassModel();
    private List<double> _slopeList = new List<double>();
    private string _themeColor;
    private string _themeColorDark;
    private string _shortLabel;
    private bool _bypass;
    private bool _solo;
    private bool _active;
    private bool _selected;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Calculates the gain at frequency distFreq in the transfer function
    /// given by the calculated filter coefficients.
    /// </summary>
    /// <param name="distFreq">Frequency (Hz)</param>
    /// <returns>Gain (dB)</returns>
    public double MagnitudeDb(double distFreq)
    {
        return 20 * Math.Log10(_filter.GetResponse(distFreq).Magnitude);
    }

    public double MagnitudeDbRounded(double distFreq, int digits)
    {
        // Rounds the dB value, so -3.0103 with digits 1 gives -3.0.
        return Math.Round(this.MagnitudeDb(distFreq), digits);
    }

    public FilterCore Response
    {
        get { return _filter; }
    }


    public string ThemeColor
    {
        get { return _themeColor; }
        set
        {
            if (_themeColor != value)
            {
                _themeColor = value;
                OnPropertyChanged(nameof(ThemeColor));
            }
        }
    }

    public string ThemeColorDark
    {
        get { return _themeColorDark; }
        set
        {
            if (_themeColorDark != value)
            {
                _themeColorDark = value;
                OnPropertyChanged(nameof(ThemeColorDark));
            }
        }
    }

    public string ThemeColorAlpha
    {
        // Appends "Alpha" to ThemeColor, so "Red" gives "RedAlpha"; changing ThemeColor raises no
        // event for this property.
        get { return ThemeColor + "Alpha"; }
    }


    public string ShortLabel
    {
        get { return _shortLabel; }
        set
        {
            if (_shortLabel != value)
            {
                _shortLabel = value;
                OnPropertyChanged(nameof(ShortLabel));
            }
        }
    }

    public FilterType Kind
    {
        get { return FilterType.HighPass; }
    }

    public double Frequency
    {
        get { return _filter.Frequency; }
        set
        {
            // The incoming value is compared first, then clamped to 22 to 22400 and rounded to
            // four decimals. So 10 is stored as 22, 30000 as 22400, and 1000.123456 as 1000.1235.
            bool sameValue = _filter.Frequency == value;
            value = value < MinFreq ? MinFreq : value > MaxFreq ? MaxFreq : value;
            value = Math.Round(value, 4);
            if (sameValue) return;
            _filter.Frequency = value;
            OnPropertyChanged(nameof(Frequency));
        }
    }

    public bool HasGain
    {
        get { return false; }
    }

    public double Offset
    {
        // Always 0, and assignments are ignored; FilterBank still copies it into snapshots as the
        // band's gain.
        get { return 0.0; }
        set { return; }
    }

    public bool HasSlopes
    {
        get { return true; }
    }

    public System.Collections.Generic.IEnumerable<double> SlopeList
    {
        get { return _slopeList; }
        set
        {
            // Copies the incoming sequence, so later edits to the caller's list do not show here.
            // There is no equality check, so every assignment raises the event.
            _slopeList = new List<double>(value);
            OnPropertyChanged(nameof(SlopeList));
        }
    }

    public int SelectedSlopeIndex
    {
        // The model slope is one-based and the index zero-based: slope 2 reads as index 1, and
        // setting index 3 stores slope 4.
        get { return _filter.Slope - 1; }
        set
        {
            if (_filter.Slope - 1 == value) return;
            _filter.Slope = value + 1;
            OnPropertyChanged(nameof(SelectedSlopeIndex));
        }
    }

    public bool HasQFactor
    {
        get { return false; }
    }

    public double QFactor
    {
        // Fixed at 1, and assignments are ignored.
        get { return 1; }
        set { return; }
    }

    public bool Bypass
    {
        get { return _bypass; }
        set
        {
            // Equal values return early, so FilterBank's UpdateFilterStates runs only on real
            // changes.
            if (_bypass == value) return;
            _bypass = value;
            OnPropertyChanged(nameof(Bypass));
        }
    }

    public bool Solo
    {
        get { return _solo; }
        set
        {
            if (_solo == value) return;
            _solo = value;
            OnPropertyChanged(nameof(Solo));
        }
    }

    public bool Active
    {
        get { return _active; }
        set
        {
            if (_active == value) return;
            _active = value;
            OnPropertyChanged(nameof(Active));
        }
    }

    public bool Selected
    {
        get { return _selected; }
        set
        {
            if (_selected == value) return;
            _selected = value;
            OnPropertyChanged(nameof(Selected));
        }
    }




    /// <summary>
    /// Raises "Gain" without changing any state; FilterBank treats that name as a response change.
    /// </summary>
    public void NotifyGainChanged() { OnPropertyChanged("Gain"); }
    /// <summary>
    /// Each read supplies a default for an absent key: Active defaults to true, the other flags to
    /// false and the strings to empty. The slope list is passed as the existing instance rather
    /// than by ref.
    /// </summary>
    public void Load(IPropertyStore model, StoreKey section, LoadContext context)
    {
        model.Read(section + ThemeColorKey, ref _themeColor, "");
        model.Read(section + ThemeColorDarkKey, ref _themeColorDark, "");
        model.Read(section + ShortLabelKey, ref _shortLabel, "");
        model.Read(section + SlopeListKey, _slopeList, new List<double>());
        model.Read(section + BypassKey, ref _bypass, false);
        model.Read(section + SoloKey, ref _solo, false);
        model.Read(section + ActiveKey, ref _active, true);
        model.Read(section + SelectedKey, ref _selected, false);

        // The object stored under the filter key must be a HighPassModel, or this cast throws.
        _filter = (HighPassModel)PersistenceHelper.Load(model, section + FilterKey, context);
    }

    public ObjectIdentity Id { get { return _id; } }
    public string TypeName { get { return TypeIdentifier; } }
    public SchemaVersion Version { get { return TypeVersion; } }

    /// <summary>
    /// Writes the same keys Load reads, then saves the model under the filter key.
    /// </summary>
    public void Save(IPropertyStore model, StoreKey section, SaveContext context)
    {
        model.Write(section + ThemeColorKey, _themeColor);
        model.Write(section + ThemeColorDarkKey, _themeColorDark);
        model.Write(section + ShortLabelKey, _shortLabel);
        model.Write(section + SlopeListKey, _slopeList);
        model.Write(section + BypassKey, _bypass);
        model.Write(section + SoloKey, _solo);
        model.Write(section + ActiveKey, _active);
        model.Write(section + SelectedKey, _selected);

        PersistenceHelper.Save(_filter, model, section + FilterKey, context);
    }

    private void OnPropertyChanged(string propertyName)
    {
        // Copying the handler to a local avoids a null call if the last subscriber leaves between
        // the check and the invoke.
        PropertyChangedEventHandler changed = PropertyChanged;
        if (changed == null) return;
        changed(this, new PropertyChangedEventArgs(propertyName));
    }

    internal static void RegisterFactory()
    {
        // The creator returns a fresh band with a new model, and Load then overwrites its fields
        // and model.
        PersistenceHelper.Register(TypeIdentifier, TypeVersion, () => new HighPassFilter());
    }
}
