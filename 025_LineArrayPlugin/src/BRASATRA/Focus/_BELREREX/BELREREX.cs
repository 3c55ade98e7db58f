using System.Drawing;

namespace BRASATRA.Focus._BELREREX
{
    /// <summary>
    /// The maker's resources that the edition profiles show (About box, window icon). The first
    /// commit holds no resource file: the author is the maker's name the code uses (the registry
    /// path Software\BELREREX); the "phone" of a profile is the text of the main window's Help
    /// item that opens the About box, its only reader; the icons are blank placeholders.
    /// </summary>
    internal static class BELREREX
    {
        private static Icon blankIcon;

        public static string TalnoLiaAuthor
        {
            get { return "BELREREX"; }
        }

        public static string FocusAuthor
        {
            get { return "BELREREX"; }
        }

        public static string TalnoLiaPhone
        {
            get { return "About TalnoLia+"; }
        }

        public static string FocusPhone
        {
            get { return "About"; }
        }

        public static Icon TalnoLiaIcon
        {
            get { return BlankIcon; }
        }

        public static Icon FocusIcon
        {
            get { return BlankIcon; }
        }

        private static Icon BlankIcon
        {
            get
            {
                if (blankIcon == null)
                {
                    using (Bitmap bitmap = new Bitmap(32, 32))
                    {
                        blankIcon = Icon.FromHandle(bitmap.GetHicon());
                    }
                }
                return blankIcon;
            }
        }
    }
}
