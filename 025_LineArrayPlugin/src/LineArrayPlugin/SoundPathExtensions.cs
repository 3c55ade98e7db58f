namespace LineArrayPlugin
{
    /// <summary>
    /// A spectrum's copy, as ProjectModel hands the render context's signal to a new channel.
    /// </summary>
    internal static class SoundPathExtensions
    {
        public static SoundPath Clone(this SoundPath path)
        {
            return new SoundPath(path);
        }
    }
}
