/*
 * Holds the single instance of each editor state under an edge-named slot: Left is loading, Right
 * is choosing nodes, Top is creating an item, Bottom is selecting existing and Center is the
 * initial state. States take this context in their constructors and read a slot only when they
 * transition. The slots can therefore be filled after the states are built, and each slot is null
 * until then.
 */
namespace LineArrayPlugin
{
    internal class EditorContext : IRectangleEdges
    {
        private LoadingState loadingState=default(LoadingState);

        private ChooseNodesState chooseNodesState=default(ChooseNodesState);

        private CreateItemState createItemState=default(CreateItemState);

        private SelectExistingState selectExistingState=default(SelectExistingState);

        private InitialState initialState=default(InitialState);

        public LoadingState Left
        {
            get
            {
                return loadingState;
            }
            set
            {
                loadingState = value;
            }
        }

        public ChooseNodesState Right
        {
            get
            {
                return chooseNodesState;
            }
            set
            {
                chooseNodesState = value;
            }
        }

        public CreateItemState Top
        {
            get
            {
                return createItemState;
            }
            set
            {
                createItemState = value;
            }
        }

        public SelectExistingState Bottom
        {
            get
            {
                return selectExistingState;
            }
            set
            {
                selectExistingState = value;
            }
        }

        public InitialState Center
        {
            get
            {
                return initialState;
            }
            set
            {
                initialState = value;
            }
        }
    }
}
