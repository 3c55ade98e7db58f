/*
 * Declares one string constant naming a flag outline color key.
 */
using System.Windows.Forms;
namespace LineArrayPlugin {
    internal class UiColorKeys {
        public const string FlagOutlineColorKey = "Receiver_FlagOutlineColor";
    }
}
