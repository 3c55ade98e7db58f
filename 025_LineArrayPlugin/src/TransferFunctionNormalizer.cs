/*
 * Finds the factor that scales a set of transfer functions so their largest sample magnitude
 * becomes 1. It takes the largest magnitude over every sample of every function and returns its
 * reciprocal, so a peak of 4 gives 0.25.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal static class TransferFunctionNormalizer
    {
        public static double GetNormalizationFactor(IEnumerable<PathAttenuation> transferFunctions)
        {
            // Count() here and the loop below enumerate the sequence separately, so a lazy
            // sequence is evaluated twice.
            Validate(transferFunctions);
            double maximum = 0d;
            foreach (PathAttenuation transferFunction in transferFunctions)
            {
                double magnitude = GetMaximumMagnitude(transferFunction);
                if (magnitude > maximum)
                {
                    maximum = magnitude;
                }
            }

            // maximum stays 0 when no sample has a positive magnitude, including when every
            // function is empty.
            if (maximum == 0d)
            {
                throw new ArgumentException("Input transfer functions must not have zero values only. The normalization factor would be infinity.");
            }

            return 1d / maximum;
        }

        private static void Validate(IEnumerable<PathAttenuation> transferFunctions)
        {
            if (transferFunctions == null)
            {
                throw new ArgumentNullException("Set of transfer functions must not be null.");
            }

            if (transferFunctions.Count() == 0)
            {
                throw new Exception("Set of transfer functions must not be empty.");
            }
        }

        private static double GetMaximumMagnitude(PathAttenuation transferFunction)
        {
            double maximum = 0d;
            for (int i = 0; i < transferFunction.Count; i++)
            {
                double magnitude = transferFunction[i].Magnitude;
                if (magnitude > maximum)
                {
                    maximum = magnitude;
                }
            }

            return maximum;
        }
    }
}
