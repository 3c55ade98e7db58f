/*
 * Maps WinForms key codes to the application's Option<Key> values through a static OrderedMap that
 * the static constructor fills once: the digit-row keys, the letters A to Z, Alt, Control, Shift
 * and Space. GetKeyBinding only reads the map, so the table does not change after type
 * initialization.
 */
using System.Windows.Forms;

internal static class KeyMap
{
    /// <summary>
    /// Assigned once, from the result of the final one-argument eyjs call rather than from the
    /// local map variable itself.
    /// </summary>
    static readonly OrderedMap<Keys, Option<Key>> bindings;

    static KeyMap()
    {
        var map = new OrderedMap<Keys, Option<Key>>();
        // Digits use the top-row codes D0 to D9; numeric-keypad codes such as Keys.NumPad0 are not
        // added.
        map.eyjs(Keys.D0, IHasValue.quhh(Key.Key_0));
        map.eyjs(Keys.D1, IHasValue.quhh(Key.Key_1));
        map.eyjs(Keys.D2, IHasValue.quhh(Key.Key_2));
        map.eyjs(Keys.D3, IHasValue.quhh(Key.Key_3));
        map.eyjs(Keys.D4, IHasValue.quhh(Key.Key_4));
        map.eyjs(Keys.D5, IHasValue.quhh(Key.Key_5));
        map.eyjs(Keys.D6, IHasValue.quhh(Key.Key_6));
        map.eyjs(Keys.D7, IHasValue.quhh(Key.Key_7));
        map.eyjs(Keys.D8, IHasValue.quhh(Key.Key_8));
        map.eyjs(Keys.D9, IHasValue.quhh(Key.Key_9));
        map.eyjs(Keys.A, IHasValue.quhh(Key.Key_A));
        map.eyjs(Keys.B, IHasValue.quhh(Key.Key_B));
        map.eyjs(Keys.C, IHasValue.quhh(Key.Key_C));
        map.eyjs(Keys.D, IHasValue.quhh(Key.Key_D));
        map.eyjs(Keys.E, IHasValue.quhh(Key.Key_E));
        map.eyjs(Keys.F, IHasValue.quhh(Key.Key_F));
        map.eyjs(Keys.G, IHasValue.quhh(Key.Key_G));
        map.eyjs(Keys.H, IHasValue.quhh(Key.Key_H));
        map.eyjs(Keys.I, IHasValue.quhh(Key.Key_I));
        map.eyjs(Keys.J, IHasValue.quhh(Key.Key_J));
        map.eyjs(Keys.K, IHasValue.quhh(Key.Key_K));
        map.eyjs(Keys.L, IHasValue.quhh(Key.Key_L));
        map.eyjs(Keys.M, IHasValue.quhh(Key.Key_M));
        map.eyjs(Keys.N, IHasValue.quhh(Key.Key_N));
        map.eyjs(Keys.O, IHasValue.quhh(Key.Key_O));
        map.eyjs(Keys.P, IHasValue.quhh(Key.Key_P));
        map.eyjs(Keys.Q, IHasValue.quhh(Key.Key_Q));
        map.eyjs(Keys.R, IHasValue.quhh(Key.Key_R));
        map.eyjs(Keys.S, IHasValue.quhh(Key.Key_S));
        map.eyjs(Keys.T, IHasValue.quhh(Key.Key_T));
        map.eyjs(Keys.U, IHasValue.quhh(Key.Key_U));
        map.eyjs(Keys.V, IHasValue.quhh(Key.Key_V));
        map.eyjs(Keys.W, IHasValue.quhh(Key.Key_W));
        map.eyjs(Keys.X, IHasValue.quhh(Key.Key_X));
        map.eyjs(Keys.Y, IHasValue.quhh(Key.Key_Y));
        map.eyjs(Keys.Z, IHasValue.quhh(Key.Key_Z));
        // Keys.Menu is the WinForms code for Alt. ControlKey and ShiftKey are the codes of the
        // keys themselves, not the Keys.Control and Keys.Shift modifier flags, which are different
        // values.
        map.eyjs(Keys.Menu, IHasValue.quhh(Key.Key_Alt));
        map.eyjs(Keys.ControlKey, IHasValue.quhh(Key.Key_Control));
        map.eyjs(Keys.ShiftKey, IHasValue.quhh(Key.Key_Shift));
        map.eyjs(Keys.Space, IHasValue.quhh(Key.Key_Space));
        bindings = map.eyjs(IHasValue.quhh<Key>(""));
    }

    public static Option<Key> GetKeyBinding(Keys key)
    {
        // Delegates entirely to get_bdqn, so a key absent from the table yields whatever that
        // lookup gives for it.
        return bindings.get_bdqn(key);
    }
}
