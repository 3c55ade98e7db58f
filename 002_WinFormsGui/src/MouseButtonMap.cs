/*
 * Translates WinForms mouse buttons to MouseButtonIndex through a static map filled once with
 * Left, Right and Middle; the final eyjs call receives MouseButtonIndex.Undefined, and its result
 * becomes the map.
 */
using System.Windows.Forms;


internal static class MouseButtonMap
{
    static readonly OrderedMap<MouseButtons, MouseButtonIndex> buttons;
    
    static MouseButtonMap()
    {
        var map = new OrderedMap<MouseButtons, MouseButtonIndex>();
        map.eyjs(MouseButtons.Left, MouseButtonIndex.Left);
        map.eyjs(MouseButtons.Right, MouseButtonIndex.Right);
        map.eyjs(MouseButtons.Middle, MouseButtonIndex.Middle);
        buttons = map.eyjs(MouseButtonIndex.Undefined);
    }

    public static MouseButtonIndex GetButtonCode(MouseButtons button)
    {
        return buttons.get_bdqn(button);
    }
}
