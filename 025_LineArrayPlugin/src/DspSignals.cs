using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using LineArrayPlugin;

/// <summary>
/// A frequency axis that 025 saves with a model (the reference filter grid of a sound source
/// network): ascending frequencies in Hz. It is 009's SampleGrid for the signals sampled on it.
/// </summary>
public class Spectrum : IMatrixContainer, IReadOnlyList<double>
{
    private const string TypeId = "S4.Focus.Model.Spectrum";
    private const string FrequenciesKey = "F";
    private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);

    private readonly FrameInfo id = new FrameInfo();
    private SampleGrid grid;

    protected Spectrum()
    {
        grid = new SampleGrid(new double[0]);
    }

    public Spectrum(IEnumerable<double> frequencies)
    {
        grid = new SampleGrid(frequencies);
    }

    /// <summary>
    /// <paramref name="count"/> frequencies spaced evenly on a log scale from
    /// <paramref name="lowest"/> to <paramref name="highest"/> Hz (band centres).
    /// </summary>
    public Spectrum(double lowest, double highest, int count)
        : this(Enumerable.Range(0, Math.Max(count, 0)).Select(i => count == 1 ? lowest : lowest * Math.Pow(highest / lowest, (double)i / (count - 1))))
    {
    }

    public SampleGrid Grid
    {
        get { return grid; }
    }

    public int Count
    {
        get { return grid.Count; }
    }

    public double this[int index]
    {
        get { return grid[index]; }
    }

    public FrameInfo Id
    {
        get { return id; }
    }

    public string TypeName
    {
        get { return TypeId; }
    }

    public ModelVersion Version
    {
        get { return CurrentVersion; }
    }

    public Spectrum Clone()
    {
        return new Spectrum(grid);
    }

    public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        double[] frequencies = null;
        source.Read(prefix + FrequenciesKey, ref frequencies, new double[0]);
        grid = new SampleGrid(frequencies);
    }

    public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        source.Write(prefix + FrequenciesKey, grid.ToArray());
    }

    public IEnumerator<double> GetEnumerator()
    {
        return grid.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>Two axes are equal when they hold the same frequencies.</summary>
    public override bool Equals(object obj)
    {
        Spectrum other = obj as Spectrum;
        return other != null && grid.IsDirectlyCoupled(other.grid);
    }

    public override int GetHashCode()
    {
        return grid.Count == 0 ? 0 : grid.Count ^ grid[0].GetHashCode();
    }

    /// <summary>True when both axes hold the same frequencies (Equals).</summary>
    public bool Matches(Spectrum other)
    {
        return Equals(other);
    }

    public static bool operator ==(Spectrum a, Spectrum b)
    {
        return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
    }

    public static bool operator !=(Spectrum a, Spectrum b)
    {
        return !(a == b);
    }

    public static implicit operator SampleGrid(Spectrum spectrum)
    {
        return spectrum == null ? null : spectrum.grid;
    }

    internal static void Register()
    {
        FileStore.Register(TypeId, CurrentVersion, () => new Spectrum());
    }
}

/// <summary>A frequency axis given by its frequencies.</summary>
public class FrequencyGrid : Spectrum
{
    public FrequencyGrid(IEnumerable<double> frequencies) : base(frequencies)
    {
    }
}

/// <summary>
/// A frequency axis of <paramref name="count"/> points spaced evenly from <paramref name="first"/>
/// by <paramref name="step"/> Hz.
/// </summary>
public class RegularSpectrum : Spectrum
{
    public RegularSpectrum(double first, double step, int count)
        : base(Enumerable.Range(0, Math.Max(count, 0)).Select(i => first + i * step))
    {
    }
}

/// <summary>
/// A complex spectrum along one sound path (009's ComplexSignal): one linear complex value a
/// frequency.
/// </summary>
public class SoundPath : ComplexSignal
{
    public SoundPath(int count) : base(count)
    {
    }

    public SoundPath(SampleGrid grid) : base(grid)
    {
    }

    public SoundPath(Spectrum grid) : base((SampleGrid)grid)
    {
    }

    /// <summary>A copy of <paramref name="other"/>.</summary>
    public SoundPath(ComplexSignal other) : base(other.Length)
    {
        CopyFrom(other);
    }

    public int Count
    {
        get { return Length; }
    }

    public Spectrum Frequencies
    {
        get { return osqc; }
    }

    /// <summary>The frequency axis of the path (025's names).</summary>
    public Spectrum osqc
    {
        get { return new Spectrum(Axis); }
    }

    public Spectrum FrequencySet
    {
        get { return osqc; }
    }

    /// <summary>A copy of this path (grid and values).</summary>
    public SoundPath Clone()
    {
        return new SoundPath(this);
    }

    /// <summary>A flat path of 1 + 0i on the grid (the excitation a source response starts from).</summary>
    public static SoundPath FromSpectrum(Spectrum grid)
    {
        SoundPath path = new SoundPath(grid);
        for (int i = 0; i < path.Count; i++)
        {
            path[i] = Complex.One;
        }
        return path;
    }
}

/// <summary>A transfer function along a path (a filter response or a path attenuation).</summary>
public interface PathNode
{
    int Count { get; }

    Complex this[int index] { get; set; }

    SampleGrid Axis { get; }

    /// <summary>The frequencies (Hz) of the values.</summary>
    IReadOnlyList<double> FrequenciesInHz { get; }
}

/// <summary>
/// A filter response on a frequency grid: 009's SampledSignal (the kernel a FilterProcessor
/// multiplies with), saved with the 025 model.
/// </summary>
public class PathAttenuation : SampledSignal, PathNode, IMatrixContainer
{
    private const string TypeId = "S4.Focus.Model.PathAttenuation";
    private const string FrequenciesKey = "F";
    private const string RealKey = "R";
    private const string ImaginaryKey = "I";
    private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);

    private readonly FrameInfo id = new FrameInfo();

    private PathAttenuation() : base(new SampleGrid(new double[0]))
    {
    }

    /// <summary>A zero response on the grid.</summary>
    public PathAttenuation(Spectrum grid) : base((SampleGrid)grid)
    {
    }

    public PathAttenuation(Spectrum grid, IList<Complex> values) : base((SampleGrid)grid)
    {
        for (int i = 0; i < Length; i++)
        {
            this[i] = values[i];
        }
    }

    /// <summary>A copy of <paramref name="other"/>.</summary>
    public PathAttenuation(PathNode other) : base(other.Axis)
    {
        for (int i = 0; i < Length; i++)
        {
            this[i] = other[i];
        }
    }

    /// <summary>The transfer function from <paramref name="input"/> to <paramref name="output"/>: output / input.</summary>
    public PathAttenuation(ComplexSignal input, ComplexSignal output) : base(input.Axis ?? output.Axis)
    {
        for (int i = 0; i < Length; i++)
        {
            this[i] = input[i] == Complex.Zero ? Complex.Zero : output[i] / input[i];
        }
    }

    public int Count
    {
        get { return Length; }
    }

    public IReadOnlyList<double> FrequenciesInHz
    {
        get { return Axis; }
    }

    /// <summary>The frequency axis of the response.</summary>
    public Spectrum Data
    {
        get { return new Spectrum(Axis); }
    }

    /// <summary>The frequencies (Hz) of the values (025's name).</summary>
    public IReadOnlyList<double> snlv
    {
        get { return Axis; }
    }

    /// <summary>The number of values (025's name).</summary>
    public int snlw
    {
        get { return Length; }
    }

    public Complex get_snlx(int index)
    {
        return this[index];
    }

    public void set_snlx(int index, Complex value)
    {
        this[index] = value;
    }

    public FrameInfo Id
    {
        get { return id; }
    }

    public string TypeName
    {
        get { return TypeId; }
    }

    public ModelVersion Version
    {
        get { return CurrentVersion; }
    }

    /// <summary>The path with this response applied: a copy of it multiplied value by value.</summary>
    public SoundPath rqsv(SoundPath path)
    {
        SoundPath result = new SoundPath(path);
        result.MultiplyWith(this);
        return result;
    }

    public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        double[] frequencies = null;
        double[] real = null;
        double[] imaginary = null;
        source.Read(prefix + FrequenciesKey, ref frequencies, new double[0]);
        source.Read(prefix + RealKey, ref real, new double[0]);
        source.Read(prefix + ImaginaryKey, ref imaginary, new double[0]);
        Complex[] values = new Complex[Math.Min(real.Length, imaginary.Length)];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = new Complex(real[i], imaginary[i]);
        }
        Assign(new SampleGrid(frequencies), values);
    }

    public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        double[] real = new double[Length];
        double[] imaginary = new double[Length];
        for (int i = 0; i < Length; i++)
        {
            real[i] = this[i].Real;
            imaginary[i] = this[i].Imaginary;
        }
        source.Write(prefix + FrequenciesKey, Axis == null ? new double[0] : Axis.ToArray());
        source.Write(prefix + RealKey, real);
        source.Write(prefix + ImaginaryKey, imaginary);
    }

    internal static void Register()
    {
        FileStore.Register(TypeId, CurrentVersion, () => new PathAttenuation());
    }
}
