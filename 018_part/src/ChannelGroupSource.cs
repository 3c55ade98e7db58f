using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A group of DSP devices that is configured together.
/// </summary>
public class ChannelGroupSource
{
    public ChannelGroupSource(long id, string name, IEnumerable<DspNode> nodes)
    {
        Id = id;
        Name = name;
        tcfu = nodes.ToList();
    }

    public long Id { get; }

    public string Name { get; }

    /// <summary>The group's devices, in order.</summary>
    public IList<DspNode> tcfu { get; }
}
