/*
 * Checks the equaliser FilterBank through its response in dB: a new bank from FilterBankFactory
 * has eight bands, reached here as IFilterBandSettings and listed by their short labels, and
 * GetMagnitude sums the active bands plus the bank gain. The tests also cover shelf Q agreement,
 * save and load through PersistenceHelper and a PropertyStore, and Snapshot and Restore.
 * ModelRegistry.EnsureRegistered has to run before saving or loading, so that stored type names
 * can be found.
 */
using System;
using System.Linq;
using Xunit;

public class EqFilterBankTests
{
    private static FilterBank NewBank()
    {
        return new FilterBank(new FilterBankFactory());
    }

    private static IFilterBandSettings Band(FilterBank bank, int index)
    {
        return (IFilterBandSettings)bank.Bands[index];
    }

    [Fact]
    public void ResponseCombinesBandsAndGlobalGain()
    {
        var bank = NewBank();
        // A new bank is flat: no band changes 1 kHz.
        Assert.Equal(0, bank.GetMagnitude(1000), 6);

        Band(bank, 0).Bypass = false;          // high-pass 125 Hz, 12 dB/octave
        Band(bank, 3).Offset = 6;              // peak at 1 kHz
        bank.GlobalGain = new Decibels(3);

        // The values match a second-order Butterworth high-pass: −3.01 dB at the 125 Hz cutoff,
        // and 1/(1 + 2⁴) in power one octave below, both plus the 3 dB bank gain.
        Assert.Equal(-10 * Math.Log10(2) + 3, bank.GetMagnitude(125), 2);
        Assert.Equal(-10 * Math.Log10(1 + 16) + 3, bank.GetMagnitude(62.5), 2);
        // At 1 kHz the 6 dB peak adds to the 3 dB gain; at 10 kHz only the gain is left.
        Assert.Equal(9, bank.GetMagnitude(1000), 1);
        Assert.Equal(3, bank.GetMagnitude(10000), 1);

        bank.GlobalBypass = true;              // leaves out the bank-wide gain
        Assert.Equal(6, bank.GetMagnitude(1000), 1);
    }

    [Fact]
    public void ShelvesAndSoloShapeTheResponse()
    {
        var bank = NewBank();
        Band(bank, 1).Offset = -12;            // low shelf 250 Hz
        Band(bank, 6).Offset = 6;              // high shelf 8 kHz
        // A shelf gives its full offset far from its corner and half of it at the corner: −12 at
        // 22 Hz and −6 at 250 Hz, +3 at 8 kHz and +6 at 22 kHz.
        Assert.Equal(-12, bank.GetMagnitude(22), 1);
        Assert.Equal(-6, bank.GetMagnitude(250), 1);
        Assert.Equal(3, bank.GetMagnitude(8000), 1);
        Assert.Equal(6, bank.GetMagnitude(22000), 0);

        Band(bank, 6).Solo = true;             // only the high shelf plays
        // With band 6 soloed, the low shelf no longer counts, so 22 Hz is back at 0 dB.
        Assert.Equal(0, bank.GetMagnitude(22), 1);
        Assert.False(Band(bank, 1).Active);
        Assert.True(Band(bank, 6).Active);
    }

    [Fact]
    public void AShelfBandDrawsTheResponseOfTheQItReports()
    {
        var band = new HighShelfFilter();
        band.Offset = 6;
        var model = new SHOShelfFilter { Frequency = band.Frequency, Gain = new Decibels(6), QFactor = band.QFactor };
        // The band's own curve at half its frequency must equal, to nine places, 20·log10 of the
        // shelf model's response built from the same frequency, 6 dB and the Q the band reports.
        Assert.Equal(20 * Math.Log10(model.Response(band.Frequency / 2).Magnitude), band.MagnitudeDb(band.Frequency / 2), 9);
    }

    [Fact]
    public void BankSavedAndLoadedBackKeepsItsBandsAndResponse()
    {
        ModelRegistry.EnsureRegistered();
        var bank = NewBank();
        Band(bank, 2).Offset = -4.5;
        Band(bank, 2).QFactor = 2;
        Band(bank, 7).Bypass = false;
        bank.GlobalDelay = 1.5;
        bank.InvertPolarity = true;

        var store = new PropertyStore();
        PersistenceHelper.Save(bank, store, new StoreKey("bank"), new SaveContext());
        var loaded = (FilterBank)PersistenceHelper.Load(store, new StoreKey("bank"), new LoadContext());

        Assert.Equal(8, loaded.BandCount);
        Assert.Equal(new[] { "HP", "LS", "1", "2", "3", "4", "HS", "LP" }, loaded.Bands.Select(b => ((IFilterBandSettings)b).ShortLabel));
        Assert.Equal(-4.5, Band(loaded, 2).Offset);
        Assert.Equal(1.5, loaded.GlobalDelay);
        Assert.True(loaded.InvertPolarity);
        foreach (var f in new[] { 50.0, 500, 2000, 16000 })
        {
            // The loaded bank must give the same response as the saved one, to nine places, at
            // four frequencies across the band.
            Assert.Equal(bank.GetMagnitude(f), loaded.GetMagnitude(f), 9);
        }

        // The loaded bank model plays the loaded bands' own filters.
        Band(loaded, 2).Frequency = 2000;
        Assert.Equal(-4.5, loaded.GetMagnitude(2000), 1);
    }

    [Fact]
    public void LoadRefusesUnknownTypesAndNewerVersions()
    {
        var store = new PropertyStore();
        // Keys are paths with attributes after "/@"; a type name nobody registered makes Load
        // throw InvalidOperationException.
        store.Write(new StoreKey("x/@type"), "No.Such.Type");
        Assert.Throws<InvalidOperationException>(() => PersistenceHelper.Load(store, new StoreKey("x"), new LoadContext()));

        ModelRegistry.EnsureRegistered();
        PersistenceHelper.Save(new SSymFilter(), store, new StoreKey("y"), new SaveContext());
        // Overwriting the saved version with 2.0 makes Load refuse the entry with
        // NotSupportedException.
        store.Write(new StoreKey("y/@version"), "2.0");
        Assert.Throws<NotSupportedException>(() => PersistenceHelper.Load(store, new StoreKey("y"), new LoadContext()));
    }

    [Fact]
    public void SnapshotRestoresBandsAndBankValues()
    {
        var bank = NewBank();
        Band(bank, 4).Offset = 5;
        bank.GlobalGain = new Decibels(150);   // clamped to 100
        BankState state = bank.Snapshot();
        Assert.Equal(new[] { "HP", "LS", "1", "2", "3", "4", "HS", "LP" }, state.Bands.Select(b => b.Label));
        // The snapshot keeps the clamped bank gain, 100, not the 150 that was set.
        Assert.Equal(100, state.Gain);

        double before = bank.GetMagnitude(2000);
        Band(bank, 4).Offset = -5;
        Band(bank, 0).SelectedSlopeIndex = 5;
        bank.GlobalGain = new Decibels(0);
        bank.Restore(state);
        Assert.Equal(before, bank.GetMagnitude(2000), 9);
        // The high-pass band's slope index goes back to 1, its value when the snapshot was taken.
        Assert.Equal(1, Band(bank, 0).SelectedSlopeIndex);
    }
}
