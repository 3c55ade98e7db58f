using System;

// This interact transfers that one canvas point is highlighted. Therefore the general idea
// of the mouse being pressed on one point and then continuing towards another is represented
// by this 'highlighting' system. Only the last crossed point is 'highlighted'.

namespace LineArrayPlugin
{
    /// <summary>
    /// Holds at most one highlighted crossing. Changed fires only when the highlighted crossing or
    /// its on/off state actually changes.
    /// </summary>
    internal class MatrixSelection : IRangeSetter
    {
        // The state of highlighting is either true or false
        private bool isSelected;

        // The coordinates in the matrix where the 'highlighting' is
        private int row;
        private int column;

        // The status of the 'highlighting' is defined in the private fields. If another canvas
        // point is 'highlighted', this status changes. Listeners of this event are notified.
        // This way a collection can be collected again.
        public event Action Changed;

        // Methods

        // Invoked when a specific point started to be 'highlighted'
        public void SetRange(int row, int column)
        {
            // Highlighting the crossing that is already highlighted raises no event.
            if (this.row == row && this.column == column && isSelected)
            {
                return;
            }

            this.row = row;
            this.column = column;
            isSelected = true;

            NotifyChanged();
        }

        // Invoked when a specific point stopped being 'highlighted'
        public void SetLevel(int row, int column)
        {
            // A release from a crossing other than the highlighted one is ignored, so it cannot
            // clear a newer highlight.
            if (this.row != row || this.column != column || !isSelected)
            {
                return;
            }

            // Row and Column keep their last values after the highlight ends. Only IsSelected
            // changes.
            isSelected = false;

            NotifyChanged();
        }

        // Returns if a specific point is 'highlighted'
        public bool IsSelected => isSelected;
        public int Row => row;
        public int Column => column;

        // Notifies listeners that the 'highlighting' of the points changed
        private void NotifyChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }
    }
}
