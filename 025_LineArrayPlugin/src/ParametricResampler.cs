using System.Linq;
using LineArrayPlugin;

/// <summary>Takes a transfer function onto another frequency grid.</summary>
public interface ITransferFunctionResampler
{
    /// <summary>
    /// The response of <paramref name="source"/> at the frequencies of <paramref name="target"/>;
    /// <paramref name="delayCorrection"/> is the delay (ms) taken out of the phase before
    /// interpolating.
    /// </summary>
    PathNode pdbb(PathNode source, Spectrum target, out double delayCorrection);
}

/// <summary>
/// Resamples by interpolating magnitude and unwrapped phase between the source's frequencies
/// (009's TransferFunctionData), holding the edge values beyond them; it takes no delay out.
/// </summary>
public class ParametricResampler : ITransferFunctionResampler
{
    public ParametricResampler(FrameInfo id)
    {
        Id = id;
    }

    public FrameInfo Id { get; private set; }

    public PathNode pdbb(PathNode source, Spectrum target, out double delayCorrection)
    {
        delayCorrection = 0;
        TransferFunctionData function = new TransferFunctionData(source.Axis, Enumerable.Range(0, source.Count).Select(i => source[i]));
        return new PathAttenuation(target, target.Select(function.Evaluate).ToList());
    }
}
