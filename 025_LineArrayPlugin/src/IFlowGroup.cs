using System;
using LineArrayPlugin;

/// <summary>
/// The sound source at the end of a network (saved with it): its channels (009 Inputs) receive the network's
/// outputs, and it spreads a channel's spectrum to receiver positions.
/// </summary>
internal interface IFlowGroup : IMatrixContainer
{
    /// <summary>Raised when the source's channels are (re)built.</summary>
    event Action Ready;

    /// <summary>Takes the source's channels and data from the path sink.</summary>
    void Bind(IPathSink sink);

    /// <summary>
    /// The spectra (and delays) at the receivers when <paramref name="source"/> is fed with
    /// <paramref name="reference"/>.
    /// </summary>
    void Insert(SurfaceMaterial source, IPosition[] receivers, SoundPath reference, IPathRef atmosphere, bool flag, SoundPath[] spectra, double[] delays);

    /// <summary>The box (row) that channel <paramref name="source"/> belongs to.</summary>
    int IndexOf(SurfaceMaterial source);

    /// <summary>The input (column) of its box that channel <paramref name="source"/> is.</summary>
    int Find(SurfaceMaterial source);
}
