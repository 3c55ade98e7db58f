/*
 * Pairs a LineModel, exposed as the header, with the toggle viewport it is assigned to.
 */
namespace LineArrayPlugin
{
    internal class SourceAssignment
    {
        public SourceAssignment(LineModel lineModel, IToggleViewport source) { line = lineModel; Source = source; }
        public IHeaderItem Header { get { return line; } }
        public IToggleViewport Source { get; private set; }
        private readonly LineModel line;
    }
}
