/*
 * Holds a selected and a highlighted object collection as Primary and Secondary. Both are checked
 * with Guard.NotNull, and they stay fixed after construction because the setters are private.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    internal class SelectionPair : IPair
    {
        private IObjectCollection primaryValue;
        private IObjectCollection secondaryValue;

        public SelectionPair(IObjectCollection selectedObject, IObjectCollection highlightedObject)
        {
            Guard.NotNull(selectedObject, nameof(selectedObject));
            Guard.NotNull(highlightedObject, nameof(highlightedObject));
            Primary = selectedObject;
            Secondary = highlightedObject;
        }

        public IObjectCollection Primary
        {
            get
            {
                return primaryValue;
            }

            private set
            {
                primaryValue = value;
            }
        }

        public IObjectCollection Secondary
        {
            get
            {
                return secondaryValue;
            }

            private set
            {
                secondaryValue = value;
            }
        }
    }
}
