/*
 * Keeps an ordered list of equalizer bands in step with one shared bank model, which holds the
 * global bypass, gain, delay and polarity. OnFilterPropertyChanged receives band changes and
 * re-announces them as PropertyChanged and StructureChanged. For bypass and solo it first runs
 * UpdateFilterStates, which pushes those flags into the bank model and recomputes each band's
 * Active flag. Snapshot and Restore copy band and global settings to and from a BankState by list
 * position. Load and Save persist the bands, the bank model and the continuous filter under keys
 * derived from one section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

public class FilterBank : IFilterBand, IContinuousFilterHost, IPersistableObject, IIdentifiable, IStateful, ISaveable
{
    /// <summary>
    /// The GlobalGain setter clamps to this range, so out-of-range values become the nearest bound.
    /// </summary>
    private const double MinGain = -100;
    private const double MaxGain = 100;
    /// <summary>
    /// The GlobalDelay setter clamps to this range in the same way.
    /// </summary>
    private const double MinDelay = 0;
    private const double MaxDelay = 3;
    /// <summary>
    /// These suffixes are appended to the caller's section key, so the bands, the bank model and
    /// the continuous filter each get their own key.
    /// </summary>
    private const string FiltersKey = "_filters";
    private const string FilterBankKey = "_filterBank";
    private const string ContinuousFilterKey = "_continuousFilter";
    /// <summary>
    /// RegisterFactory registers a creator with PersistenceHelper under this name and version, and
    /// TypeName and Version expose them.
    /// </summary>
    private static readonly string TypeIdentifier = "BRASATRA.GUI.VirtualEQ.Model.FilterBank";
    private static readonly SchemaVersion TypeVersion = new SchemaVersion(1, 0);
    /// <summary>
    /// The global properties read and write this model directly; it is built in Initialize from the
    /// bands' responses and replaced by Load.
    /// </summary>
    private FilterBankModel _filterBank;
    /// <summary>
    /// Created in Initialize from _filterBank, so it must be created after the bank model exists.
    /// </summary>
    private ContinuousFilterModel _continuousFilter;
    private readonly IFilterBankFactory _factory;
    /// <summary>
    /// Positions matter: list indices are the indices passed to SetBypass and SetSolo, and Snapshot
    /// and Restore pair bands by position.
    /// </summary>
    private readonly IList<IFilterBand2> _filters = new List<IFilterBand2>();
    private readonly ObjectIdentity _id = new ObjectIdentity();

    /// <summary>
    /// Starts with eight default bands: high-pass, low shelf, four peaks, high shelf and low-pass.
    /// </summary>
    public FilterBank(IFilterBankFactory effectFactory)
    {
        _factory = effectFactory;
        Initialize(CreateDefaultFilters());
    }

    /// <summary>
    /// The bands keep their enumeration order; Initialize enumerates the sequence twice.
    /// </summary>
    public FilterBank(IFilterBankFactory effectFactory, IEnumerable<IFilterBand2> filters)
    {
        _factory = effectFactory;
        Initialize(filters);
    }

    /// <summary>
    /// Returns the live internal list, not a copy.
    /// </summary>
    public IList<IFilterBand2> Bands 
    {
        get { return _filters; }
    }

    public int BandCount 
    {
        get { return _filters.Count; }
    }

    public bool GlobalBypass
    {
        get
        {
            return _filterBank.Bypass;              
        }

        set
        {
            // An unchanged value returns early, so Restore raises no events for globals that
            // already match.
            if (_filterBank.Bypass == value)
            {
                return;
            }
            _filterBank.Bypass = value;
            // GlobalFilterLine is announced too, because bypassing the bank changes the combined
            // curve.
            OnPropertyChanged("GlobalBypass");
            OnPropertyChanged("GlobalFilterLine");
            OnStructureChanged();
        }
    }

    public Decibels GlobalGain
    {
        get { return _filterBank.Gain; }
        set
        {
            // The equality test uses the raw value and clamping follows, so 150 is stored as 100
            // and -250 as -100.
            if (_filterBank.Gain.Value == value.Value)
            {
                return;
            }

            if (value.Value > MaxGain)
            {
                value = new Decibels(MaxGain);
            }
            if (value.Value < MinGain)
            {
                value = new Decibels(MinGain);
            }

            _filterBank.Gain = value;
            OnPropertyChanged("GlobalGain");            
            OnPropertyChanged("GlobalFilterLine");
            OnStructureChanged();            
        }
    }

    public double GlobalDelay
    {
        get { return _filterBank.Delay; }
        set
        {
            // The value is compared before it is clamped, so 5 is stored as 3 and -1 as 0. Delay
            // does not alter the curve, so GlobalFilterLine is not announced.
            if (_filterBank.Delay == value)
            {
                return;
            }

            if (value > MaxDelay)
            {
                value = MaxDelay;
            }
            if (value < MinDelay)
            {
                value = MinDelay;
            }

            _filterBank.Delay = value;
            OnPropertyChanged("GlobalDelay");
            OnStructureChanged();
        }
    }

    public bool InvertPolarity
    {
        get { return _filterBank.InvertPolarity; }
        set
        {
            if (_filterBank.InvertPolarity == value)
            {
                return;
            }
            _filterBank.InvertPolarity = value;
            OnPropertyChanged("InvertPolarity");
            OnStructureChanged();
        }
    }

    public IContinuousFilter ContinuousFilter
    {
        get { return _continuousFilter; }
    }

    public ObjectIdentity Id { get { return _id; } }
    public string TypeName { get { return TypeIdentifier; } }
    public SchemaVersion Version { get { return TypeVersion; } }

    /// <summary>
    /// Raised with no arguments after any global change and after any band change to response,
    /// bypass or solo.
    /// </summary>
    public event Action StructureChanged;




    /// <summary>
    /// Reads and subscribes the bands first, then replaces the bank model and the continuous filter
    /// with stored instances. It uses the same derived keys that Save writes.
    /// </summary>
    public void Load(IPropertyStore model, StoreKey section, LoadContext context)
    {
        PersistenceHelper.Load<IFilterBand2>(_filters, model, section + FiltersKey, context);
        foreach (IFilterBand2 filter in _filters)
        {
            ((IFilterBandSettings)filter).PropertyChanged += OnFilterPropertyChanged;
        }

        _filterBank = (FilterBankModel)PersistenceHelper.Load(model, section + FilterBankKey, context);
        _continuousFilter = (ContinuousFilterModel)PersistenceHelper.Load(model, section + ContinuousFilterKey, context);
    }

    /// <summary>
    /// Writes the bands, the bank model and the continuous filter under the keys Load reads.
    /// </summary>
    public void Save(IPropertyStore model, StoreKey section, SaveContext context)
    {
        PersistenceHelper.Save<IFilterBand2>(_filters, model, section + FiltersKey, context);
        PersistenceHelper.Save(_filterBank, model, section + FilterBankKey, context);
        PersistenceHelper.Save(_continuousFilter, model, section + ContinuousFilterKey, context);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public double GetMagnitude(double frequency)
    {
        // Converts the bank's linear response magnitude to decibels as 20·log10(|H|). A magnitude
        // of 2 gives about 6.02, 1 gives 0, and 0 gives negative infinity.
        return 20 * Math.Log10(_filterBank.GetResponse(frequency).Magnitude);
    }

    public double GetMagnitudeRounded(double frequency, int digits)
    {
        // Rounds the dB value to the given number of decimals, so 6.0206 with digits 2 gives 6.02.
        return Math.Round(GetMagnitude(frequency), digits);
    }

    /// <summary>
    /// Copies each band into a BandState in list order, then copies the four global settings. The
    /// slope is stored one-based (index 1 becomes slope 2), and the gain is taken from Offset.
    /// </summary>
    public BankState Snapshot()
    {
        BankState state = new BankState();
        // Peak bands get a running count as their label, so the first peak is "1" and the second
        // "2", whatever their position among the other kinds.
        int peakNumber = 1;
        foreach (IFilterBandSettings filter in _filters)
        {
            BandState item = new BandState();
            item.Bypass = filter.Bypass;
            item.Settings.Frequency = filter.Frequency;
            item.Settings.SetSlope(filter.SelectedSlopeIndex + 1);
            item.Settings.Gain = filter.Offset;
            item.Settings.QFactor = filter.QFactor;
            switch (filter.Kind)
            {
                case FilterType.HighPass:
                    item.Settings.SetKind(FilterType.HighPass);
                    item.Label = "HP";
                    break;
                case FilterType.LowPass:
                    item.Settings.SetKind(FilterType.LowPass);
                    item.Label = "LP";
                    break;
                case FilterType.HighShelf:
                    item.Settings.SetKind(FilterType.HighShelf);
                    item.Label = "HS";
                    break;
                case FilterType.LowShelf:
                    item.Settings.SetKind(FilterType.LowShelf);
                    item.Label = "LS";
                    break;
                case FilterType.Peak:
                    item.Settings.SetKind(FilterType.Peak);
                    item.Label = peakNumber.ToString();
                    peakNumber++;
                    break;
                default:
                    // Any kind other than these five stops the snapshot with an exception.
                    throw new Exception("Filter type " + filter.Kind + "not supported.");
            }
            state.Bands.Add(item);
        }
        state.Bypass = _filterBank.Bypass;
        state.Gain = _filterBank.Gain.Value;
        state.Delay = _filterBank.Delay;
        state.InvertPolarity = _filterBank.InvertPolarity;
        return state;
    }

    /// <summary>
    /// Applies band i of the state to band i of this bank, so state.Bands.Count must not exceed
    /// BandCount. It turns the one-based slope back into an index and does not apply kind or label.
    /// The globals go through the setters, so they are clamped and notify only on change.
    /// </summary>
    public void Restore(BankState state)
    {
        for (int num = 0; num < state.Bands.Count; num++)
        {
            BandState band = state.Bands[num] as BandState;
            ((IFilterBandSettings)_filters[num]).Bypass = band.Bypass;
            ((IFilterBandSettings)_filters[num]).Frequency = band.Settings.Frequency;
            ((IFilterBandSettings)_filters[num]).SelectedSlopeIndex = band.Settings.Slope - 1;
            ((IFilterBandSettings)_filters[num]).Offset = band.Settings.Gain;
            ((IFilterBandSettings)_filters[num]).QFactor = band.Settings.QFactor;
        }
        GlobalBypass = state.Bypass;
        GlobalGain = new Decibels(state.Gain);
        GlobalDelay = state.Delay;
        InvertPolarity = state.InvertPolarity;
    }

    /// <summary>
    /// Pushes each band's Bypass into the bank model by index. It then passes the first soloed
    /// band's index, or -1 if no band is soloed, and recomputes Active. For example, with bands 2
    /// and 5 soloed, SetSolo(2) is called.
    /// </summary>
    private void UpdateFilterStates()
    {
        for (int i = 0; i < _filters.Count; i++)
        {
            _filterBank.SetBypass(i, ((IFilterBandSettings)_filters.ElementAt(i)).Bypass);
        }

        for (int i = 0; i < _filters.Count; i++)
        {
            if (((IFilterBandSettings)_filters.ElementAt(i)).Solo)
            {
                _filterBank.SetSolo(i);
                UpdateActiveStates();
                return;
            }
        }

        _filterBank.SetSolo(-1);
        UpdateActiveStates();

    }           

    /// <summary>
    /// With no solo index (-1), a band is active when it is not bypassed. Otherwise a band is
    /// active only when it is soloed and not bypassed, and this checks each band's own Solo flag,
    /// not just the band at the solo index.
    /// </summary>
    private void UpdateActiveStates()
    {
        if (_filterBank.GetSoloIndex() == -1)
        {
            for (int i = 0; i < _filters.Count; i++)
            {
                ((IFilterBandSettings)_filters.ElementAt(i)).Active = !((IFilterBandSettings)_filters.ElementAt(i)).Bypass;
            }
        }
        else
        {
            for (int i = 0; i < _filters.Count; i++)
            {
                ((IFilterBandSettings)_filters.ElementAt(i)).Active = ((IFilterBandSettings)_filters.ElementAt(i)).Solo && !((IFilterBandSettings)_filters.ElementAt(i)).Bypass;
            }
        }
    }


    /// <summary>
    /// The handler is copied to a local before the null check, so an unsubscribe between the check
    /// and the call cannot leave a null delegate to invoke.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler propertyChangedEventHandler = PropertyChanged;
        if (propertyChangedEventHandler != null)
        {
            propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private void OnStructureChanged()
    {
        Action action = StructureChanged;
        if (action != null)
        {
            action();
        }
    }




    /// <summary>
    /// Parameter changes are only re-announced here, while bypass and solo are first copied into
    /// the bank model by UpdateFilterStates. Other names, including "Active" raised by
    /// UpdateActiveStates, fall through, so that update does not loop back here.
    /// </summary>
    private void OnFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "Frequency":
            // "Gain" is the name that a band's NotifyGainChanged raises.
            case "Gain":
            case "QFactor":
            case "All":
            case "SelectedSlopeIndex":
                OnPropertyChanged("GlobalFilterLine");
                OnStructureChanged();
                break;
            case "Bypass":
                UpdateFilterStates();
                OnPropertyChanged("GlobalFilterLine");
                OnStructureChanged();
                break;
            case "Solo":
                UpdateFilterStates();
                OnPropertyChanged("GlobalFilterLine");
                OnStructureChanged();
                break;
        }
    }

    /// <summary>
    /// Subscribes to each band as it is added, then collects the bands' responses in the same order
    /// for the factory. UpdateFilterStates reads _filterBank, so it must run after CreateFilterBank
    /// and before the continuous filter wraps the model.
    /// </summary>
    private void Initialize(IEnumerable<IFilterBand2> filters)
    {
        foreach (IFilterBand2 filter in filters)
        {
           _filters.Add(filter);
           ((IFilterBandSettings)filter).PropertyChanged += OnFilterPropertyChanged;
        }
        List<FilterCore> list = new List<FilterCore>();
        foreach (IFilterBand2 filter2 in filters)
        {
            // Every band must also implement IMagnitudeResponse, or this cast throws.
            list.Add(((IMagnitudeResponse)filter2).Response);
        }
        _filterBank = _factory.CreateFilterBank(list);
        UpdateFilterStates();
        _continuousFilter = new ContinuousFilterModel(_filterBank);
    }

    /// <summary>
    /// Each band is created and configured by its index 0 to 7, so CreateFilter and ApplyDefaults
    /// must agree on which index is which kind.
    /// </summary>
    private IList<IFilterBand2> CreateDefaultFilters()
    {
        IList<IFilterBand2> list = new List<IFilterBand2>();
        for (int i = 0; i < 8; i++)
        {
            IFilterBand2 filter = CreateFilter(i);
            ApplyDefaults((IFilterBandSettings)filter, i);
            list.Add(filter);
        }
        return list;
    }

    /// <summary>
    /// Index 0 is high-pass, 1 low shelf, 2 to 5 peak, 6 high shelf and 7 low-pass; any other index
    /// gives null.
    /// </summary>
    private IFilterBand2 CreateFilter(int index)
    {
        switch (index)
        {
            case 0:
                return new HighPassFilter();
            case 1:
                return new LowShelfFilter();
            case 2:
            case 3:
            case 4:
            case 5:
                return new PeakSymFilter();
            case 6:
                return new HighShelfFilter();
            case 7:
                return new LowPassFilter();
            default:
                return null;
        }
    }

    private void ApplyDefaults(IFilterBandSettings filter, int index)
    {
        // Wraps the index into range, so 9 becomes 1. A negative index stays negative (-9 becomes
        // -1) and reaches the default case.
        index %= 8;
        switch (index)
        {

            case 0:
                // HighPass Filter
                filter.ThemeColor = "Red";
                filter.ThemeColorDark = "DarkRed";
                filter.ShortLabel = "HP";
                filter.Frequency = 125;
                // Eight slopes from -6 to -48 in steps of 6; index 1 selects -12.
                filter.SlopeList = new List<double> { -6, -12, -18, -24, -30, -36, -42, -48 };
                filter.SelectedSlopeIndex = 1;
                // The high-pass and low-pass bands start bypassed. PropertyChanged is raised here
                // before FilterBank has subscribed, so Initialize's UpdateFilterStates is what
                // syncs these flags.
                filter.Bypass = true;
                filter.Solo = false;
                break;
            case 1:
                // LowShelf Filter
                filter.ThemeColor = "Blue";
                filter.ThemeColorDark = "DarkBlue";
                filter.ShortLabel = "LS";
                filter.Frequency = 250;
                filter.Offset = 0;
                filter.Bypass = false;
                filter.Solo = false;
                break;
            case 2:
                // PEQ1 Filter
                filter.ThemeColor = "Orange";
                filter.ThemeColorDark = "DarkOrange";
                filter.ShortLabel = "1";
                filter.Frequency = 500;
                filter.Offset = 0;
                // The four peak bands start at zero gain with Q 5, spaced an octave apart from 500
                // to 4000.
                filter.QFactor = 5.0;
                filter.Bypass = false;
                filter.Solo = false;
                break;
            case 3:
                // PEQ2 Filter
                filter.ThemeColor = "Orchid";
                filter.ThemeColorDark = "DarkOrchid";
                filter.ShortLabel = "2";
                filter.Frequency = 1000;
                filter.Offset = 0;
                filter.QFactor = 5.0;
                filter.Bypass = false;
                filter.Solo = false;
                break;
            case 4:
                // PEQ3 Filter
                filter.ThemeColor = "Cyan";
                filter.ThemeColorDark = "DarkCyan";
                filter.ShortLabel = "3";
                filter.Frequency = 2000;
                filter.Offset = 0;
                filter.QFactor = 5.0;
                filter.Bypass = false;
                filter.Solo = false;
                break;
            case 5:
                // PEQ4 Filter
                filter.ThemeColor = "Green";
                filter.ThemeColorDark = "DarkGreen";
                filter.ShortLabel = "4";
                filter.Frequency = 4000;
                filter.Offset = 0;
                filter.QFactor = 5.0;
                filter.Bypass = false;
                filter.Solo = false;
                break;
            case 6:
                // HighShelf Filter
                filter.ThemeColor = "RedBrown";
                filter.ThemeColorDark = "DarkRedBrown";
                filter.ShortLabel = "HS";
                filter.Frequency = 8000;
                filter.Offset = 0;
                filter.Bypass = false;
                filter.Solo = false;
                break;
            case 7:
                // LowPass Filter
                filter.ThemeColor = "Beige";
                filter.ThemeColorDark = "DarkBeige";
                filter.ShortLabel = "LP";
                filter.Frequency = 16000;
                filter.SlopeList = new List<double> { -6, -12, -18, -24, -30, -36, -42, -48 };
                filter.SelectedSlopeIndex = 1;
                filter.Bypass = true;
                filter.Solo = false;
                break;
            default:
                // Because of the modulo above, only a negative index arrives here.
                throw new Exception();
        }
    }


    internal static void RegisterFactory()
    {
        // The registered creator starts with an empty band list. Load then fills the bands and
        // replaces the bank model and the continuous filter.
        PersistenceHelper.Register(TypeIdentifier, TypeVersion, () => new FilterBank(new FilterBankFactory(), new List<IFilterBand2>()));
    }
}
