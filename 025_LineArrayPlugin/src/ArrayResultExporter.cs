/*
 * Turns a filter chain's response into file bytes and saves them. Export calls the steps in order.
 * ComputeSpectra drives the chain with a unit spectrum and gives the channel spectra to the
 * validator's Update. Validate may then raise a warning. BuildFilterData turns each spectrum into
 * a FilterState patch for one of the validator target's items and takes the target's bytes.
 * WriteFile saves those bytes at a path the user picks. The validator carries the spectra and the
 * patches from one step to the next.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    using ComplexSpectrum = AudioChannel;
    // A channel's spectrum read value by value (magnitude and phase) is a LevelSpectrum.
    using nssl = LevelSpectrum;

    internal class ArrayResultExporter
    {
        private const double Tolerance = 1.0E-05;
        private readonly BandSet bandSet;
        private readonly ChainConfig chainConfig;
        private readonly string name;
        private readonly IDocumentSession session;
        private readonly IValidator2 validator;

        private readonly IViewSettings viewSettings;

        private readonly IMessageBoxFactory messageBoxFactory;

        internal ArrayResultExporter(ChainConfig chainConfig, IDocumentSession session, BandSet bandSet, string name, IValidator2 validator, IViewSettings viewSettings, IMessageBoxFactory messageBoxFactory)
        {
            this.messageBoxFactory = messageBoxFactory;
            this.viewSettings = viewSettings;
            this.validator = validator;
            this.session = session;
            this.chainConfig = chainConfig;
            this.bandSet = bandSet;
            this.name = name;
        }

        internal void Export()
        {
            var spectra = ComputeSpectra();
            // A true result only shows the warning; the export still goes on to build and write
            // the data.
            if (validator.Validate()) { ShowWarning(); }
            var data = BuildFilterData(spectra);
            WriteFile(data, name);
        }

        public void WriteFile(byte[] data, string baseName)
        {
            var dialog = viewSettings.yvwj();
            var filter = new FileFilter(new[] { "xglc" }, Strings.seur);
            dialog.ywfe(new[] { filter, new FileFilter(new[] { "*" }, "") });
            dialog.ywff(filter);
            dialog.ywfg(false);
            dialog.ywfh(Strings.sevb);
            // Drops every character that is neither a word character (letter, digit, underscore)
            // nor a hyphen, so a name "Main L/R-1" proposes "MainLR-1.xglc".
            string fileName = Regex.Replace(baseName, @"[^\w-]", "") + ".xglc";
            dialog.ywfj(fileName);
            if (!dialog.ywfk()) { return; }
            using (var fs = new FileStream(dialog.gilx, FileMode.Create))
            {
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
            }
        }

        private List<ComplexSpectrum> ComputeSpectra()
        {
            // A single-channel input on the band set's frequency grid. Every bin of channel 0 is
            // then set to 1 + 0i, so the chain's output is its own response to a flat unit input.
            var input = new ChannelInfo2(1, true, BandConverter.ToSpectrum(bandSet));
            int count = input.qbiq[0].osqc.Count;
            for (int index = 0; index < count; index++) { input.qbiq[0].set_osqc(index, new System.Numerics.Complex(1, 0)); }
            var stage = new FilterStage(chainConfig, input);
            var chain = new ConvolutionChain(session, stage.OutputBuffer, input, ConvolutionChain.ChainMode.elfs, false, null, new ChannelInfo2(1, false, stage.OutputBuffer.qbiq[0].osqc));
            // Polls once a millisecond on the calling thread until the chain's output reports
            // Ready; the loop has no other exit.
            while (((DataObjectBase)chain.Output).State != DataObjectState.Ready) { System.Threading.Thread.Sleep(1); }
            var spectra = chain.Output.qbiq;
            validator.Update(spectra);
            chain.Dispose();
            stage.Release();
            return new List<ComplexSpectrum>(spectra);
        }

        private byte[] BuildFilterData(List<ComplexSpectrum> spectra)
        {
            // Items are taken group by group, in order, and paired with spectra by a running
            // index. With groups of 2 and 3 items, spectra 0–1 go to the first group and 2–4 to
            // the second. An item past the last spectrum makes the list index throw.
            var groups = validator.Target.xfhu();
            var patches = new List<FilterPatch>();
            int index = 0;
            foreach (var group in groups)
            {
                foreach (var item in group)
                {
                    var patch = new euwm(this.CreateFilterState(spectra[index]), (eutx)item.whvb);
                    patches.Add(patch);
                    index++;
                }
            }
            validator.Apply(patches);
            validator.Target.qaon.mvkb(patches);
            return validator.Target.qaom;
        }

        /// <summary>
        /// Reads each bin's two values as magnitude and phase. The spectrum counts as flat when
        /// every wrapped phase is within 1e-5 of zero and every magnitude is within 1e-5 of bin
        /// 0's.
        /// </summary>
        private FilterState CreateFilterState(ComplexSpectrum spectrum)
        {
            var state = new FilterState();
            int count = spectrum.osqc.Count;
            var levels = (nssl)spectrum;
            state.vysm = false;
            double[] magnitudes = new double[count];
            double[] phases = new double[count];
            bool isFlat = true;
            for (int index = 0; index < count; index++)
            {
                magnitudes[index] = levels[index].qblh.kypu;
                phases[index] = levels[index].qblh.rhyc;
                // Example: magnitudes 2, 2, 2 with phases 0, 2π, 0 count as flat, because 2π wraps
                // to 0; magnitudes 2, 2.1, 2 do not. A NaN phase or magnitude fails no comparison,
                // so it never clears isFlat.
                if (Math.Abs(WrapPhase(phases[index])) > 1.0E-05 || index > 0 && Math.Abs(magnitudes[index] - magnitudes[0]) > 1.0E-05) { isFlat = false; }
            }
            // A flat spectrum is reduced to one value taken from bin 0. A zero-length spectrum
            // also reaches this branch, because the loop never runs.
            if (isFlat) { state.vysm = new ComplexDistance(levels[0].qblh).sqkj; }
            else
            {
                var bands = Acoustics.mevb(Acoustics.PathKind.semd);

                var transform = new laqx();
                transform.dadq.xjzt(bands, magnitudes, phases, 0);

                state.vysm.ekjn(transform);
            }
            return state;
        }

        /// <summary>
        /// Moves the phase by whole turns of 2π into [-π, π]: 7 becomes 7 - 2π ≈ 0.717, and -4
        /// becomes -4 + 2π ≈ 2.283. A NaN passes through unchanged.
        /// </summary>
        private static double WrapPhase(double phase)
        {
            for (; phase > Math.PI; phase -= 6.2831853071795862) { }
            for (; phase < -Math.PI; phase += 6.2831853071795862) { }
            return phase;
        }

        private void ShowWarning()
        {
            var messageBox = messageBoxFactory.vdpx();
            messageBox.cljy = Strings.sevf;
            messageBox.cljw = MessageIcon.vfjx;
            messageBox.cljx = Strings.sevi;
            messageBox.cljv = MessageButtons.vfjd;
            messageBox.ttes();
        }
    }
}
