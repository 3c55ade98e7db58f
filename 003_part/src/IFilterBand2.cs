using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// One band of a FilterBank, saved and loaded with it.
/// </summary>
public interface IFilterBand2 : IPersistableObject, IIdentifiable, IStateful, ISaveable
{
}

/// <summary>
/// The settings of a band that the bank reads, sets and snapshots. Offset is the band gain in dB.
/// </summary>
public interface IFilterBandSettings : INotifyPropertyChanged
{
    FilterType Kind { get; }
    double Frequency { get; set; }
    double Offset { get; set; }
    double QFactor { get; set; }
    IEnumerable<double> SlopeList { get; set; }
    int SelectedSlopeIndex { get; set; }
    bool Bypass { get; set; }
    bool Solo { get; set; }
    bool Active { get; set; }
    string ThemeColor { get; set; }
    string ThemeColorDark { get; set; }
    string ShortLabel { get; set; }
}
