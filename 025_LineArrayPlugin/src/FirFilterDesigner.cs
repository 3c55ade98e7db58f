/*
 * Turns a sampled transfer function into scaled FIR coefficients for a channel. The static
 * DesignFir makes a one-shot instance, and the private DesignFir runs the steps in a fixed order,
 * each reading the field the previous step left. The weighted spectrum goes into transform, and
 * CreateFilter builds filter from it. ApplyOffset and ConvertToImpulseResponse then rework filter
 * and fill coefficients, and the fade window and scale edit coefficients in place. Failed creation
 * or conversion surfaces as an exception.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Creates FIR filters based on transfer functions
    /// </summary>
    internal class FirFilterDesigner
    {
        private readonly PathAttenuation transferFunction;
        private readonly IParameterSet2 parameters;
        private SpectralTransform transform;
        private ImpulseFilter filter;
        private double[] coefficients;

        private FirFilterDesigner(PathAttenuation transferFunction, IParameterSet2 parameters)
        {
            this.transferFunction = transferFunction;
            this.parameters = parameters;
        }

        public static ChannelTarget DesignFir(PathAttenuation transferFunction, IParameterSet2 parameters)
        {
            FirFilterDesigner designer = new FirFilterDesigner(transferFunction, parameters);
            return designer.DesignFir();
        }

        private ChannelTarget DesignFir()
        {
            ComputeSpectrum();
            CreateFilter();
            ApplyOffset();
            ConvertToImpulseResponse();
            ApplyFadeWindow();
            ApplyScale();
            // An array implements ICollection<double>, so the cast hands over this same array.
            return new ChannelTarget(parameters.Unit, (ICollection<double>)coefficients);
        }

        private void ComputeSpectrum()
        {
            BandSet bands = BandConverter.ToBands(transferFunction.Data as SpectrumData);
            SampleWeight[] weights;
            new WindowDesigner(WindowType.Default, WindowShape.Default, 8, 1d, 0d, WindowKind.Tapered, 18000d).Design(bands.GetFrequencies(), out weights);
            transform = new SpectralTransform(bands);
            double[] realParts = new double[transferFunction.Count];
            double[] imaginaryParts = new double[transferFunction.Count];

            // Each sample is multiplied by the weight at the same index, so weights needs at least
            // transferFunction.Count entries.
            for (int i = 0; i < transferFunction.Count; i++)
            {
                realParts[i] = transferFunction[i].Real * weights[i].Weight;
                imaginaryParts[i] = transferFunction[i].Imaginary * weights[i].Weight;
            }

            ((ISpectralTransform)transform).SetSpectrum(bands, realParts, imaginaryParts, 0d);
        }

        private void CreateFilter()
        {
            filter = null;
            ConversionStatus status = null;
            if (FilterConverter.CreateFir(transform, false, parameters.Index, parameters.Unit.lwpn, ref filter, ref status) == ConversionResult.Failed)
            {
                throw new Exception("FIR Creation failed.");
            }
        }

        private void ApplyOffset()
        {
            bool stable;
            double[] realParts, imaginaryParts;
            filter.Coefficients(out realParts, out imaginaryParts, out stable);
            // Only the first frequency-domain coefficient is scaled by Offset, and the arrays are
            // written back with DataDomain.Frequency before the conversion step.
            realParts[0] *= parameters.Offset;
            imaginaryParts[0] *= parameters.Offset;
            filter.Coefficients(ImpulseFilter.DataDomain.Frequency, true, realParts, imaginaryParts, stable);
        }

        private void ConvertToImpulseResponse()
        {
            ConversionStatus status = null;
            if (FilterConverter.ToImpulseResponse(ref filter, ref status) == ConversionResult.Failed)
            {
                throw new Exception("Failed to convert TF to IR");
            }

            double[] realParts, imaginaryParts;
            bool stable;
            filter.Coefficients(out realParts, out imaginaryParts, out stable);
            coefficients = new double[realParts.Length];

            //Shift the IR by half its length.
            for (int i = 0; i < realParts.Length / 2; i++)
            {
                // For length 8, outputs 0 to 3 take inputs 4 to 7 and outputs 4 to 7 take inputs 0
                // to 3.
                coefficients[i] = realParts[i + realParts.Length / 2];
                coefficients[i + realParts.Length / 2] = realParts[i];
            }
        }

        private void ApplyFadeWindow()
        {
            // Raised-cosine fade-in over the first 5% of samples, where the argument reaches π at
            // i = 0.05·N and the factor reaches 1. With N = 100, i runs 0 to 4 with factors 0,
            // about 0.10, 0.35, 0.65 and 0.90.
            for (int i = 0; i < 0.05 * coefficients.Length; i++)
            {
                coefficients[i] *= 0.5 * (1d - Math.Cos(20 * Math.PI * i / coefficients.Length));
            }

            for (int i = coefficients.Length - 1; i > 0.95 * (coefficients.Length - 1); i--)
            {
                // Mirror image at the tail, using the distance from the last sample: with N = 100,
                // i runs 99 down to 95, and sample 99 becomes 0.
                coefficients[i] *= 0.5 * (1d - Math.Cos(20 * Math.PI * (coefficients.Length - 1 - i) / coefficients.Length));
            }
        }

        private void ApplyScale()
        {
            for (int i = 0; i < coefficients.Length; i++)
            {
                coefficients[i] *= parameters.Scale;
            }
        }
    }
}
