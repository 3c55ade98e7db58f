/*
 * Convolves the real parts of a level spectrum with a filter template in the band domain and
 * returns a new spectrum laid out like the template.
 */
namespace LineArrayPlugin
{
    internal class TransferFunctionMultiplier : IPointTransformer
    {
        public LevelSpectrum Multiply(LevelSpectrum spectrum, Spectrum filterTemplate)
        {
            BandSet inputBands = BandConverter.ToBands((SpectrumData)(object)spectrum.Values);
            BandSet templateBands = BandConverter.ToBands((SpectrumData)(object)filterTemplate);
            IPathPair convolver = new IPathPair(inputBands);
            double[] realParts = new double[spectrum.Values.Count];
            LevelSpectrum result;
            double[] output;
            BandSet outputBands;

            // Only the real part of each value is loaded; the imaginary parts are dropped.
            for (int i = 0; i < spectrum.Values.Count; i++)
            {
                realParts[i] = spectrum.Values[i].Real;
            }

            ((IConvolutionOperator)convolver).Samples(inputBands, realParts);
            convolver = convolver.Convolve(templateBands);
            result = new LevelSpectrum(filterTemplate);
            ((IConvolutionOperator)convolver).Samples(out outputBands, out output);

            // The result length follows the template, and each output sample becomes a complex
            // number built from one real value.
            for (int j = 0; j < result.Values.Count; j++)
            {
                result.Values[j] = new ComplexNumber(output[j]);
            }

            return result;
        }
    }
}
