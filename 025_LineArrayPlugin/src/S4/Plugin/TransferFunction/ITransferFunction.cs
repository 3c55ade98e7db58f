using System.Collections.Generic;
using System.Numerics;

namespace S4.Plugin.TransferFunction
{
    /// <summary>A transfer function as plugins see it: one complex value a frequency (Hz).</summary>
    public interface ITransferFunction
    {
        IReadOnlyList<double> Frequencies { get; }

        IReadOnlyList<Complex> Values { get; }
    }
}
