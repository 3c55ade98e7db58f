namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using PathSegment = LevelSpectrum;

    /// <summary>
    /// What the direct-sound calculation gives for a list of target points, one entry a point:
    /// the complex transfer function from the source (Attenuations), the travel time in seconds
    /// (Delays) and the level spectrum in dB (Levels).
    /// </summary>
    public class CalculationResult
    {
        public CalculationResult()
        {
            Attenuations = new List<SoundPath>();
            Delays = new List<double>();
            Levels = new List<PathSegment>();
        }

        public IList<SoundPath> Attenuations { get; set; }

        public IList<double> Delays { get; set; }

        public IList<PathSegment> Levels { get; set; }
    }
}
