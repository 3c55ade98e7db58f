/*
 * Converts between a spectrum's node frequencies and a band description made of lowest frequency,
 * bands per octave and node count. ToBands rejects spectra whose spacing does not give a whole
 * number of bands per octave.
 */
using System;

namespace LineArrayPlugin {
    class BandConverter {
        public static BandSet ToBands(SpectrumData spectrum) {

            double lf = spectrum[0];
            double hf = spectrum[spectrum.Count - 1];
            double total = spectrum.Count - 1;

            double logLow = Math.Log(lf, 2);
            double logHigh = Math.Log(hf, 2);
            double bandsPerOctave = total / (logHigh - logLow);
            // Values within 0.001 of an integer pass. For example, 100 to 1600 Hz with 13 nodes is
            // 12 intervals over 4 octaves, which gives 3.0 and is accepted.
            if ((bandsPerOctave + 0.001) % 1 > 0.002) throw new Exception("bands per octave is no integer");
            int bpo = (int)Math.Round(bandsPerOctave);

            int n = spectrum.Count;
            return new BandSet(lf, bpo, n);

        }
        public static SpectrumData ToSpectrum(BandSet bands) {
            double[] nodes = bands.bahz();
            return new SpectrumData(nodes[0], nodes[nodes.Length - 1], nodes.Length);

        }
    }
}
