/*
 * Exported factory that stores the gui and position holder once and passes them, together with
 * each caller's skin, to a new AimingLineVisu.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using BRASATRA.Focus.GUI.Interfaces;

    [Export]
    internal class AimingLineVisuFactory : IAcquirableFactory
    {
        #region Construction and destruction
        public AimingLineVisuFactory(Geometry.ngfh gui, IPositionHolder positionHolder)
        {
            this.gui = gui;
            this.positionHolder = positionHolder;
        }
        #endregion // Construction and destruction

        #region IAcquirableFactory implementation
        #region Facade
        /// <summary>
        /// Nothing is cached: every call constructs a separate AimingLineVisu, whose constructor
        /// requests a dialog from the shared gui and subscribes to it.
        /// </summary>
        public IAcquirable CreateAcquirable(ISkin skin)
        {
            return new AimingLineVisu(this.gui, this.positionHolder, skin);
        }
        #endregion // Facade
        #endregion // IAcquirableFactory implementation

        #region Implementation
        #region Fields
        private readonly Geometry.ngfh gui;
        private readonly IPositionHolder positionHolder;
        #endregion // Fields
        #endregion // Implementation
    }
}
