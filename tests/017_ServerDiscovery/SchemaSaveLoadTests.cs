/*
 * Round-trips a channel schema through DataSerializers into a PropertyStore and back, after
 * SchemaRegistry.Initialize. The first test checks that sample-rate order, the default index, FIR
 * limits, positions, the delay maximum and a shared FIR's identity all survive. The second shows
 * that a schema without sample rates is written but fails on read.
 */
using System.Collections.Generic;
using System.Linq;
using BRASATRA.VirtualDSP.Schema;
using LoadSave;
using Xunit;

public class ServerDiscoverySchemaTests
{
    [Fact]
    public void AChannelSchemaIsSavedAndLoadedBack()
    {
        SchemaRegistry.Initialize();
        var rate = new nssz(48000);
        var position = ChannelPosition.CreateFixedFromEndAt(1);
        // The limit at rate allows 64 to 1024 taps with latency and phase bounds. The limit at
        // 96000 lists only 128 and 256, so 256 comes back as its largest tap count.
        var fir = new FirSchema(position, BlockAvailability.HiddenAndMutable, new[] { new FirLimit(rate, 64, 1024, 0.01, 0.1), new FirLimit(new nssz(96000), new[] { 128, 256 }) });
        // The same fir instance sits both in the FIR list and inside the multi-FIR schema, which
        // the Assert.Same below relies on.
        var channel = new ChannelSchema(0, crmy.AdvanceDevice, new List<nssz> { new nssz(96000), rate }, 1,
            new[] { fir }, new[] { new MultiFirSchema(position, BlockAvailability.Unrestricted, new[] { fir }) },
            new[] { new DelaySchema(ChannelPosition.CreateFree(), BlockAvailability.Unrestricted, 10, 0.001) });
        var store = new PropertyStore();

        DataSerializers.TryWrite(channel, store, new StoreKey("channel"), new SaveContext());
        var loaded = (ChannelSchema)DataSerializers.TryRead(store, new StoreKey("channel"), new LoadContext());

        // Rates keep their list order, 96000 then 48000, so default index 1 names the 48000 rate.
        Assert.Equal(new[] { 96000d, 48000d }, loaded.SampleRates.Select(r => r.lwpn));
        Assert.Equal(1, loaded.DefaultSampleRateIndex);
        var loadedFir = loaded.FIRSchemas.Single();
        Assert.Equal(BlockAvailability.HiddenAndMutable, loadedFir.Availability);
        // The fixed-from-end position at 1 accepts 6 of 8 and rejects 7 of 8 after loading.
        Assert.True(loadedFir.ChannelPosition.IsValid(6, 8));
        Assert.False(loadedFir.ChannelPosition.IsValid(7, 8));
        Assert.Equal(96000d, loadedFir.GetLargestSampleRate().lwpn);
        Assert.True(loadedFir.GetLimitsForSampleRate(rate).Single().IsTapCountAllowed(1024));
        Assert.Equal(0.01, loadedFir.GetLimitsForSampleRate(rate).Single().MaxLatencyInSeconds);
        Assert.Equal(0.1, loadedFir.GetLimitsForSampleRate(rate).Single().MaxAccumulatedPhaseDerivationInRadians);
        Assert.Equal(256, loadedFir.GetLimitsForSampleRate(new nssz(96000)).Single().GetLargestTapCount());
        // The FIR reached twice is loaded once.
        Assert.Same(loadedFir, loaded.MultiFIRSchemas.Single().GetFirs().Single());
        Assert.Equal(10d, loaded.DelaySchemas.Single().Maximum);
    }

    [Fact]
    public void ALoadWithoutSampleRatesFails()
    {
        SchemaRegistry.Initialize();
        var store = new PropertyStore();
        DataSerializers.TryWrite(new ChannelSchema(0, crmy.AdvanceDevice, new List<nssz>(), 0, new FirSchema[0], new MultiFirSchema[0], new DelaySchema[0]),
            store, new StoreKey("channel"), new SaveContext());

        // The write goes through, and the read of the rate-less schema throws.
        Assert.Throws<System.Exception>(() => DataSerializers.TryRead(store, new StoreKey("channel"), new LoadContext()));
    }
}
