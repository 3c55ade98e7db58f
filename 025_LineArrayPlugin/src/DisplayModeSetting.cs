/*
 * Holds a MEF-exported cursor position that starts at sfts and raises PositionChanged on every
 * assignment, including one that stores the same value again.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    class DisplayModeSetting : ISlider
    {
        private CursorKind position;

        public DisplayModeSetting()
        {
            Position = CursorKind.sfts;
        }

        public CursorKind Position
        {
            get => position;
            set
            {
                position = value;
                EventHelper.Raise(PositionChanged);
            }
        }

        public event Action PositionChanged;
    }
}
