/*
 * Contract for a bank of filter bands. It exposes the band list and count, bank-wide bypass, gain,
 * delay and polarity settings, magnitude queries by frequency, and Snapshot and Restore for bank
 * state.
 */
using System.Collections.Generic;
using System.ComponentModel;

public interface IFilterBand : IContinuousFilterHost, IPersistableObject, IIdentifiable, IStateful, ISaveable
{
    IList<IFilterBand2> Bands { get; }
    int BandCount { get; }
    bool GlobalBypass { get; set; }
    Decibels GlobalGain { get; set; }
    double GlobalDelay { get; set; }
    bool InvertPolarity { get; set; }
    event PropertyChangedEventHandler PropertyChanged;

    double GetMagnitude(double frequency);
    double GetMagnitudeRounded(double frequency, int digits);
    BankState Snapshot();
    void Restore(BankState state);
}
