/*
 * Builds and tears down chains of Convolution objects joined by single-channel ChannelInfo2
 * buffers. ConvolutionChain links an optional source stage, an output stage and an optional
 * options stage, so that each convolution reads the buffer the previous one writes.
 * StereoConvolver wraps such a chain and feeds its first output buffer into a SoundPressureSink.
 * Convolver and FilterStage each manage a single sink or convolution. Each class guards its
 * cleanup with a flag, so repeated Dispose or Release calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    class Convolver : IDisposableContext, IDisposable
    {
        private readonly WeightList m_Weights;
        private readonly EnergyAccumulatingSink m_Sink;
        private bool m_Disposed;

        public Convolver(ChainConfig config, IDocumentSession session)
        {
            m_Weights = new WeightList();
            // The sink reads the session bindings through two filter caches, the session palette
            // and then the config filter, and accumulates into the weight list that Context
            // exposes.
            m_Sink = new EnergyAccumulatingSink(session.Bindings, new List<FilterCache> { session.Palette, config.Filter }, m_Weights);
        }

        public WeightList Context
        {
            get { return m_Weights; }
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                // The flag is set before detaching, so a second Dispose never detaches the sink
                // twice.
                m_Disposed = true;
                m_Sink.Detach();
            }
        }
    }

    class FilterStage
    {
        private ChannelInfo2 m_Input;
        private readonly ChannelInfo2 m_Output;
        private readonly Convolution m_Convolution;
        private ConvolutionInput m_FilterInput;
        private bool m_Released;

        public FilterStage(ChainConfig config, ChannelInfo2 input)
        {
            m_FilterInput = new ConvolutionInput((ChannelDefinition)config.Filter, DataObjectType.Filter);
            m_Input = input;
            // The output buffer is a new single-channel buffer on the execution context of the
            // input's first channel; the input must therefore have at least one channel.
            m_Output = new ChannelInfo2(1, false, m_Input.Channels[0].Context);
            m_Convolution = new Convolution(m_FilterInput, m_Input, m_Output);
        }

        public void Release()
        {
            if (!m_Released)
            {
                m_Released = true;
                m_Convolution.Detach();
            }
        }

        public ChannelInfo2 OutputBuffer
        {
            get { return m_Output; }
        }
    }

    class StereoConvolver : IDisposableSession, IDisposable
    {
        private readonly ConvolutionChain m_Chain;
        private readonly SoundPressureSink m_Sink;
        private readonly ISoundPressureOutput m_Output;
        private readonly ObservedDataObject m_Observed;
        private bool m_Disposed;

        public StereoConvolver(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 output, IWorkspaceItem item)
        {
            m_Observed = new ObservedDataObject(session.Context);
            // SkipSources leaves the options stage on, but with a null output and validation off
            // no validation sink is made; the chain ends in a fresh single-channel buffer on the
            // input's first channel context.
            m_Chain = new ConvolutionChain(session, input, null, ConvolutionChain.ChainMode.SkipSources, false, item, new ChannelInfo2(1, false, input.Channels[0].Context));
            m_Output = new ISoundPressureOutput();
            // The sink watches the chain's first output buffer, which is the buffer the options
            // convolution writes, and reports through m_Output.
            m_Sink = new SoundPressureSink(m_Observed, m_Chain.Input, output, m_Output);
        }

        public ISoundPressureOutput Session
        {
            get { return m_Output; }
        }

        /// <summary>
        /// Returns the same object as Session.
        /// </summary>
        public ISoundPressureOutput State
        {
            get { return m_Output; }
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                // The chain is disposed before the sink that reads its buffer.
                m_Chain.Dispose();
                m_Sink.Dispose();
            }
        }
    }

    class ConvolutionChain : IExecution, IDisposable
    {
        private readonly ChannelInfo2 m_FinalOutput;
        private List<ChannelInfo2> m_OutputChannels;
        private List<ChannelInfo2> m_SourceChannels;
        private Convolution m_OptionsConvolution;
        private List<Convolution> m_OutputConvolutions;
        private List<Convolution> m_SourceConvolutions;
        private ValidatedCalculationSink m_ValidationSink;
        private ConvolutionInput m_OptionsInput;
        private bool m_Disposed;

        /// <summary>
        /// Stages are built in a fixed order: sources first, then outputs, then options, because
        /// the options convolution writes into m_OutputChannels[0], which only exists after
        /// CreateOutputStage. Example with 2 sources, 3 outputs and Default mode: sources give
        /// input→s1→s2; options read s2 into a new buffer c0; outputs give c0→o1→o2→finalOutput.
        /// </summary>
        public ConvolutionChain(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 output, ChainMode mode, bool validate, IWorkspaceItem item, ChannelInfo2 finalOutput)
        {
            m_FinalOutput = finalOutput;
            ExecutionContext context = input.Channels[0].Context;
            ChannelInfo2 optionsInput = null;
            bool withOptions = !mode.HasFlag(ChainMode.SkipOptions);
            if (!mode.HasFlag(ChainMode.SkipSources))
            {
                // The source stage's last buffer becomes the input of whatever follows.
                input = CreateSourceStage(session, context, input);
            }
            if (withOptions)
            {
                optionsInput = input;
                // With options on, the output stage starts from a fresh buffer that the options
                // convolution fills from the previous stage's result.
                input = new ChannelInfo2(1, false, context);
            }
            List<IChangeNotifier> notifiers;
            CreateOutputStage(session, context, input, out notifiers);
            if (withOptions)
            {
                if (item != null)
                {
                    // The project watcher joins the output inputs in the notifier list that the
                    // validation sink receives.
                    notifiers.Add(new ProjectChangeWatcher(item));
                }
                CreateOptionsStage(session, optionsInput, output, notifiers, validate);
            }
        }

        public ChannelInfo2 Input
        {
            // This is the first output-stage buffer: the one the options convolution writes, or
            // the chain's input when options are skipped.
            get { return m_OutputChannels.First(); }
        }

        public ChannelInfo2 Output
        {
            // This is always the finalOutput passed to the constructor, since CreateOutputStage
            // appends it last.
            get { return m_OutputChannels.Last(); }
        }

        /// <summary>
        /// The chain's first output buffer (Input), which a source's monitor reads.
        /// </summary>
        public ChannelInfo2 Kernel
        {
            get { return Input; }
        }

        public ChannelInfo2 lnqn
        {
            get { return Input; }
        }

        /// <summary>
        /// Pauses the chain while a set of changes is made (Pause); EndUpdate resumes it.
        /// </summary>
        public void BeginUpdate()
        {
            Pause();
        }

        public void EndUpdate()
        {
            Resume();
        }

        public void Pause()
        {
            // m_OptionsInput is only set when the options stage was built, so Pause and Resume
            // need a chain created without SkipOptions.
            m_OptionsInput.Suspend();
        }

        public void Suspend()
        {
            Pause();
        }

        public void Resume()
        {
            m_OptionsInput.Resume();
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                // Cleanup runs from the options end back to the sources, and stages that were
                // never built are skipped.
                if (m_OptionsConvolution != null)
                {
                    m_OptionsConvolution.Detach();
                }
                if (m_ValidationSink != null)
                {
                    m_ValidationSink.Detach();
                }
                if (m_OutputConvolutions != null)
                {
                    foreach (Convolution convolution in m_OutputConvolutions)
                    {
                        convolution.Detach();
                    }
                }
                if (m_SourceConvolutions != null)
                {
                    foreach (Convolution convolution in m_SourceConvolutions)
                    {
                        convolution.Detach();
                    }
                }
            }
        }

        public void Stop()
        {
            if (m_OutputConvolutions != null)
            {
                // Runs the last output convolution, the one writing finalOutput, with no upper
                // limit; Last requires at least one output definition.
                m_OutputConvolutions.Last().RunUntil(long.MaxValue);
            }
        }

        private ChannelInfo2 CreateSourceStage(IDocumentSession session, ExecutionContext context, ChannelInfo2 input)
        {
            m_SourceConvolutions = new List<Convolution>();
            m_SourceChannels = new List<ChannelInfo2>();
            m_SourceChannels.Add(input);
            foreach (ChannelDefinition source in session.Sources)
            {
                // Adds one buffer per source after the input, so n sources give n + 1 buffers and
                // convolution k runs from buffer k to k + 1.
                m_SourceChannels.Add(new ChannelInfo2(1, false, context));
            }
            int index = 0;
            foreach (ChannelDefinition source in session.Sources)
            {
                ConvolutionInput sourceInput = new ConvolutionInput(source, DataObjectType.Filter);
                m_SourceConvolutions.Add(new Convolution(sourceInput, m_SourceChannels[index], m_SourceChannels[index + 1]));
                index++;
            }
            // Only the first source convolution gets a latency of 200; First requires at least one
            // source.
            m_SourceConvolutions.First().SetLatency(200);
            return m_SourceChannels.Last();
        }

        private void CreateOptionsStage(IDocumentSession session, ChannelInfo2 input, ChannelInfo2 output, List<IChangeNotifier> notifiers, bool validate)
        {
            if (validate)
            {
                // Validation uses DataObjectType.Undefined for the options input, while the
                // unvalidated path uses Filter.
                m_OptionsInput = new ConvolutionInput((ChannelDefinition)session.Options, DataObjectType.Undefined);
            }
            else
            {
                m_OptionsInput = new ConvolutionInput((ChannelDefinition)session.Options, DataObjectType.Filter);
            }
            m_OptionsConvolution = new Convolution(m_OptionsInput, input, m_OutputChannels[0]);
            if (validate)
            {
                // The validation sink writes to the chain's output argument and listens to the
                // collected notifiers.
                m_ValidationSink = new ValidatedCalculationSink(session.Options, m_OptionsInput, output, notifiers);
            }
        }

        private void CreateOutputStage(IDocumentSession session, ExecutionContext context, ChannelInfo2 input, out List<IChangeNotifier> notifiers)
        {
            m_OutputConvolutions = new List<Convolution>();
            m_OutputChannels = new List<ChannelInfo2>();
            m_OutputChannels.Add(input);
            // Adds Outputs.Count − 1 intermediate buffers, then finalOutput. For 3 outputs the
            // list is input, o1, o2, finalOutput, giving three convolutions.
            for (int channel = 0; channel < session.Outputs.Count - 1; channel++)
            {
                m_OutputChannels.Add(new ChannelInfo2(1, false, context));
            }
            m_OutputChannels.Add(m_FinalOutput);
            int index = 0;
            notifiers = new List<IChangeNotifier>();
            foreach (ChannelDefinition outputDefinition in session.Outputs)
            {
                ConvolutionInput outputInput = new ConvolutionInput(outputDefinition, DataObjectType.Filter);
                // Each output's ConvolutionInput is also a change notifier for the options-stage
                // validation.
                notifiers.Add(outputInput);
                m_OutputConvolutions.Add(new Convolution(outputInput, m_OutputChannels[index], m_OutputChannels[index + 1]));
                index++;
            }
        }

        /// <summary>
        /// Flags combine: SkipOptions | SkipSources builds the output stage only.
        /// </summary>
        [Flags]
        public enum ChainMode
        {
            None = 0,
            // Nothing skipped, as a chain is built by default.
            Default = None,
            SkipOptions = 1,
            SkipSources = 2,
            // The array's result export: the sources' and outputs' filters without the options
            // (the network's maximum-gain stage).
            elfs = SkipOptions,
        }
    }
}
