namespace LineArrayPlugin
{
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Class containing methods to get the node color for the <see cref="ProjectImageRenderer"/>.
    /// </summary>
    internal class ReceiverColorProvider
    {
        /// <summary>
        /// Colors from theme for nine receivers.
        /// </summary>
        private static readonly IColorSetting[] BackgroundColors;

        /// <summary>
        /// Initializes static members of the <see cref="ReceiverColorProvider" /> class.
        /// </summary>
        static ReceiverColorProvider()
        {
            // The setting objects are looked up once, on first use of the type. Their colour is
            // read again on every call.
            BackgroundColors = new IColorSetting[9];
            for (int i = 0; i < 9; i++)
            {
                BackgroundColors[i] = ThemeManager.ActiveTheme.GetColor("Receiver_BackgroundColor_" + (i + 1).ToString("D"));
            }
        }

        /// <summary>
        /// Returns the node color, which depends on the specified states.
        /// </summary>
        /// <param name="number">The receiver number.</param>
        /// <param name="running">if set to <c>true</c>, the simulation has run since the last change of project state.</param>
        /// <param name="hidden">if set to <c>true</c>, the node is not shown.</param>
        /// <param name="filtered">if set to <c>true</c>, the node is filtered.</param>
        /// <returns>Node color.</returns>
        public static Color GetReceiverColor(int number, bool running, bool hidden, bool filtered)
        {
            if (hidden)
            {
                return Color.Transparent;
            }

            // Receiver numbers 1 to 9 use indices 0 to 8, 10 wraps to index 0, and 0 uses index 8.
            // Numbers below -8 give a negative index and throw.
            Color color = BackgroundColors[(number + 8) % 9].ipxs;

            // Hidden takes precedence over every other state. Filtered nodes get alpha 160 or 120,
            // unfiltered nodes that have not run get 215, and running unfiltered nodes keep full
            // opacity.
            if (filtered && running)
            {
                return Color.FromArgb(160, color);
            }
            else if (filtered && !running)
            {
                return Color.FromArgb(120, color);
            }
            else if (!running)
            {
                return Color.FromArgb(215, color);
            }
            else
            {
                return color;
            }
        }
    }
}
