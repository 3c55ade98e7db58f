/*
 * Holds eight services given at construction and, on each LinkPorts call, builds a new ViewNode
 * around the placed item and its coordinate options, passing every stored service along. No
 * argument is checked for null here, so a null is carried into every ViewNode built.
 */
using S4.Utils.Log;
using S4.Plugin.Interfaces.Model;
using S4.Plugin.Interfaces.GUI;
using S4.Sync;
using S4.Geometry;


namespace LineArrayPlugin
{
    internal class PanelFactory : IPortLinker
    {
        private readonly IStepControl _coordSystem;
        private readonly IExtentSource _dataManager;
        private readonly IChannelIndices _lineArrayOps;
        private readonly IDataReader _arrayComputer;
        private readonly IHitTester _lineSegmentsComputer;
        private readonly IItemCollection2<IItemContainer> _projectCollection;
        private readonly IObjectCollection _selectedObject;
        private readonly ISlider _elementPropertyAccess;

        public PanelFactory(IStepControl coordSystem,
            IExtentSource dataManager,
            IChannelIndices lineArrayOps,
            IDataReader arrayComputer,
            IHitTester lineSegmentsComputer,
            IItemCollection2<IItemContainer> projectCollection,
            IObjectCollection selectedObject,
            ISlider elementPropertyAccess)
        {
            this._coordSystem = coordSystem;
            this._dataManager = dataManager;
            this._lineArrayOps = lineArrayOps;
            this._arrayComputer = arrayComputer;
            this._lineSegmentsComputer = lineSegmentsComputer;
            this._projectCollection = projectCollection;
            this._selectedObject = selectedObject;
            this._elementPropertyAccess = elementPropertyAccess;
        }

        public IItemMirror LinkPorts(IPlacedItem setupObject, ElementOptions wpCoordSys)
        {
            // ViewNode takes its arguments in a different order than this constructor does: the
            // coordinate-system service follows the line-array operations and is itself followed
            // by wpCoordSys. Keep that order when adding parameters.
            return new ViewNode(setupObject, _dataManager, _lineArrayOps, _coordSystem, wpCoordSys, _arrayComputer, _lineSegmentsComputer, _projectCollection, _selectedObject, _elementPropertyAccess);
        }
    }
}
