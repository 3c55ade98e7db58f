/*
 * Exported payload that puts a color legend and a frame into a ui via fykg and fykf, and keeps the
 * ui's fykh flag equal to whether nothing is selected. The static Import only checks its arguments
 * for null, so it runs before any subscription is made; the instance Import re-reads
 * selectedObject.Value on every ValueChanged.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using S3;
    using BRASATRA.Focus.GUI.Interfaces;
    using BRASATRA.Focus.Model;

    [Export]
    internal class ColorLegendBinding : IPayload
    {
        #region Construction and destruction
        public ColorLegendBinding(Geometry.ngeu ui, IValueProvider2 colorLegendController, IValueHandle frameController, IObjectCollection selectedObject, ChangeTracker removedItemsUnlocker)
        {
            Import(ui, colorLegendController, frameController, selectedObject, removedItemsUnlocker);
            this.selectedObject = selectedObject;
            this.removedItemsUnlocker = removedItemsUnlocker;
            this.selectedObject.ValueChanged += this.Import;
            ui.fykg(colorLegendController.GetValue());
            ui.fykf(frameController.Acquire());
            this.ui = ui;
            // Runs after ui is assigned so the flag reflects the selection present at
            // construction.
            this.Import();
        }

        private static void Import(Geometry.ngeu ui, IValueProvider2 colorLegendController, IValueHandle frameController, IObjectCollection selectedObject, ChangeTracker removedItemsUnlocker)
        {
            Guard.NotNull(ui, "ui");
            Guard.NotNull(colorLegendController, "colorLegendController");
            Guard.NotNull(frameController, "frameController");
            Guard.NotNull(selectedObject, "selectedObject");
            Guard.NotNull(removedItemsUnlocker, "removedItemsUnlocker");
        }
        #endregion // Construction and destruction

        #region IPayload implementation
        #region Facade
        public object Payload => this.ui;

        /// <summary>
        /// Both ofpj and Payload return the same ui object.
        /// </summary>
        public object ofpj => this.Payload;
        #endregion // Facade
        #endregion // IPayload implementation

        #region Work methods
        /// <summary>
        /// The passed value is ignored; the current selection is read again from selectedObject.
        /// </summary>
        private void Import(object value) => this.Import();

        private void Import()
        {
            // fykh receives true when selectedObject.Value is null and false for any selection.
            var reximportActive = this.selectedObject.Value == null;
            this.ui.fykh(reximportActive);
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        private readonly Geometry.ngeu ui;
        private readonly IObjectCollection selectedObject;
        private readonly ChangeTracker removedItemsUnlocker;
        #endregion // Fields
        #endregion // Implementation
    }
}
