namespace LineArrayPlugin
{
    /// <summary>
    /// A filled polygon a visual draws (its Polygons or Highlights): the outline's points and the
    /// theme colour it is filled with.
    /// </summary>
    public interface IChartPolygon
    {
        IColorSetting Color { get; }

        PolygonData Points { get; }
    }

    public class ChartPolygonShape : IChartPolygon
    {
        public ChartPolygonShape(IColorSetting color, PolygonData points)
        {
            Color = color;
            Points = points;
        }

        public IColorSetting Color { get; set; }

        /// <summary>The fill colour (Color), which its visual may change.</summary>
        public IColorSetting dtkx
        {
            get => Color;
            set => Color = value;
        }

        public PolygonData Points { get; }
    }
}
