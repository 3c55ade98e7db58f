/*
 * Builds each tool workspace as a PersistentPluginSoundSource. It passes the call's tile, request,
 * placement, vectors, chain config and objects, the seven services received at construction, and
 * the current Parent builder.
 */
namespace LineArrayPlugin
{
    internal class ResultBuilder : IGenericBuilder<IToolWorkspace, CredentialTile, IRequest>
    {
        private readonly ICreator creator;
        private readonly IExecutionFactory executionFactory;
        private readonly IClock clock;
        private readonly ITimer timer;
        private readonly IValueHolderFactory valueHolderFactory;
        private readonly IBatchWriter batchWriter;
        private readonly IOptionsProvider optionsProvider;
        private IGenericBuilder<IToolWorkspace, CredentialTile, IRequest> parent;

        public ResultBuilder(ICreator layoutCreator, IExecutionFactory executions, IClock clockSource, ITimer timerSource, IValueHolderFactory holders, IBatchWriter writer, IOptionsProvider options)
        {
            timer = timerSource;
            valueHolderFactory = holders;
            batchWriter = writer;
            optionsProvider = options;
            clock = clockSource;
            creator = layoutCreator;
            executionFactory = executions;
            // Parent starts as this builder itself. A source built before anything sets Parent
            // therefore receives this builder.
            Parent = this;
        }

        public IGenericBuilder<IToolWorkspace, CredentialTile, IRequest> Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        public IToolWorkspace Build(CredentialTile tile, IRequest request, IPlacement placement, IVector first, IVector second, ChainConfig config, IObjectCollection objects)
        {
            // Parent is read at each call, so a builder assigned later reaches only the sources
            // built after that.
            return new PersistentPluginSoundSource(tile, request, placement, first, second, config, objects, creator, executionFactory, Parent, clock, timer, valueHolderFactory, batchWriter, optionsProvider);
        }
    }
}
