/*
 * Runs DspSchemaRepository against a WCF service hosted in this process: the constructor registers
 * one DSP type, opens the service at a loopback address and points the settings singleton there so
 * the channel provider connects to it. One test reads the DSP descriptor back and checks outputs,
 * sample rate, FIR tap limits and delay limits. The other sends a channel group, inspects what the
 * service recorded, and then expects the service's own error for a DSP it never registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService;
using Xunit;

public class ArmoniaRepositoryTests : IDisposable
{
    private readonly ArmoniaWCFService service = new ArmoniaWCFService();
    private readonly IDisposable host;

    public ArmoniaRepositoryTests()
    {
        // The stand-in service answers on a free port of this machine, where the setting points.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        // Binding to port 0 lets the operating system pick a free port, which is read back and
        // released for the service to use.
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The settings are process-wide, so each test instance rewrites them before opening its
        // own host.
        ArmoniaSettings.Default.ServiceAddress = "http://localhost:" + port + "/Armonia/WCFService/ArmoniaWCFService/";
        // The stand-in serves without message security.
        ArmoniaSettings.Default.SecurityMode = SecurityMode.None;
        // One input named from in, two outputs named from out, a delay channel and a FIR channel
        // at 48000; the type info name is what the descriptor reports back.
        service.AddDeviceType(DspSchemaFactory.CreateDsp(InputSchemaFactory.CreateInputs("in", 1), OutputSchemaFactory.CreateOutputs("out", 2),
            ChannelSchemaFactory.CreateDelayChannel(1d, 0d, 0.001, 48000), ChannelSchemaFactory.CreateFirChannel(1d, 1d, 48000, 384, 10d, 0.5),
            1, 2, "KH8_DSP", DspTypeInfoFactory.CreateTypeInfo("KH6", 1, 0, 0, 0)));
        host = service.Open(new Uri(ArmoniaSettings.Default.ServiceAddress));
    }

    public void Dispose()
    {
        // Closing the host after each test frees the port and endpoint for the next instance.
        host.Dispose();
    }

    [Fact]
    public void DescriptorsAreFetchedFromTheService()
    {
        var descriptor = new DspSchemaRepository(new ArmoniaChannelProvider()).GetDspDescriptors().Single();

        Assert.Equal("KH6", descriptor.pesn);
        Assert.Equal(new[] { "out0", "out1" }, descriptor.Outputs.Select(o => o.Label));
        var channel = descriptor.Channels.Single();
        Assert.Equal(48000d, channel.SampleRates.Single().lwpn);
        var limit = channel.FIRSchemas.Single().GetLimitsForSampleRate(channel.SampleRates[0]).Single();
        Assert.True(limit.IsTapCountAllowed(384));
        Assert.False(limit.IsTapCountAllowed(383));
        var delay = channel.DelaySchemas.Single();
        Assert.Equal(new[] { 10d, 0.5 }, new[] { delay.Maximum, delay.Resolution });
    }

    [Fact]
    public void ChannelGroupsReachTheServiceOrFailWithItsError()
    {
        var repository = new DspSchemaRepository(new ArmoniaChannelProvider());
        var descriptor = repository.GetDspDescriptors().Single();
        // Each output gets its own delay and FIR tap array; a null entry means that output carries
        // no taps, and the service must store it as null.
        var node = new DspNode(descriptor, "Left", new List<double> { 0.002, 0.004 }, new List<double[]> { new[] { 1d, 0.5 }, null });

        repository.SetChannelGroup(new ChannelGroupSource(1, "Main", new List<DspNode> { node }));

        var dsp = service.ProcessingConfiguration.Single().DSPs.Single();
        Assert.Equal("Left", dsp.Label);
        Assert.Equal(new[] { 0.002, 0.004 }, dsp.Outputs.Select(o => o.DelayInSeconds));
        Assert.Equal(new[] { 1d, 0.5 }, dsp.Outputs[0].FIRTaps);
        Assert.Null(dsp.Outputs[1].FIRTaps);

        // This descriptor carries a new identity from ObjectIdentity.vuqk().gyap that the service
        // never registered, so the set call must fail with the service's own exception.
        var unknown = new DspNode(new BRASATRA.VirtualDSP.Schema.DspDescriptor(ObjectIdentity.vuqk().gyap, 1, descriptor.Channels, "Other", new List<string> { "out0" }), "Right", null, null);
        Assert.Throws<ArmoniaServiceException>(() => repository.SetChannelGroup(new ChannelGroupSource(2, "Side", new List<DspNode> { unknown })));
    }
}
