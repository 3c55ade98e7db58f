/*
 * Wraps filter transfer functions and their selection for a line-array plugin, and applies them
 * during evaluation. ResampledFilterSet moves every input filter onto a target frequency grid
 * once, when it is built. FilterGroup, FilterGroupFactory and FilterGroupSelection expose named
 * filter definitions as selectable entry groups, and the selection is stored by name in the shared
 * definition set. FilterEvaluator looks up the reference path's source key in the first session's
 * block. It applies the inverted filter held at that key's position, then hands the result to the
 * block for distribution to receiver positions.
 */
namespace LineArrayPlugin {
    using Geometry;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Key = SurfaceMaterial;

    /// <summary>
    /// Holds a fixed snapshot: resampling runs only in the constructor, and Results keeps the order
    /// of the input filters.
    /// </summary>
    internal class ResampledFilterSet : IResultSet2 {
        private readonly Spectrum targetFrequencies;
        private readonly ITransferFunctionResampler transferFunctionResampler;
        private IList<PathNode> results;

        public ResampledFilterSet(IResultSet2 inputFilters, ITransferFunctionResampler transferFunctionResampler, Spectrum targetFrequencies) {
            Guard.NotNull(inputFilters, "inputFilters");
            Guard.NotNull(transferFunctionResampler, "transferFunctionResampler");
            Guard.NotNull(targetFrequencies, "targetFrequencies");
            this.transferFunctionResampler = transferFunctionResampler;
            this.targetFrequencies = targetFrequencies;
            // ToList forces the Select to run now, so the resampler is called once per input
            // filter here and not on each read of Results.
            Results = inputFilters.Results.Select(resample).ToList();
        }

        public IList<PathNode> Results {
            get {
                return results;
            }
            private set {
                results = value;
            }
        }

        private PathNode resample(PathNode sourceAccessor) {
            Double unitDelayCorrection;
            // The unit delay correction is written by pdbb but dropped here; only the returned
            // node is kept.
            return transferFunctionResampler.pdbb(sourceAccessor, targetFrequencies, out unitDelayCorrection);
        }
    }

    /// <summary>
    /// Items follow the order of input.Filters. Index is the position of SelectedValue among those entries'
    /// Name values.
    /// </summary>
    internal class FilterGroup : IEntryGroup {
        /// <summary>
        /// SelectedValue is read and written through this shared object, so setting Index changes
        /// the definition set itself.
        /// </summary>
        private readonly FilterDefinitionSet input;

        public FilterGroup(FilterDefinitionSet input, ILookup filterFactory) {
            Guard.NotNull(input, "input");
            Guard.NotNull(filterFactory, "filterFactory");
            this.input = input;
            // Items is built once with ToList, whereas Index re-reads input.Filters on every
            // access.
            this.Items = input.Filters.Select(filterFactory.Lookup).ToList();
        }

        public IList<IEntryInfo2> Items { get; private set; }

        public int Index {
            get {
                // Gives -1 when SelectedValue matches no Name. With duplicates, the first match wins.
                return input.Filters.Select(i => i.Name).ToList().IndexOf(input.SelectedValue);
            }

            set {
                // ElementAt throws ArgumentOutOfRangeException outside 0 to count minus 1. Only
                // the name is stored, so with names [A, B, A], setting Index to 2 stores "A" and
                // Index then reads back 0.
                input.SelectedValue = input.Filters.Select(i => i.Name).ElementAt(value);
            }
        }
    }

    [Export]
    internal class FilterGroupFactory : IFinder2 {
        private readonly ILookup filterFactory;

        public FilterGroupFactory(ILookup filterFactory) {
            Guard.NotNull(filterFactory, "filterFactory");
            this.filterFactory = filterFactory;
        }

        public IEntryGroup Find(FilterDefinitionSet input) {
            return new FilterGroup(input, filterFactory);
        }
    }

    internal class FilterGroupSelection : IGroupSource2 {
        public FilterGroupSelection(IFinder2 filterSelectionFactory, IOptionSet linearrayProperties) {
            Guard.NotNull(filterSelectionFactory, "filterSelectionFactory");
            Guard.NotNull(linearrayProperties, "linearrayProperties");
            // Flattens the options: each element of tofk contributes every entry of its Mode.grux,
            // and each entry becomes one group, in that order.
            Groups = linearrayProperties.tofk.SelectMany(i => i.Mode.grux).Select(filterSelectionFactory.Find).ToList();
        }

        public IList<IEntryGroup> Groups { get; private set; }
    }

    internal class FilterEvaluator : IFilterEvaluator {
        private readonly IResultSet2 invertedInputFilters;
        /// <summary>
        /// Set anew on every Evaluate call and read by the helpers that follow, so they must run
        /// after that assignment.
        /// </summary>
        private ISessionHost sessionHost;

        public FilterEvaluator(IResultSet2 invertedInputFilters) {
            Guard.NotNull(invertedInputFilters, "invertedInputFilters");
            this.invertedInputFilters = invertedInputFilters;
        }

        public SoundPath[] Evaluate(IProcessingContext context, ReceiverInput[] inputs, Tuple<FrameInfo, SoundPath> reference) {
            // The context must implement ISessionHost; otherwise sessionHost is null and
            // getFlowGroup fails on it.
            sessionHost = context as ISessionHost;
            IFlowGroup flowGroup = getFlowGroup();
            // Single throws when no source, or more than one source, has an Id equal to the
            // reference frame.
            Key key = findKey(reference, flowGroup);
            // This index selects the inverted filter, so invertedInputFilters.Results must be in
            // the same order as the flow group's Sources keys.
            Int32 keyIndex = indexOfKey(flowGroup, key);
            SoundPath invertedReference = applyInvertedFilter(reference, keyIndex);
            return distributeToReceivers(inputs, flowGroup, key, invertedReference);
        }

        private SoundPath[] distributeToReceivers(ReceiverInput[] inputs, IFlowGroup flowGroup, Key key, SoundPath source) {
            SoundPath[] result = new SoundPath[inputs.Length];
            // Insert fills these, but only result is returned.
            Double[] secondaryResults = new Double[inputs.Length];
            // result has one slot per input, and positions are passed in the same order as inputs.
            flowGroup.Insert(
                key,
                inputs.Select(i => i.Position).ToArray(),
                source,
                sessionHost.Config.Frame,
                true,
                result,
                secondaryResults);
            return result;
        }

        private SoundPath applyInvertedFilter(Tuple<FrameInfo, SoundPath> reference, Int32 keyIndex) {
            // The frame in Item1 is used only to find the key; only the path in Item2 is filtered.
            return new PathAttenuation(invertedInputFilters.Results[keyIndex]).rqsv(reference.Item2);
        }

        private static Int32 indexOfKey(IFlowGroup flowGroup, Key key) {
            // The flow group must be a Block, or the cast throws InvalidCastException; IndexOf
            // gives -1 for an absent key.
            return ((Block)flowGroup).Sources.IndexOf(key);
        }

        private static Key findKey(Tuple<FrameInfo, SoundPath> reference, IFlowGroup flowGroup) {
            return ((Block)flowGroup).Sources.Single(k => k.Id == reference.Item1);
        }

        private IFlowGroup getFlowGroup() {
            // First throws when the host has no sessions.
            return sessionHost.Sessions.First().Context;
        }
    }
}
