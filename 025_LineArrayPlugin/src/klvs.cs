namespace LineArrayPlugin
{
    /// <summary>
    /// A theme colour taken at a position (0..1) along a theme gradient, such as the colours that
    /// tell successive sources apart.
    /// </summary>
    internal class klvs : ThemeColorSetting
    {
        public klvs(IGradientStyle gradient, double position)
            : base(new GradientStyle(gradient, position))
        {
        }
    }
}
