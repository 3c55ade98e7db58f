/*
 * Feeds one complex destination by calling Add on it, first with the source signal and then with
 * the kernel resampled onto the source's axis. The resampled kernel is cached and rebuilt only
 * when the kernel is replaced or the new axis is not directly coupled to the cached one.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Archive = IPropertyStore;
using ReadContext = LoadContext;
using WriteContext = SaveContext;
using ProcessorFactory = System.Func<IComponent>;

public class ResamplingFilter : FilterProcessor
{
    private const string Category = "BRASATRA.SignalNetwork.SignalProcessors.ResamplingFilter";
    private const string Extentrapolation = "EXTRAP";
    /// <summary>
    /// Holds the kernel on the most recent axis; it is null until the first processing call and
    /// again after Kernel is set.
    /// </summary>
    private SampledSignal natural;
    private Resampler resampler;

    //For Deserialization
    private ResamplingFilter()
    {
    }

    public ResamplingFilter(SampledSignal input, Resampler resampler)
        :base(input)
    {
        this.resampler = resampler;
    }

    public override string TypeName
    {
        get
        {
            return Category;
        }
    }

    public override SampledSignal Kernel
    {
        get
        {
            return base.Kernel;
        }
        set
        {
            // Clearing the cache makes the next ProcessSignals call resample the new kernel.
            natural = null;
            base.Kernel = value;
        }
    }

    public override bool ProcessSignals(IList<ComplexSignal> outputVectors, IList<ComplexSignal> inputVectors)
    {
        lock (SyncRoot)
        {
            // Exactly one source and one destination are required, otherwise the method returns
            // false.
            if (outputVectors.Count != 1)
                return false;

            if (inputVectors.Count != 1)
                return false;

            inputVectors[0].Add(outputVectors[0]);
            NaturalSignalSet(outputVectors[0].Axis);
            inputVectors[0].Add(natural);
            return true;
        }
    }

    private void NaturalSignalSet(SampleGrid axis)
    {
        if (natural != null && natural.Axis.IsDirectlyCoupled(axis))
            return;

        ResampleNatural(axis);
    }

    private void ResampleNatural(SampleGrid axis)
    {
        // A directly coupled axis reuses the kernel object itself, with no resampling.
        if (Kernel.Axis.IsDirectlyCoupled(axis))
        {
            natural = Kernel;
            return;
        }

        FilterSpec lhsFilter;
        Interpolator interpolator;
        double binsPerHertz;
        // Otherwise the kernel must be an INaturalFilter or this cast throws; the resampler built
        // from its natural form is then evaluated at every point of the axis.
        lhsFilter = ((INaturalFilter)Kernel).ToNatural(out binsPerHertz);
        interpolator = new Interpolator((Response)this.resampler.GetResampler((Response)lhsFilter, axis));
        natural = new SampledSignal(axis);
        for (int i = 0; i < axis.Count; i++)
        {
            natural[i] = (Complex)interpolator.Resample(axis[i]);
        }
    }

    public override void Deserialize(Archive scope, KeyPrefix prefix, ReadContext context)
    {
        base.Deserialize(scope, prefix, context);
        // Reads the resampler after the base state, under the prefix plus EXTRAP, in the same
        // order Serialize writes; the cache is not stored and is rebuilt on demand.
        resampler = (Resampler)SerializationHelper.Exchange(scope, prefix + Extentrapolation, context);
    }

    public override void Serialize(Archive scope, KeyPrefix prefix, WriteContext context)
    {
        base.Serialize(scope, prefix, context);
        SerializationHelper.Exchange((IStorable)resampler, scope, prefix + Extentrapolation, context);
    }

    public override VersionInfo Version
    {
        get { return version; }
    }

    #region Initialization

    internal static void Register()
    {
        SerializationHelper.Exchange(Category, version, new ProcessorFactory(Create));
    }

    private static IComponent Create()
    {
        return new ResamplingFilter();
    }

    private static readonly VersionInfo version = new VersionInfo(1, 0);
    #endregion
}
