using System.Drawing;

namespace LineArrayPlugin
{
    /// <summary>
    /// The highlight state a visual is drawn in. Each name stands for one of the theme's highlight
    /// states (020's HighlightState), whose colour the theme's colour map gives: the plain colour
    /// (Normal, Default, Color, MouseOff), the hover colour (Highlighted, HoverColored, Active,
    /// MouseOffWithDrag), the selection colours, and the locked colour that a shape being dragged
    /// is filled with (MouseOffWithDragSolid).
    /// </summary>
    public enum ColorRole
    {
        Normal = (int)HighlightState.None,
        Default = (int)HighlightState.None,
        Color = (int)HighlightState.None,
        MouseOff = (int)HighlightState.None,
        Highlighted = (int)HighlightState.Highlighted,
        HoverColored = (int)HighlightState.Highlighted,
        Active = (int)HighlightState.Highlighted,
        MouseOffWithDrag = (int)HighlightState.Highlighted,
        Selected = (int)HighlightState.Selected,
        SelectedAndHighlighted = (int)HighlightState.HighlightedSelected,
        MouseOffWithDragSolid = (int)HighlightState.Locked,
    }

    /// <summary>
    /// The colours of one theme colour by highlight state: the theme's colour map read by
    /// ColorRole.
    /// </summary>
    public class ColorPalette
    {
        private readonly IStateColorMap map;
        private readonly Color plain;

        public ColorPalette(IStateColorMap map, Color plain)
        {
            this.map = map;
            this.plain = plain;
        }

        /// <summary>
        /// The colour for the role; a colour without a map has its plain colour in every state.
        /// </summary>
        public Color this[ColorRole role] => map == null ? plain : map[(HighlightState)role];

        public Color get_uvme(ColorRole role) => this[role];
    }
}
