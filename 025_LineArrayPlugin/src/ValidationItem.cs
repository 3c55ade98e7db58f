/*
 * Holds one validation result for display: whether it is a warning, the shape it refers to, and
 * its message text. The first constructor derives the message from a project element through
 * BuildMessage, and the second takes all three values as given. Caption and Detail are worked out
 * on each read from the warning flag and the shape's label.
 */
namespace LineArrayPlugin
{
    using System;
    using S4.SignalProc;

    class ValidationItem
    {
        #region Fields
        readonly private bool isWarning;
        readonly private IShapeModel shape;
        readonly private string message;
        #endregion Fields
        #region Constructors
        public ValidationItem(IWorkspaceItem item, IProjectElement element)
        {
            this.isWarning = element.IsWarning;
            // The workspace item is stored as the shape, so Detail and Shape report on it.
            this.shape = item;
            this.message = BuildMessage(element, item);
        }

        public ValidationItem(ShapeElement shape, bool isWarning, string message)
        {
            this.isWarning = isWarning;
            this.shape = shape;
            this.message = message;
        }
        #endregion Constructors
        #region Caption
        public string Caption
        {
            get
            {
                return this.IsWarning ? BRASATRA.Focus.Strings.WarningCaption : BRASATRA.Focus.Strings.ErrorCaption;
            }
        }
        #endregion Caption
        #region IsWarning
        public bool IsWarning
        {
            get
            {
                return this.isWarning;
            }
        }
        #endregion IsWarning
        #region Detail
        public string Detail
        {
            get
            {
                // Without a shape, Detail is an empty string.
                if (this.shape != null)
                    return this.shape.Label;

                return "";
            }
        }
        #endregion Detail
        #region Shape
        public IShapeModel Shape
        {
            get
            {
                return this.shape;
            }
        }
        #endregion Shape
        #region Message
        public string Message
        {
            get
            {
                return this.message;
            }
        }
        #endregion Message
        #region BuildMessage
        /// <summary>
        /// Kinds Slot11, Slot9 and Slot10 are checked before the warning flag and get their fixed
        /// messages for warnings and errors alike. Other warnings return element.Text unchanged,
        /// and errors are formatted per kind. Kinds with no case, and Slot3 without a
        /// CredentialTile, get ValidationUnknown.
        /// </summary>
        public static string BuildMessage(IProjectElement element, IWorkspaceItem item)
        {
            if (element.Kind == PaletteSlot.Slot11)
            {
                return string.Format(BRASATRA.Focus.Strings.ValidationSlot11, ServiceLocator.GetServices().Title);
            }
            if (element.Kind == PaletteSlot.Slot9)
            {
                return BRASATRA.Focus.Strings.ValidationSlot9;
            }
            if (element.Kind == PaletteSlot.Slot10)
            {
                return string.Format(BRASATRA.Focus.Strings.ValidationSlot10, element.Value);
            }
            if (element.IsWarning)
            {
                return element.Text;
            }
            switch (element.Kind)
            {
                case PaletteSlot.Slot3:
                    // The section name is looked up by element.SectionIndex, which has to be a
                    // valid index into tile.Sections.
                    CredentialTile tile = item.Info as CredentialTile;
                    if (tile != null)
                    {
                        return string.Format(BRASATRA.Focus.Strings.ValidationSlot3, tile.Sections[element.SectionIndex].Name, element.Value);
                    }
                    // Falls through to the unknown message when the item's Info is not a
                    // CredentialTile.
                    break;
                case PaletteSlot.Slot4:
                    // The distance is converted to display units and the unit name is passed as
                    // the second argument.
                    return string.Format(BRASATRA.Focus.Strings.ValidationSlot4, UnitConverter.ToDisplayDistance(element.Value), UnitConverter.DistanceUnit);
                case PaletteSlot.Slot5:
                    return string.Format(BRASATRA.Focus.Strings.ValidationSlot5, element.Value);
                case PaletteSlot.Slot6:
                    return string.Format(BRASATRA.Focus.Strings.ValidationSlot6, element.Value);
                case PaletteSlot.Slot0:
                case PaletteSlot.Slot1:
                case PaletteSlot.Slot2:
                case PaletteSlot.Slot8:
                    // These four kinds share the primary height message; Slot7 uses the secondary
                    // one.
                    return string.Format(BRASATRA.Focus.Strings.HeightLimitMessage, FormatHeight(element));
                case PaletteSlot.Slot7:
                    return string.Format(BRASATRA.Focus.Strings.HeightLimitMessageSecondary, FormatHeight(element));
            }
            return BRASATRA.Focus.Strings.ValidationUnknown;
        }

        /// <summary>
        /// Formats the display height with two decimals, a space and the height unit; for example,
        /// a converted value of 3.14159 gives "3.14" followed by HeightUnit.
        /// </summary>
        [Obsolete("This is so we don't need two format strings for height limits. Later all this should be done by the UnitSystemManager.")]
        private static string FormatHeight(IProjectElement element)
        {
            return string.Format("{0:F2} {1}", UnitConverter.ToDisplayHeight(element.Value), UnitConverter.HeightUnit);
        }
        #endregion BuildMessage
    }
}
