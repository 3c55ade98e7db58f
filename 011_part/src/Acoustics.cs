/*
 * Turns room-acoustic inputs into a score between 0 and 1. ComputeSpectrumExposure takes
 * reflection delays and per-third-band levels and derives an onset time and reverberant energies.
 * ComputeBandMatrix then builds a 7-by-14 matrix of modulation transfer values, each row is scaled
 * by a signal-to-noise fraction, and ComputeScoreByMode turns the rows into band indices through
 * ConvertProbabilityToLogit and weights them. The arrays assume 21 third bands grouped in threes
 * into 7 bands. Other helpers run the same scoring on synthetic level sets, and the scenario
 * builders feed fixed room data through the full path.
 */
using System;

public partial class Acoustics
{
    /// <summary>
    /// One level per band, used by ComputeSinrFraction; the further a band's level is above its
    /// entry, the smaller that band's threshold term.
    /// </summary>
    private static double[] ReceptionThresholds = new double[] { 46.0, 27.0, 12.0, 6.5, 7.5, 8.0, 12.0 };
    /// <summary>
    /// Six masking factors that ComputeSinrFraction picks by the previous band's level in 10 dB
    /// steps. Below 46 there is no masking, 46 to under 56 uses the first factor, and 96 or above
    /// uses the last.
    /// </summary>
    private static double[] MaskingSlopes = new double[] { 0.0001, 0.000316, 0.003162, 0.01, 0.031622, 0.1 };

    /// <summary>
    /// Maps each of the first 7 levels L to 1/(1+10^(-L/10)), which gives 0.5 at 0 dB and about
    /// 0.909 at 10 dB. The output always has 7 entries, so levels needs at least 7. Because f/(1-f)
    /// equals 10^(L/10), ConvertProbabilityToLogit turns these fractions back into L, clipped to
    /// plus or minus 15.
    /// </summary>
    public static void ConvertDbToFraction(double[] levels, out double[] fractions)
    {
        fractions = new double[7];

        for (int band = 0; band < fractions.Length; band++)
        {
            fractions[band] = 1.0 / (1.0 + Math.Pow(10.0, -levels[band] / 10.0));
        }
    }

    /// <summary>
    /// Works like ConvertDbToFraction but adds two penalty terms to the denominator: a threshold
    /// ratio from ReceptionThresholds and, from band 1 on, a masking ratio driven by the band
    /// below. Example for band 1 with levels 70 then 60: the threshold term is 10^((27-60)/10),
    /// about 0.0005, and masking is 0.003162 times 10^((70-60)/10), about 0.0316, so the fraction
    /// is about 1/1.032, or 0.969.
    /// </summary>
    public static void ComputeSinrFraction(double[] levels, out double[] fractions)
    {
        fractions = new double[7];
        for (int band = 0; band < fractions.Length; band++)
        {
            double thresholdRatio = Math.Pow(10.0, (ReceptionThresholds[band] - levels[band]) / 10.0);
            double maskingRatio = 0.0;
            // Band 0 has no lower neighbour, so its masking term stays 0.
            if (band > 0)
            {
                if (levels[band - 1] < 46.0)
                {
                    maskingRatio = 0.0;
                }
                else if (levels[band - 1] < 56.0)
                {
                    maskingRatio = MaskingSlopes[0];
                }
                else if (levels[band - 1] < 66.0)
                {
                    maskingRatio = MaskingSlopes[1];
                }
                else if (levels[band - 1] < 76.0)
                {
                    maskingRatio = MaskingSlopes[2];
                }
                else if (levels[band - 1] < 86.0)
                {
                    maskingRatio = MaskingSlopes[3];
                }
                else if (levels[band - 1] < 96.0)
                {
                    maskingRatio = MaskingSlopes[4];
                }
                else if (levels[band - 1] >= 96.0)
                {
                    maskingRatio = MaskingSlopes[5];
                }

                // Masking grows with how far the lower band exceeds this one: 10 dB more below
                // multiplies the chosen factor by 10.
                maskingRatio *= Math.Pow(10.0, (levels[band - 1] - levels[band]) / 10.0);
            }

            fractions[band] = 1.0 / (1.0 + thresholdRatio + maskingRatio);
        }
    }

    /// <summary>
    /// Expects transferValues shaped 7 by 14. Each value m becomes 10*log10(m/(1-m)) dB clipped to
    /// [-15, 15], the 14 results are averaged per band, and the mean is mapped linearly so -15
    /// gives 0 and +15 gives 1. For example, m = 0.5 gives 0 dB and an index of 0.5.
    /// </summary>
    public static void ConvertProbabilityToLogit(double[,] transferValues, out double[] indices)
    {
        indices = new double[7];
        for (int band = 0; band < 7; band++)
        {
            double sum = 0.0;
            for (int modulation = 0; modulation < 14; modulation++)
            {
                double value = transferValues[band, modulation];
                // Values at or beyond 0 and 1 are pinned to the clip limits directly, which keeps
                // the logarithm away from zero and negative arguments.
                if (value <= 0.0)
                {
                    value = -15.0;
                }
                else if (value >= 1.0)
                {
                    value = 15.0;
                }
                else
                {
                    value = 10.0 * Math.Log10(value / (1.0 - value));
                    if (value < -15.0)
                    {
                        value = -15.0;
                    }
                    else if (value > 15.0)
                    {
                        value = 15.0;
                    }
                }

                // Dividing each term by 14 as it is added gives the mean without a second pass.
                sum += value / 14.0;
            }

            indices[band] = (sum + 15.0) / 30.0;
        }
    }

    /// <summary>
    /// Weights for ScoreMode.Weighted; they sum to 1, so equal indices x give a score of x.
    /// </summary>
    private static double[] BandWeights = new double[] { 0.13, 0.14, 0.11, 0.12, 0.19, 0.17, 0.14 };
    /// <summary>
    /// Per-band weights for ScoreMode.Cascaded; they sum to 1.381.
    /// </summary>
    private static double[] AlphaWeights = new double[] { 0.085, 0.127, 0.23, 0.233, 0.309, 0.224, 0.173 };
    /// <summary>
    /// Six weights on adjacent band pairs for ScoreMode.Cascaded. They sum to 0.381, so with every
    /// index equal to x the cascaded score is 1.381x - 0.381x = x.
    /// </summary>
    private static double[] BetaWeights = new double[] { 0.085, 0.078, 0.065, 0.011, 0.047, 0.095 };

    /// <summary>
    /// Converts the matrix into 7 band indices and combines them according to mode. Weighted is a
    /// plain weighted sum. Cascaded adds each band's alpha term and subtracts a beta-weighted
    /// geometric mean of each band with the next. Any other mode value leaves the score at 0.
    /// </summary>
    public static void ComputeScoreByMode(double[,] transferValues, ScoreMode mode, out double score)
    {
        ConvertProbabilityToLogit(transferValues, out double[] indices);
        score = 0.0;
        switch (mode)
        {
            case ScoreMode.Weighted:
                for (int i = 0; i < indices.Length; i++)
                {
                    score += indices[i] * BandWeights[i];
                }
                break;
            case ScoreMode.Cascaded:
                for (int i = 0; i < indices.Length; i++)
                {
                    score += indices[i] * AlphaWeights[i];
                    // The last band has no upper neighbour, so only six pair terms are subtracted.
                    if (i + 1 < indices.Length)
                    {
                        score -= BetaWeights[i] * Math.Sqrt(indices[i] * indices[i + 1]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns 0.163*V / (m*V - S*ln(1-a)), where m is an air term that grows with the square of
    /// the frequency divided by 1000 and falls with the atmosphere's humidity. The -ln(1-a) term
    /// rises without bound as a nears 1, and a must stay below 1 for the logarithm to be defined.
    /// </summary>
    public static double ComputeDistanceFromAttenuation(double frequency, double absorption, double volume, double surface, IAtmosphereModel atmosphere)
    {
        double airAbsorption = 0.068096 * Math.Pow(frequency / 1000.0, 2.0) / atmosphere.Humidity;
        return 0.163 * volume / (airAbsorption * volume - surface * Math.Log(1.0 - absorption));
    }

    /// <summary>
    /// Solves the ComputeDistanceFromAttenuation relation for absorption: given a value T, it
    /// returns the a for which that method yields T, namely a = 1 - exp((m*V - 0.163*V/T)/S), using
    /// the same air term m.
    /// </summary>
    public static double ComputeAttenuationFactor(double frequency, double reverberationTime, double volume, double surface, IAtmosphereModel atmosphere)
    {
        double airAbsorption = 0.068096 * Math.Pow(frequency / 1000.0, 2.0) / atmosphere.Humidity;
        return 1.0 - Math.Exp((airAbsorption * volume - 0.163 * volume / reverberationTime) / surface);
    }

    /// <summary>
    /// Uses the same air term, but absorption enters linearly as S*a instead of -S*ln(1-a), so the
    /// result stays finite at a = 1.
    /// </summary>
    public static double ComputeSpreadDistance(double frequency, double absorption, double volume, double surface, IAtmosphereModel atmosphere)
    {
        double airAbsorption = 0.068096 * Math.Pow(frequency / 1000.0, 2.0) / atmosphere.Humidity;
        return 0.163 * volume / (surface * absorption + airAbsorption * volume);
    }

    /// <summary>
    /// Computes 0.163*V/(S*a) with no air term; a = 0 with positive V gives infinity in double
    /// arithmetic. Example: V = 60, S = 94, a = 0.1 gives 9.78/9.4, about 1.04.
    /// </summary>
    public static double ComputeAttenuationRatio(double absorption, double volume, double surface)
    {
        return 0.163 * volume / (surface * absorption);
    }

    /// <summary>
    /// Same expression as ComputeAttenuationRatio. Since x maps to 0.163*V/(S*x) and back again,
    /// passing a time instead of an absorption returns the matching absorption.
    /// </summary>
    public static double ComputeSecondaryAttenuationRatio(double absorption, double volume, double surface)
    {
        return 0.163 * volume / (surface * absorption);
    }

    /// <summary>
    /// Returns the smallest of three limits: the longest delay plus 0.005, 2*sqrt(V)*0.001 when
    /// volume is positive, and the mean delay plus 0.025. Example: maxDelay 0.010, meanDelay 0.009
    /// and V = 16 give 0.015, 0.008 and 0.034, so 0.008 is returned.
    /// </summary>
    public static double ComputeBoundedSpacing(double maxDelay, double meanDelay, double volume)
    {
        double spacing = maxDelay + 0.005;
        if (volume > 0.0)
        {
            double volumeLimit = 2.0 * Math.Sqrt(volume) * 0.001;
            if (volumeLimit < spacing)
            {
                spacing = volumeLimit;
            }
        }

        double meanLimit = meanDelay + 0.025;
        if (meanLimit < spacing)
        {
            spacing = meanLimit;
        }

        return spacing;
    }

    /// <summary>
    /// Returns the share of an exponential decay exp(-13.8*t/T), with t measured from offset, that
    /// falls between start and end. A start before offset is clamped to offset. It returns 0 for a
    /// non-positive T, an interval ending at or before offset, or an empty interval. Example: start
    /// = offset and end = offset + T give 1 - e^-13.8, about 0.999999.
    /// </summary>
    public static double ComputeBandExposure(double start, double end, double offset, double reverberationTime)
    {
        double result = 0.0;
        if (reverberationTime <= 0.0)
        {
            return result;
        }

        if (end <= offset || start >= end)
        {
            return result;
        }

        double startExponent;
        if (start < offset)
        {
            startExponent = 0.0;
        }
        else
        {
            startExponent = 13.8 * (start - offset) / reverberationTime;
        }

        double endExponent = 13.8 * (end - offset) / reverberationTime;
        result = Math.Exp(-startExponent) - Math.Exp(-endExponent);
        return result;
    }

    /// <summary>
    /// Returns (1-a)*P*T*4/(0.163*V), or 0 when a is not strictly between 0 and 1 or any of P, T
    /// and V is not positive. Example: a = 0.5, P = 16.3, T = 1 and V = 100 give 0.5*16.3*4/16.3 =
    /// 2.
    /// </summary>
    public static double ComputeAbsorptionLoss(double absorption, double power, double reverberationTime, double volume)
    {
        double result = 0.0;
        if (absorption >= 1.0 || absorption <= 0.0 || reverberationTime <= 0.0 || power <= 0.0 || volume <= 0.0)
        {
            return result;
        }

        result = (1.0 - absorption) * power * reverberationTime * 4.0 / (0.163 * volume);
        return result;
    }

    /// <summary>
    /// Fifteen modulation frequencies. Entry 0 is 0, and its term in ComputeBandMatrix is the total
    /// energy used as the denominator; entries 1 to 14 map to matrix columns 0 to 13.
    /// </summary>
    private static double[] ModulationFrequencies = new double[] { 0.0, 0.63, 0.8, 1.0, 1.25, 1.6, 2.0, 2.5, 3.15, 4.0, 5.0, 6.3, 8.0, 10.0, 12.5 };

    /// <summary>
    /// Builds a 7-by-14 matrix. For each band it forms the Fourier transform of an energy-time
    /// response made of discrete arrivals at the delays plus an exponential tail starting at onset.
    /// It stores the magnitude at each nonzero modulation frequency relative to the zero-frequency
    /// value. reverberationTimes, reverberantEnergies and each row of levels need 21 third-band
    /// entries, and levels needs one row per delay. With no delays the matrix stays all zeros.
    /// </summary>
    public static void ComputeBandMatrix(double[] delays, double[,] levels, double onset, double[] reverberationTimes, double[] reverberantEnergies, out double[,] modulationMatrix)
    {
        modulationMatrix = new double[7, 14];
        if (delays.Length == 0)
        {
            return;
        }

        double start = onset;
        // The three weights sum to 1, so each band's energy is a weighted mean of its three third
        // bands, with the upper one counting most.
        double[] thirdWeights = new double[3] { 0.259921049894873, 0.327480002073326, 0.412598948031801 };
        for (int band = 0; band < 7; band++)
        {
            double[] sourceEnergies = new double[delays.Length];
            // Band b covers third bands 3b, 3b+1 and 3b+2, so band 6 reaches index 20.
            int centre = 3 * band + 1;
            double reverberantEnergy = 0.0;
            double decayRate = 0.0;
            for (int third = centre - 1; third <= centre + 1; third++)
            {
                double energy = reverberantEnergies[third];
                double reverberationTime = reverberationTimes[third];
                if (reverberationTime > 0.0 && energy > 0.0)
                {
                    // Because start equals onset, the exposure from onset to 100 is practically 1
                    // for any positive time.
                    reverberantEnergy += thirdWeights[third - centre + 1] * energy * ComputeBandExposure(start, 100.0, onset, reverberationTime);
                    // The tail's decay constant is the weighted sum of 13.8/T over the third bands
                    // that have a positive time and energy.
                    decayRate += thirdWeights[third - centre + 1] * 13.8 / reverberationTime;
                }

                for (int source = 0; source < delays.Length; source++)
                {
                    // Levels are converted from dB to linear energy before they are weighted.
                    sourceEnergies[source] += thirdWeights[third - centre + 1] * Math.Pow(10.0, levels[source, third] / 10.0);
                }
            }

            double[,] spectrum = new double[2, 16];
            for (int k = 0; k < 15; k++)
            {
                // Angular frequency: 2*pi times the modulation frequency.
                double omega = 6.283185307179586 * ModulationFrequencies[k];
                double cosine = Math.Cos(omega * start);
                double sine = Math.Sin(omega * start);
                // Adds the transform of a tail E*d*exp(-d(t-onset)) for t >= onset, which is
                // E*d*e^(i*w*onset)/(d - i*w) and reduces to E at w = 0. The guard skips bands
                // without a tail, where d can be 0 and the division would be 0/0.
                if (reverberantEnergy > 0.0)
                {
                    spectrum[0, k] += reverberantEnergy * decayRate * (decayRate * cosine - omega * sine) / (decayRate * decayRate + omega * omega);
                    spectrum[1, k] += reverberantEnergy * decayRate * (decayRate * sine + omega * cosine) / (decayRate * decayRate + omega * omega);
                }

                for (int source = 0; source < sourceEnergies.Length; source++)
                {
                    // Each arrival contributes its energy rotated by w times its delay.
                    spectrum[0, k] += Math.Cos(omega * delays[source]) * sourceEnergies[source];
                    spectrum[1, k] += Math.Sin(omega * delays[source]) * sourceEnergies[source];
                }
            }

            double noise = 0.0;
            for (int m = 1; m < 15; m++)
            {
                double value = 0.0;
                // A non-positive denominator leaves the value at 0 instead of being divided by.
                if (spectrum[0, 0] + 2.0 * noise > 0.0)
                {
                    value = Math.Sqrt(spectrum[0, m] * spectrum[0, m] + spectrum[1, m] * spectrum[1, m]) / (spectrum[0, 0] + 2.0 * noise);
                }

                // Column m-1 holds modulation frequency index m.
                modulationMatrix[band, m - 1] = value;
            }
        }
    }

    /// <summary>
    /// Returns 4*pi*10^((L-G)/10) for each entry, so gains must be at least as long as levels.
    /// Example: L - G = 10 dB gives 4*pi*10, about 125.66.
    /// </summary>
    public static void ComputePowerScale(double[] levels, double[] gains, out double[] powers)
    {
        powers = new double[levels.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            powers[i] = 12.566370614359172 * Math.Pow(10.0, (levels[i] - gains[i]) / 10.0);
        }
    }

    /// <summary>
    /// Runs the full scoring path. It expects at least one delay, a levels matrix with one row per
    /// delay and 21 columns, a powers matrix with one row per delay, and 21-entry third-band
    /// arrays. It derives the onset with ComputeBoundedSpacing and sums power over sources per
    /// third band to get reverberant energies. It then builds the modulation matrix and scales each
    /// band row by the fraction of its signal-to-noise ratio before scoring.
    /// </summary>
    public static double ComputeSpectrumExposure(double[] delays, double[,] levels, double[,] powers, double[] reverberationTimes, double[] absorptions, double volume, double surface, double[] noiseLevels, ScoreMode mode)
    {
        double maxDelay = 0.0;
        double weightedDelay = 0.0;
        double totalEnergy = 0.0;
        for (int i = 0; i < delays.Length; i++)
        {
            if (delays[i] > maxDelay)
            {
                maxDelay = delays[i];
            }

            // Only third band 10 sets the energy weighting of the mean delay.
            weightedDelay += delays[i] * Math.Pow(10.0, levels[i, 10] / 10.0);
            totalEnergy += Math.Pow(10.0, levels[i, 10] / 10.0);
        }

        // Needs at least one delay; with none, this divides 0 by 0 and gives NaN.
        weightedDelay /= totalEnergy;
        double onset = ComputeBoundedSpacing(maxDelay, weightedDelay, volume);
        double[] reverberantEnergies = new double[reverberationTimes.Length];
        for (int j = 0; j < reverberantEnergies.Length; j++)
        {
            double power = 0.0;
            for (int k = 0; k < delays.Length; k++)
            {
                // Power is summed over all sources for each third band before the loss is
                // computed.
                power += powers[k, j];
            }

            reverberantEnergies[j] = ComputeAbsorptionLoss(absorptions[j], power, reverberationTimes[j], volume);
        }

        ComputeBandMatrix(delays, levels, onset, reverberationTimes, reverberantEnergies, out double[,] modulationMatrix);
        double[] signalToNoise = new double[7];
        for (int band = 0; band < 7; band++)
        {
            double signal = 0.0;
            double noise = 0.0;
            int centre = 3 * band + 1;
            for (int third = centre - 1; third <= centre + 1; third++)
            {
                // The signal counts the reverberant energy as well as every direct arrival across
                // the band's three third bands.
                signal += reverberantEnergies[third];
                for (int source = 0; source < delays.Length; source++)
                {
                    signal += Math.Pow(10.0, levels[source, third] / 10.0);
                }

                noise += Math.Pow(10.0, noiseLevels[third] / 10.0);
            }

            // Example: signal 10^10 and noise 10^9 give 10 dB, which ConvertDbToFraction maps to
            // about 0.909.
            signalToNoise[band] = 10.0 * Math.Log10(signal / noise);
        }

        ConvertDbToFraction(signalToNoise, out double[] noiseFactors);
        for (int row = 0; row < modulationMatrix.GetLength(0); row++)
        {
            for (int column = 0; column < modulationMatrix.GetLength(1); column++)
            {
                // Every modulation value in a band is scaled by that band's single noise fraction.
                modulationMatrix[row, column] *= noiseFactors[row];
            }
        }

        ComputeScoreByMode(modulationMatrix, mode, out double score);
        return score;
    }

    /// <summary>
    /// Returns 0 at or above 1 and 100 at or below 0; in between it returns exp((0.9482 -
    /// v)/0.1845) clamped to [1, 100]. Example: v = 0.5 gives exp(2.429), about 11.35. Just below 1
    /// the formula gives less than 1, so the result is 1 there and drops to 0 at exactly 1.
    /// </summary>
    public static double ComputeProbabilityFromMargin(double value)
    {
        if (value >= 1.0)
        {
            return 0.0;
        }

        if (value <= 0.0)
        {
            return 100.0;
        }

        double result = Math.Exp((0.9482 - value) / 0.1845);
        if (result < 1.0)
        {
            return 1.0;
        }

        if (result > 100.0)
        {
            return 100.0;
        }

        return result;
    }

    /// <summary>
    /// Returns 1 + log10(v) between 0.1 and 1, 0 at or below 0.1 and 1 at or above 1; the pieces
    /// meet at both ends. Example: v = 0.5 gives about 0.699.
    /// </summary>
    public static double ComputeLogitValue(double value)
    {
        if (value >= 1.0)
        {
            return 1.0;
        }

        if (value <= 0.1)
        {
            return 0.0;
        }

        return 1.0 + Math.Log10(value);
    }

    /// <summary>
    /// Feeds a fixed room with volume 60, surface 94 and two arrivals through
    /// ComputeSpectrumExposure and returns the Cascaded score. Every per-band array holds 21 third
    /// bands.
    /// </summary>
    internal static double BuildScenarioOne()
    {
        double[] reverberationTimes = new double[21]
        {
            1.04,
            1.04,
            1.04,
            1.04,
            1.04,
            1.04,
            1.04,
            1.04,
            1.04,
            1.04,
            1.03,
            1.03,
            1.02,
            1.01,
            0.99,
            0.97,
            0.93,
            0.88,
            0.81,
            0.71,
            0.6
        };
        double volume = 60.0;
        double surface = 94.0;
        double[] noiseLevels = new double[21]
        {
            90.0,
            90.0,
            90.0,
            95.0,
            95.0,
            95.0,
            100.0,
            100.0,
            100.0,
            100.0,
            100.0,
            100.0,
            100.0,
            100.0,
            100.0,
            105.0,
            105.0,
            105.0,
            90.0,
            90.0,
            90.0
        };
        double[] sourceLevels = new double[21]
        {
            110.0,
            110.0,
            110.0,
            110.0,
            119.8,
            110.0,
            109.9,
            109.9,
            110.1,
            110.2,
            110.3,
            110.4,
            110.2,
            110.0,
            109.8,
            109.7,
            110.0,
            109.9,
            109.6,
            109.5,
            109.4
        };
        double[] gains = new double[21]
        {
            1.49,
            1.46,
            3.11,
            4.54,
            4.7,
            5.49,
            6.17,
            7.59,
            8.04,
            10.31,
            11.17,
            9.5,
            10.86,
            14.13,
            13.95,
            12.11,
            11.7,
            12.78,
            12.81,
            13.23,
            14.52
        };
        // Produces one power per third band, from the source level minus the gain.
        ComputePowerScale(sourceLevels, gains, out double[] powers);
        double[] firstLevels = new double[21]
        {
            99.3,
            99.9,
            100.0,
            99.6,
            99.9,
            99.5,
            99.5,
            99.1,
            98.8,
            98.3,
            98.7,
            99.6,
            98.7,
            95.9,
            95.5,
            97.9,
            97.9,
            97.8,
            99.5,
            99.9,
            97.4
        };
        double[] secondLevels = new double[21]
        {
            98.0,
            98.5,
            98.3,
            97.7,
            97.9,
            97.5,
            97.2,
            96.1,
            95.3,
            94.7,
            95.8,
            97.3,
            94.7,
            89.5,
            90.2,
            92.5,
            92.8,
            93.1,
            94.2,
            93.1,
            90.5
        };
        double[] delays = new double[2] { 0.009205, 0.010495 };
        double[,] levels = new double[2, 21];
        for (int i = 0; i < 21; i++)
        {
            // Row 0 pairs with the first delay and row 1 with the second.
            levels[0, i] = firstLevels[i];
            levels[1, i] = secondLevels[i];
        }

        double[,] powerMatrix = new double[2, 21];
        for (int j = 0; j < powerMatrix.GetLength(0); j++)
        {
            for (int k = 0; k < 21; k++)
            {
                // Every source row gets the same per-band powers, so ComputeSpectrumExposure adds
                // them once per source.
                powerMatrix[j, k] = powers[k];
            }
        }

        double[] absorptions = new double[21];
        for (int l = 0; l < 21; l++)
        {
            // Because 0.163*V/(S*x) is its own inverse, a time of 1.04 yields 0.163*60/(94*1.04),
            // about 0.100, as the absorption.
            absorptions[l] = ComputeSecondaryAttenuationRatio(reverberationTimes[l], volume, surface);
        }

        return ComputeSpectrumExposure(delays, levels, powerMatrix, reverberationTimes, absorptions, volume, surface, noiseLevels, ScoreMode.Cascaded);
    }

    /// <summary>
    /// Follows the same path as BuildScenarioOne for a single arrival in a room with volume 128 and
    /// surface 160. Its absorptions come from the reverberation times through
    /// ComputeAttenuationFactor and an atmosphere.
    /// </summary>
    internal static double BuildScenarioTwo()
    {
        double[] reverberationTimes = new double[21]
        {
            0.18812500775656998,
            0.18812358300021784,
            0.18812132138480356,
            0.18811773140578575,
            0.18811203295068982,
            0.18810298792602334,
            0.18808863163051207,
            0.18806584693164957,
            0.1880296898109085,
            0.18797232250214632,
            0.1878813294284963,
            0.1877370677031673,
            0.187508520890388,
            0.18714686598395885,
            0.18657563081736867,
            0.1856759783779548,
            0.1842655512332062,
            0.18207011779958798,
            0.1786905254933467,
            0.17357603853264744,
            0.16603241347539996
        };

        double volume = 128.0;
        double surface = 160.0;
        // All-zero noise levels mean 0 dB per third band, so each band's noise sums to 3 in linear
        // units.
        double[] noiseLevels = new double[21];
        double[] sourceLevels = new double[21]
        {
            109.05,
            108.32,
            105.14,
            106.62,
            108.03,
            108.29,
            105.31,
            102.35,
            98.79,
            99.08,
            101.25,
            98.99,
            95.96,
            93.35,
            94.55,
            93.74,
            94.36,
            92.69,
            87.39,
            88.03,
            87.92
        };
        double[] gains = new double[21]
        {
            -0.48,
            -1.06,
            -1.98,
            -2.00,
            -0.85,
            -0.46,
            -1.85,
            -4.21,
            -6.40,
            -4.62,
            -0.81,
            -2.15,
            -5.94,
            -7.86,
            -6.75,
            -7.45,
            -7.04,
            -9.48,
            -13.11,
            -13.15,
            -12.99
        };
        ComputePowerScale(sourceLevels, gains, out double[] powers);
        double[] receivedLevels = new double[21]
        {
            98.07,
            97.49,
            95.59,
            98.10,
            99.81,
            99.16,
            97.06,
            95.25,
            93.93,
            91.15,
            93.74,
            93.62,
            91.34,
            88.31,
            89.56,
            87.87,
            88.10,
            85.95,
            83.6,
            82.63,
            83.74
        };
        double[] delays = new double[1] { 0.011382453227610218 };
        double[,] levels = new double[1, 21];
        for (int j = 0; j < 21; j++)
        {
            levels[0, j] = receivedLevels[j];
        }

        double[,] powerMatrix = new double[1, 21];
        for (int k = 0; k < powerMatrix.GetLength(0); k++)
        {
            for (int l = 0; l < 21; l++)
            {
                powerMatrix[k, l] = powers[l];
            }
        }

        IFrequencySet frequencies = SpectrumFactory.mevb();
        // The atmosphere supplies Humidity to the air term of ComputeAttenuationFactor;
        // StandardAtmosphere starts at 60.
        SoundAtmosphere atmosphere = new SoundAtmosphere(new StandardAtmosphere(), frequencies);
        double[] absorptions = new double[21];
        for (int m = 0; m < 21; m++)
        {
            // The value from feqb(m) is the frequency argument for third band m.
            absorptions[m] = ComputeAttenuationFactor(frequencies.feqb(m), reverberationTimes[m], volume, surface, atmosphere);
        }

        return ComputeSpectrumExposure(delays, levels, powerMatrix, reverberationTimes, absorptions, volume, surface, noiseLevels, ScoreMode.Cascaded);
    }

    /// <summary>
    /// Builds a SoundAtmosphere and sets Humidity to 60. Through CachedAtmosphere this writes the
    /// conditions' RelativeHumidity and marks the absorption cache for recomputation.
    /// </summary>
    internal static void ConfigureStandardAtmosphere()
    {
        SoundAtmosphere atmosphere = new SoundAtmosphere(new StandardAtmosphere(), SpectrumFactory.mevb(SpectrumFactory.kyke.umle));
        atmosphere.Humidity = 60.0;
    }

    /// <summary>
    /// Scores a 7-band level set with no threshold or masking: each band's row holds its
    /// ConvertDbToFraction value. Since that fraction's logit is the level itself, each band index
    /// is (clip(L, -15, 15) + 15)/30. Example: L = 0 gives 0.5, and L of 15 or more gives 1.
    /// </summary>
    internal static double ComputeSpectrumSum(double[] levels, ScoreMode mode)
    {
        double[,] matrix = new double[7, 14];
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                matrix[i, j] = 1.0;
            }
        }

        ConvertDbToFraction(levels, out double[] fractions);
        for (int k = 0; k < matrix.GetLength(0); k++)
        {
            for (int l = 0; l < matrix.GetLength(1); l++)
            {
                matrix[k, l] *= fractions[k];
            }
        }

        ComputeScoreByMode(matrix, mode, out double score);
        return score;
    }

    /// <summary>
    /// With every band equal, both modes reduce to the single band index because their weights net
    /// to 1; level 3 scores (3+15)/30 = 0.6.
    /// </summary>
    internal static double ComputeUniformSum(double level, ScoreMode mode)
    {
        double[] levels = new double[7];
        for (int i = 0; i < levels.GetLength(0); i++)
        {
            levels[i] = level;
        }

        double result = ComputeSpectrumSum(levels, mode);
        return result;
    }

    /// <summary>
    /// Steps a value down from 20 by 1 until it falls below -20; it ends at -21 and nothing else is
    /// computed.
    /// </summary>
    internal static void SweepDescending()
    {
        double start = 20.0;
        double end = -20.0;
        double step = -1.0;
        double value = start;
        while (value >= end)
        {
            value += step;
        }
    }

    /// <summary>
    /// Scores a falling 7-band spectrum through ComputeSinrFraction in Cascaded mode; the score is
    /// discarded.
    /// </summary>
    internal static void RunMatrixTest()
    {
        double[] levels = new double[7] { 132.9, 132.9, 129.2, 123.2, 117.2, 111.2, 105.2 };
        double[,] matrix = new double[7, 14];
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                matrix[i, j] = 1.0;
            }
        }

        ComputeSinrFraction(levels, out double[] fractions);
        for (int k = 0; k < matrix.GetLength(0); k++)
        {
            for (int l = 0; l < matrix.GetLength(1); l++)
            {
                matrix[k, l] *= fractions[k];
            }
        }

        ComputeScoreByMode(matrix, ScoreMode.Cascaded, out _);
    }

    /// <summary>
    /// Works like ComputeSpectrumSum but uses ComputeSinrFraction, so thresholds and masking from
    /// the band below lower each band's fraction.
    /// </summary>
    internal static double ComputeWeightedSum(double[] levels, ScoreMode mode)
    {
        double[,] matrix = new double[7, 14];
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                matrix[i, j] = 1.0;
            }
        }

        ComputeSinrFraction(levels, out double[] fractions);
        for (int k = 0; k < matrix.GetLength(0); k++)
        {
            for (int l = 0; l < matrix.GetLength(1); l++)
            {
                matrix[k, l] *= fractions[k];
            }
        }

        ComputeScoreByMode(matrix, mode, out double score);
        return score;
    }

    /// <summary>
    /// Builds one of four 7-band spectrum shapes and scales it so that, after adding the chosen
    /// weighting offsets, its energy sum equals totalLevel. The result is scored with
    /// ComputeWeightedSum. Example: position and weighting both Lower give the shape 0, 3, ... 18
    /// dB with no offsets, whose energy sum is about 20.99 dB, so totalLevel 60 yields levels from
    /// 39.0 to 57.0.
    /// </summary>
    internal static double ComputeBandLevel(BandPosition position, double totalLevel, BandPosition weightingPosition, ScoreMode mode)
    {
        double[] levels = new double[7];
        double[] middleOffsets = new double[7] { 0.0, -3.0, -6.0, -9.0, -12.0, -15.0, -18.0 };
        double[] lowerOffsets = new double[7];
        double[] upperOffsets = new double[7] { -16.1, -8.6, -3.2, 0.0, 1.2, 1.0, -1.1 };
        double[] fullOffsets = new double[7] { 2.9, 2.9, -0.8, -6.8, -12.8, -18.8, -24.8 };
        double[] baseLevels = new double[7] { 0.0, 3.0, 6.0, 9.0, 12.0, 15.0, 18.0 };
        double[] middleLevels = new double[7];
        double[] lowerLevels = new double[7];
        double[] upperLevels = new double[7];
        double[] fullLevels = new double[7];
        for (int i = 0; i < baseLevels.Length; i++)
        {
            // The Middle shape is flat at 0 because its offsets cancel the base ramp; the Full
            // shape depends only on totalLevel.
            middleLevels[i] = baseLevels[i] + middleOffsets[i];
            lowerLevels[i] = baseLevels[i] + lowerOffsets[i];
            upperLevels[i] = baseLevels[i] + upperOffsets[i];
            fullLevels[i] = totalLevel + fullOffsets[i];
        }

        double[] weighting;
        switch (weightingPosition)
        {
            case BandPosition.Lower:
                weighting = lowerOffsets;
                break;
            case BandPosition.Middle:
                weighting = middleOffsets;
                break;
            case BandPosition.Upper:
                weighting = upperOffsets;
                break;
            // Full, and any value not listed above, selects the Full offsets.
            default:
                weighting = fullOffsets;
                break;
        }

        double correction = 0.0;
        for (int j = 0; j < weighting.Length; j++)
        {
            switch (position)
            {
                case BandPosition.Lower:
                    correction += Math.Pow(10.0, (weighting[j] + lowerLevels[j]) / 10.0);
                    break;
                case BandPosition.Middle:
                    correction += Math.Pow(10.0, (weighting[j] + middleLevels[j]) / 10.0);
                    break;
                case BandPosition.Upper:
                    correction += Math.Pow(10.0, (weighting[j] + upperLevels[j]) / 10.0);
                    break;
                case BandPosition.Full:
                    correction += Math.Pow(10.0, (weighting[j] + fullLevels[j]) / 10.0);
                    break;
            }
        }

        // The correction is totalLevel minus the energy sum of weighting plus shape, in dB, so the
        // weighted shape sums to totalLevel.
        correction = 10.0 * Math.Log10(Math.Pow(10.0, totalLevel / 10.0) / correction);
        for (int k = 0; k < levels.Length; k++)
        {
            switch (position)
            {
                case BandPosition.Lower:
                    levels[k] = lowerLevels[k] + correction;
                    break;
                case BandPosition.Middle:
                    levels[k] = middleLevels[k] + correction;
                    break;
                case BandPosition.Upper:
                    levels[k] = upperLevels[k] + correction;
                    break;
                case BandPosition.Full:
                    levels[k] = fullLevels[k] + correction;
                    break;
            }
        }

        double result = ComputeWeightedSum(levels, mode);
        return result;
    }

    /// <summary>
    /// Advances value by step while it is not above end; a non-positive step with start at or below
    /// end never ends the loop.
    /// </summary>
    internal static void SweepRangeA(double start, double end, double step)
    {
        double value = start;
        while (value <= end)
        {
            value += step;
        }
    }

    /// <summary>
    /// Steps exactly as SweepRangeA does.
    /// </summary>
    internal static void SweepRangeB(double start, double end, double step)
    {
        double value = start;
        while (value <= end)
        {
            value += step;
        }
    }

    /// <summary>
    /// Runs ten empty passes for 30 to 120 in steps of 10.
    /// </summary>
    internal static void SweepFrequencyUp()
    {
        double start = 30.0;
        double end = 120.0;
        double step = 10.0;
        double value = 0.0;
        for (value = start; value <= end; value += step)
        {
        }
    }

    /// <summary>
    /// Runs 131 empty passes for 0 to 130 in steps of 1.
    /// </summary>
    internal static void SweepFrequencyDown()
    {
        double start = 0.0;
        double end = 130.0;
        double step = 1.0;
        double value = 0.0;
        for (value = start; value <= end; value += step)
        {
        }
    }

    /// <summary>
    /// Selects how ComputeScoreByMode combines the band indices.
    /// </summary>
    public enum ScoreMode
    {
        Weighted,
        Cascaded
    }

    /// <summary>
    /// Selects a spectrum shape or a weighting in ComputeBandLevel; Full is also the weighting
    /// fallback.
    /// </summary>
    internal enum BandPosition
    {
        Lower,
        Middle,
        Upper,
        Full
    }
}
