/*
 * Pushes a flat spectrum through a source EQ with one low-pass band enabled, then through a global
 * filter with 3 dB of gain. Each band's level in dB is compared with a closed-form low-pass curve
 * raised by that gain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LineArrayPlugin;
using Xunit;

public class SourceFilterResponseTests
{
    [Fact]
    public void ALowPassInTheSourcesEqLowersItsHighBandsAndTheGlobalGainRaisesAll()
    {
        var sourceEq = new FilterCache(new FilterBankFactory());
        var lowPass = (IFilterBandSettings)sourceEq.Bands[7];   // low-pass, 12 dB/octave
        lowPass.Frequency = 1000;
        lowPass.Bypass = false;
        var globalFilter = new ChainConfig().Filter;
        globalFilter.GlobalGain = new Decibels(3);

        // A flat excitation passes the source's filters in turn, as a source's contribution does.
        var bands = Acoustics.mevb().GetFrequencies();
        var current = new List<SoundPath> { new SoundPath((SampleGrid)new Spectrum(bands)) };
        for (int i = 0; i < bands.Length; i++)
            current[0][i] = 1;
        // Each block reads the previous output list and fills a fresh one, so the order is fixed:
        // source EQ first, then the global gain.
        foreach (IDataObjectSource block in new IDataObjectSource[] { sourceEq, globalFilter })
        {
            var next = new List<SoundPath>();
            block.Storage.Process(current, next);
            current = next;
        }

        var levels = Enumerable.Range(0, bands.Length).Select(i => 20 * Math.Log10(current[0][i].Magnitude)).ToArray();
        for (int i = 0; i < bands.Length; i++)
            Assert.Equal(3 - 10 * Math.Log10(1 + Math.Pow(bands[i] / 1000, 4)), levels[i], 1);
        Assert.True(levels.Last() < -30);
    }
}
