/*
 * Builds a new LoudspeakerBox on each call, passing on the call's arguments together with the
 * execution factory, clock and timer held here and the current Parent.
 */
namespace LineArrayPlugin
{
    /// <summary>
    /// Builds <see cref="LoudspeakerBox"/> instances.
    /// </summary>
    internal class SoundSourceBuilderFactory : IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation>
    {
        private IExecutionFactory _executionFactory;
        private IClock _clock;
        private ITimer _timer;

        public SoundSourceBuilderFactory(IExecutionFactory executionFactory, IClock clock, ITimer timer)
        {
            _timer = timer;
            _clock = clock;
            _executionFactory = executionFactory;
            // Parent starts as this factory, so a builder is always passed on. A wrapping
            // ObservedBuilder replaces it with itself, and LoudspeakerBoxes built after that
            // receive the wrapper.
            Parent = this;
        }

        /// <inheritdoc/>
        public IGenericBuilder<IDocumentEditor, CredentialTileBase, GroupImplementation> Parent { get; set; }

        /// <inheritdoc/>
        public IDocumentEditor Build(CredentialTileBase data, GroupImplementation implementation, IPlacement placement, IVector first, IVector second, ChainConfig chain, IObjectCollection selection)
        {
            return new LoudspeakerBox(data, implementation, placement, first, second, chain, selection, _executionFactory, Parent, _clock, _timer);
        }
    }
}
