using System.Collections.Generic;
using LineArrayPlugin;
using Xunit;

[Collection(nameof(ModalWindows))]
public class FirTransmissionTests
{
    private sealed class MessageBoxes : IMessageBoxFactory
    {
        public readonly List<MessageBox> Shown = new List<MessageBox>();

        public MessageBox Create()
        {
            var box = new MessageBoxFactory().Create();
            Shown.Add(box);
            return box;
        }

        public MessageBox vdpx()
        {
            return Create();
        }
    }

    [Fact]
    public void AnUnlicensedUserSendsNoFirToTheAmplifiersOrTheDsp()
    {
        var item = Fake.Of<IWorkspaceItem>(("Label", "Main L"));
        var sent = new List<string>();
        var driver = Fake.Of<ITableWriter>(("WriteFirCabinets", (System.Action<IList<ChannelTarget>, IEnumerable<double>, string, string>)((t, v, path, name) => sent.Add(name))));
        var boxes = new MessageBoxes();
        var editor = Fake.Of<Geometry.ControlProvider>();

        new FirTransmitter(editor, driver, boxes, new FirMakerLicenseChecker()).Record(item);
        Assert.Empty(boxes.Shown);

        ModalWindows.Confirm(() => new FirBatchTransmitter(editor, boxes, new FirMakerLicenseChecker()).RecordAll(new[] { item }));
        var refusal = Assert.Single(boxes.Shown);
        Assert.Equal(MessageIcon.Error, refusal.cljw);
        Assert.Equal("seha", refusal.cljy);
        Assert.Equal("segy sehb", refusal.cljx);
        Assert.Empty(sent);
    }
}
