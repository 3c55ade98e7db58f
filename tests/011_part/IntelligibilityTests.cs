/*
 * Checks the intelligibility scoring. ComputeScoreByMode is given constant transfer matrices built
 * by Filled, and the score must reproduce the constant under both score modes.
 * ComputeSpectrumExposure must fall when background noise is added to a reverberant setting.
 */
using Xunit;

public class AcousticsIntelligibilityTests
{
    private static double[,] Filled(int rows, int columns, double value)
    {
        var m = new double[rows, columns];
        for (int i = 0; i < rows; i++)
            for (int j = 0; j < columns; j++)
                m[i, j] = value;
        return m;
    }

    [Theory]
    [InlineData(Acoustics.ScoreMode.Weighted)]
    [InlineData(Acoustics.ScoreMode.Cascaded)]
    public void TransferValuesScoreOnTheIndexScale(Acoustics.ScoreMode mode)
    {
        double score;
        // The matrix is 7 rows by 14 columns, all set to one value; 1.0 must score 1.0 and 0.5
        // must score 0.5.
        Acoustics.ComputeScoreByMode(Filled(7, 14, 1.0), mode, out score);
        Assert.Equal(1.0, score, 9);
        Acoustics.ComputeScoreByMode(Filled(7, 14, 0.5), mode, out score);
        Assert.Equal(0.5, score, 9);
    }

    [Fact]
    public void NoiseLowersTheIndexOfAReverberantRoom()
    {
        var bands = SpectrumFactory.mevb();
        var atmosphere = new SoundAtmosphere(new StandardAtmosphere(), bands);
        double[] times = new double[21], absorptions = new double[21], quiet = new double[21], loud = new double[21];
        for (int i = 0; i < 21; i++)
        {
            times[i] = 1.2;
            // Each band's absorption comes from a reverberation time of 1.2 through the same
            // conversion the atmosphere tests invert.
            absorptions[i] = Acoustics.ComputeAttenuationFactor(bands.feqb(i), times[i], 2000, 900, atmosphere);
            quiet[i] = 0;
            loud[i] = 85;
        }
        // The levels and powers each form one row across the 21 bands, at 80 and 1e8 respectively.
        double[,] levels = Filled(1, 21, 80), powers = Filled(1, 21, 1e8);
        double calm = Acoustics.ComputeSpectrumExposure(new[] { 0.01 }, levels, powers, times, absorptions, 2000, 900, quiet, Acoustics.ScoreMode.Cascaded);
        double noisy = Acoustics.ComputeSpectrumExposure(new[] { 0.01 }, levels, powers, times, absorptions, 2000, 900, loud, Acoustics.ScoreMode.Cascaded);
        Assert.InRange(calm, 0.3, 1.0);
        // Noise at 85 in every band must lower the result by more than 0.1 against the silent
        // case.
        Assert.True(noisy < calm - 0.1);
    }
}
