/*
 * Data object of AudioData type that calls the base Changed each time the given flow group raises
 * Ready.
 */
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    internal class ObservedDataObject : DataObjectBase
    {
        private readonly IFlowGroup flowGroup;

        public ObservedDataObject(IFlowGroup group) : base(DataObjectType.AudioData)
        {
            flowGroup = group;
            flowGroup.Ready += OnReady;
        }

        private void OnReady()
        {
            Changed();
        }
    }
}
