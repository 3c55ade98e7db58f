/*
 * Tests the signal network on a three-point frequency grid: gains, delays, filters and a routing
 * matrix are fed all-ones signals, and their outputs are compared with hand-computed complex
 * values. A Probe processor ends a network so that a Solver.Solve run can be traced through it. A
 * save-and-load test checks that links between processors come back pointing at the loaded
 * instances. Further tests cover a processor array whose output follows later gain changes, a
 * resampling filter whose kernel sits on a coarser grid, and a pool that hands out its last
 * element uncloned.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using BRASATRA.ObjectModel.Interfaces;
using Xunit;

public class SignalNetworkTests
{
    /// <summary>
    /// Every signal below uses this grid, so index 0 is 0 Hz, index 1 is 250 Hz and index 2 is 500
    /// Hz in the expected values.
    /// </summary>
    private static readonly SampleGrid Grid = new SampleGrid(new[] { 0.0, 250.0, 500.0 });

    /// <summary>
    /// A network end: it keeps the signal reaching it and reports its largest magnitude as limit.
    /// </summary>
    private class Probe : IProcessor
    {
        /// <summary>
        /// Set by TryComputeLimit, so after a solve it holds the signal that reached the probe.
        /// </summary>
        public ComplexSignal Received;

        public IList<Output> Outputs { get; } = new List<Output>();

        public IList<Input> Inputs { get; } = new List<Input> { new Input("Probe") };

        /// <summary>
        /// Both ProcessSignals overloads return false and write nothing; the probe takes part only
        /// through TryComputeLimit.
        /// </summary>
        public bool ProcessSignals(IList<ComplexSignal> outputVectors, IList<ComplexSignal> inputVectors) => false;

        public bool ProcessSignals(IList<VectorSignal> outputVectors, IList<VectorSignal> inputVectors) => false;

        public Metric TryComputeLimit(Input signalInput, ComplexSignal signalVector, out bool equal)
        {
            Received = signalVector;
            equal = true;
            double max = 0;
            // The limit is the largest magnitude over the grid, or 0 for an empty signal.
            for (int i = 0; i < signalVector.Length; i++)
                max = Math.Max(max, signalVector[i].Magnitude);
            return new Metric(max);
        }

        public string TypeName => "Probe";

        public ObjectIdentity Id { get; } = new ObjectIdentity();

        public void Load(IPropertyStore store, StoreKey key, LoadContext context) { }

        public void Save(IPropertyStore store, StoreKey key, SaveContext context) { }
    }

    private static ComplexSignal Ones()
    {
        var signal = new ComplexSignal(Grid);
        for (int i = 0; i < signal.Length; i++)
            signal[i] = Complex.One;
        return signal;
    }

    private static void AssertClose(Complex expected, Complex actual)
    {
        Assert.True(Complex.Abs(expected - actual) < 1e-9, expected + " expected, got " + actual);
    }

    /// <summary>
    /// Hooks a fresh probe to the delay's first output, then solves from the gain's first input
    /// with ones. Gain 2 through a delay that keeps magnitude gives a limit of 2 at every
    /// frequency.
    /// </summary>
    private static Probe SolveThrough(IProcessor gain, IProcessor delay)
    {
        var probe = new Probe();
        ConnectionHelper.Connect(delay, delay.Outputs[0], probe, probe.Inputs[0]);
        Metric limit = Solver.Solve(gain, gain.Inputs[0], Ones());
        Assert.Equal(2.0, limit.Value, 9);
        return probe;
    }

    private static void AssertGainTwoDelayOneMs(ComplexSignal received)
    {
        // 2 * exp(-j 2 pi f 1 ms): 2 at 0 Hz, -2j at 250 Hz, -2 at 500 Hz.
        AssertClose(2, received[0]);
        AssertClose(new Complex(0, -2), received[1]);
        AssertClose(-2, received[2]);
    }

    [Fact]
    public void NetworkIsSolvedForGainAndDelay()
    {
        var gain = new ChangeableGain { Gain = new LowerBound(2.0) };
        var delay = new ChangeableDelay { Delay = 0.001 };
        ConnectionHelper.Connect(gain.Processor, gain.Processor.Outputs[0], delay.Processor, delay.Processor.Inputs[0]);

        AssertGainTwoDelayOneMs(SolveThrough(gain.Processor, delay.Processor).Received);
    }

    [Fact]
    public void SavedNetworkLoadsBackWithItsLinksAndSolvesTheSame()
    {
        TypeRegistrar.Initialize();
        var gain = new ChangeableGain { Gain = new LowerBound(2.0) };
        var delay = new ChangeableDelay { Delay = 0.001 };
        ConnectionHelper.Connect(gain.Processor, gain.Processor.Outputs[0], delay.Processor, delay.Processor.Inputs[0]);
        var store = new PropertyStore();
        // Only the gain is written, under the prefix net. The delay comes back through the saved
        // link, and the test reaches it only as link.Target.
        SerializationHelper.WriteObject(gain, store, new KeyPrefix("net"), new SaveContext());

        var loaded = (ChangeableGain)SerializationHelper.ReadObject(store, new KeyPrefix("net"), new LoadContext());

        Connection link = loaded.Processor.Outputs[0].Connection;
        // The link refers back to the loaded instances, not to copies of them.
        Assert.Same(loaded.Processor, link.Source);
        Assert.Same(link, link.Target.Inputs[0].Connection);
        Assert.Equal(2.0, loaded.Gain.Value);
        AssertGainTwoDelayOneMs(SolveThrough(loaded.Processor, link.Target).Received);
    }

    [Fact]
    public void MatrixRoutesInputsAndZeroesUnroutedOutputs()
    {
        var matrix = new MatrixMxNProcessor(2, 3);
        // The input index comes first and the output second, as the checks show. Input 1 (ones
        // times 3) feeds output 0, input 0 feeds output 2, and output 1 gets nothing.
        matrix.ConnectByIndex(1, 0);
        matrix.ConnectByIndex(0, 2);
        var first = Ones();
        var second = Ones();
        second.MultiplyWith(3);
        var outputs = new List<ComplexSignal>();

        // The output list starts empty, and the matrix fills it with one signal per output.
        Assert.True(matrix.ProcessSignals(new List<ComplexSignal> { first, second }, outputs));

        AssertClose(3, outputs[0][1]);
        AssertClose(0, outputs[1][1]);
        AssertClose(1, outputs[2][1]);
        // Lists the outputs that input 1 feeds: only output 0.
        Assert.Equal(new[] { 0 }, matrix.GetOutputIndices(1));
        Assert.Throws<Exception>(() => matrix.ConnectByIndex(-1, 0));
    }

    [Fact]
    public void MatrixOverwritesItsOutputsWhenProcessedAgain()
    {
        var matrix = new MatrixMxNProcessor(1, 1);
        matrix.ConnectByIndex(0, 0);
        var outputs = new List<ComplexSignal>();

        Assert.True(matrix.ProcessSignals(new List<ComplexSignal> { Ones() }, outputs));
        // The second run reuses the list. A value of 1 rather than 2 shows the old output was
        // overwritten, not added to, and the signal stays on the same Grid instance.
        Assert.True(matrix.ProcessSignals(new List<ComplexSignal> { Ones() }, outputs));

        AssertClose(1, outputs[0][1]);
        Assert.Same(Grid, outputs[0].Axis);
    }

    [Fact]
    public void DelayTurnsAPolarSignalsPhaseAsItDoesAComplexOnesAndKeepsItsMagnitude()
    {
        var input = new VectorSignal(Grid);
        for (int i = 0; i < input.Length; i++)
            input[i] = new IntervalSample(new LowerBound(2), new UpperBound(0.5));
        var output = new VectorSignal(Grid);

        Assert.True(new DelayProcessor(0.001).ProcessSignals(new List<VectorSignal> { input }, new List<VectorSignal> { output }));

        // 2π·250 Hz·1 ms is π/2, the quarter turn the complex path gives as -j.
        Assert.Equal(2, output[1].Lower.Value);
        Assert.Equal(0.5 - Math.PI / 2, output[1].Upper.Value, 9);
    }

    [Fact]
    public void FilterSpecIsAppliedAsKernelAndCoarsePhaseCannotBeUnwrapped()
    {
        var spec = new FilterSpec(Grid);
        for (int i = 0; i < Grid.Count; i++)
            spec[i] = new IntervalSample(new LowerBound(0.5), new UpperBound(-Math.PI / 2));
        var filter = new FilterProcessor(spec);
        var outputs = new List<ComplexSignal> { new ComplexSignal(Grid) };

        Assert.True(filter.ProcessSignals(new List<ComplexSignal> { Ones() }, outputs));
        // Magnitude 0.5 at phase -π/2 is -0.5j, and multiplying the input 1 by it leaves -0.5j at
        // 500 Hz.
        AssertClose(new Complex(0, -0.5), outputs[0][2]);

        // A 1 ms delay sampled every 250 Hz turns a quarter turn a step: too coarse to unwrap.
        var kernel = new SampledSignal(Grid);
        for (int i = 0; i < Grid.Count; i++)
            kernel[i] = Complex.Exp(new Complex(0, -2 * Math.PI * Grid[i] * 0.0011));
        var polar = new VectorSignal(Grid);
        Assert.Throws<Exception>(() => new FilterProcessor(kernel).ProcessSignals(new List<VectorSignal> { polar }, new List<VectorSignal> { new VectorSignal(Grid) }));
    }

    [Fact]
    public void ConnectedArrayUpdatesItsOutputWhenAProcessorChanges()
    {
        var array = new ProcessorArrayFactory().CreateCollection<ChangeableGain>();
        var second = new ChangeableGain { Gain = new LowerBound(3.0) };
        array.Add(new ChangeableGain { Gain = new LowerBound(2.0) });
        array.Add(second);
        var input = new SignalBuffer(2, true, Grid);
        input.Values[0].Add(Ones());
        input.Values[1].Add(Ones());
        var output = new SignalBuffer(0, false, Grid);

        // The connector is not kept. Building it is enough to fill the output with 2 and 3 times
        // the ones inputs and to set the state to Done.
        new ProcessorArrayConnector(new ProcessorArrayView(array, DataObjectType.ENERGY), input, output);
        AssertClose(2, output.Values[0][1]);
        AssertClose(3, output.Values[1][1]);
        Assert.Equal(DataState.Done, output.State);

        // The gain changes after the connector was built, yet output 1 updates with no further
        // call, so the output follows changes to the array's processors.
        second.Gain = new LowerBound(5.0);
        AssertClose(5, output.Values[1][1]);
    }

    [Fact]
    public void ResamplingFilterAddsItsKernelInterpolatedOntoTheSignalGrid()
    {
        // Kernel known at 0 and 500 Hz only: 1 and -1, half a turn of phase apart.
        var kernel = new SampledSignal(new SampleGrid(new[] { 0.0, 500.0 }));
        kernel[0] = 1;
        kernel[1] = -1;
        var filter = new ResamplingFilter(kernel, new Resampler());
        var outputs = new List<ComplexSignal> { new ComplexSignal(Grid) };

        Assert.True(filter.ProcessSignals(new List<ComplexSignal> { Ones() }, outputs));

        // The filter adds its kernel to the input: 1 + 1 = 2 at 0 Hz, and 1 + (-1) = 0 at 500 Hz.
        AssertClose(2, outputs[0][0]);
        // At 250 Hz the interpolated kernel is j, magnitude 1 at phase π/2, halfway between 0 and
        // π. The sum is 1 + j, where a straight line between 1 and -1 would give 0.
        AssertClose(new Complex(1, 1), outputs[0][1]);
        AssertClose(0, outputs[0][2]);
    }

    [Fact]
    public void LeasePoolGivesTheLastTakerTheElementItself()
    {
        var element = new List<int> { 1 };
        var pool = new LeasePool<ICloneable>(1, new Lease(element));
        // With one element left, Acquire hands out the element itself rather than a clone.
        // Afterwards Peek is null and TryLock(1) fails.
        var taken = pool.Acquire();
        Assert.Same(element, ((Lease)taken).Items);
        Assert.Null(pool.Peek());
        Assert.False(pool.TryLock(1));
    }

    private class Lease : ICloneable
    {
        public readonly List<int> Items;

        public Lease(List<int> items) => Items = items;

        /// <summary>
        /// Clone copies the list, so Assert.Same on Items can tell the element from a clone.
        /// </summary>
        public object Clone() => new Lease(new List<int>(Items));
    }
}
