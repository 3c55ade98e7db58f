using System;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// Builds the bank model over the band responses, in band order.
/// </summary>
public interface IFilterBankFactory
{
    FilterBankModel CreateFilterBank(IList<FilterCore> filters);
}

public class FilterBankFactory : IFilterBankFactory
{
    public FilterBankModel CreateFilterBank(IList<FilterCore> filters)
    {
        return new FilterBankModel(filters);
    }
}

/// <summary>
/// The combined response of the bands: the product of the responses of the bands that play, then
/// the bank-wide gain (dB), delay (ms) and polarity. With a solo index set only that band plays,
/// and a bypassed band never plays. Bypass leaves out the bank-wide gain, delay and polarity.
/// </summary>
public class FilterBankModel : FilterCore
{
    private const string FiltersKey = "_filters";
    private const string BandBypassKey = "_bandBypass";
    private const string SoloKey = "_solo";
    private const string BypassKey = "_bypass";
    private const string DelayKey = "_delay";
    private const string PolarityKey = "_invertPolarity";

    private readonly List<FilterCore> _filters;
    private bool[] _bypassed;
    private int _solo = -1;

    public FilterBankModel(IEnumerable<FilterCore> filters)
    {
        _filters = new List<FilterCore>(filters);
        _bypassed = new bool[_filters.Count];
        Gain = new Decibels(0);
    }

    public bool Bypass { get; set; }

    public Decibels Gain { get; set; }

    /// <summary>Delay in milliseconds.</summary>
    public double Delay { get; set; }

    public bool InvertPolarity { get; set; }

    public override string TypeName
    {
        get { return TypePrefix + "FilterBankModel"; }
    }

    public void SetBypass(int index, bool bypass)
    {
        _bypassed[index] = bypass;
    }

    /// <summary>-1 for no solo band.</summary>
    public void SetSolo(int index)
    {
        _solo = index;
    }

    public int GetSoloIndex()
    {
        return _solo;
    }

    public override Complex Response(double frequency)
    {
        Complex result = Complex.One;
        for (int i = 0; i < _filters.Count; i++)
        {
            if (!_bypassed[i] && (_solo == -1 || _solo == i))
            {
                result *= _filters[i].Response(frequency);
            }
        }
        if (!Bypass)
        {
            result *= Gain.Amplitude * (InvertPolarity ? -1 : 1);
            result *= Complex.FromPolarCoordinates(1, -2 * Math.PI * frequency * Delay / 1000);
        }
        return result;
    }

    public override void Save(IPropertyStore store, StoreKey key, SaveContext context)
    {
        PersistenceHelper.Save<FilterCore>(_filters, store, key + FiltersKey, context);
        store.Write(key + BandBypassKey, _bypassed);
        store.Write(key + SoloKey, _solo);
        store.Write(key + BypassKey, Bypass);
        store.Write(key + GainKey, Gain.DB);
        store.Write(key + DelayKey, Delay);
        store.Write(key + PolarityKey, InvertPolarity);
    }

    public override void Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        PersistenceHelper.Load<FilterCore>(_filters, store, key + FiltersKey, context);
        store.Read(key + BandBypassKey, ref _bypassed, new bool[_filters.Count]);
        Array.Resize(ref _bypassed, _filters.Count);
        store.Read(key + SoloKey, ref _solo, -1);
        bool bypass = false, invert = false;
        double gain = 0, delay = 0;
        store.Read(key + BypassKey, ref bypass, false);
        store.Read(key + GainKey, ref gain, 0.0);
        store.Read(key + DelayKey, ref delay, 0.0);
        store.Read(key + PolarityKey, ref invert, false);
        Bypass = bypass;
        Gain = new Decibels(gain);
        Delay = delay;
        InvertPolarity = invert;
    }
}
