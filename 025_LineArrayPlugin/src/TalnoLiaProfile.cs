/*
 * Two IProjectInfo implementations describe the two editions the host can present: TalnoLiaProfile
 * and EaseFocusProfile. They share one shape, made of titles, primary and secondary file filters,
 * tags, a backslash path in Website, contact strings taken from resources, assembly version
 * strings, a font and an order. They differ in file extensions, read-only state, visibility,
 * connection state, enabled flag, order and in what Open, Close and Reset do. Both open the link
 * held in PostalCode through Process.Start and show a warning message box if that throws.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Focus;
using BRASATRA.Focus._BELREREX;
using S4.Sync;
using S4.Utils.Log;

namespace LineArrayPlugin
{
    /// <summary>
    /// Fixed profile for the TalnoLia+ edition: read-only, hidden, standalone, enabled and
    /// ordered at 50. Every value is constant except the version strings.
    /// </summary>
    internal class TalnoLiaProfile : IProjectInfo
    {
        public bool IsReadOnly
        {
            get { return true; }
        }

        public String Title
        {
            get { return "TalnoLia+"; }
        }

        public String Description
        {
            get { return "TalnoLia+"; }
        }

        public string Author
        {
            get { return BELREREX.TalnoLiaAuthor; }
        }

        public System.Drawing.Icon Icon
        {
            get { return BELREREX.TalnoLiaIcon; }
        }

        /// <summary>
        /// A new list is built on every get. It has four filters: both extensions together, then
        /// cs3 and cs+ alone, then all files.
        /// </summary>
        public IList<FileFilter> PrimaryFilters
        {
            get
            {
                var languages = new System.Collections.Generic.List<FileFilter>();
                languages.Add(new FileFilter(new[] { "cs3", "cs+" }, BRASATRA.Focus.Strings.TalnoLiaProjectFiles));
                languages.Add(new FileFilter("cs3", BRASATRA.Focus.Strings.TalnoLiaProjectFiles));
                languages.Add(new FileFilter("cs+", BRASATRA.Focus.Strings.TalnoLiaProjectFiles));
                languages.Add(new FileFilter("*", BRASATRA.Focus.Strings.AllFiles));
                return languages;
            }
        }

        /// <summary>
        /// Only cs3 and all files are offered here; cs+ is absent.
        /// </summary>
        public IList<FileFilter> SecondaryFilters
        {
            get { return new List<FileFilter> { new FileFilter("cs3", BRASATRA.Focus.Strings.TalnoLiaProjectFiles), new FileFilter("*", BRASATRA.Focus.Strings.AllFiles) }; }
        }

        public IList<string> Tags
        {
            get { return new List<string>() { "cs+", "cs3" }; }
        }

        public String Category
        {
            get { return "cs3"; }
        }

        public ChannelMode.CredentialFlag Units
        {
            get { return ChannelMode.CredentialFlag.simple; }
        }

        public bool IsVisible
        {
            get { return false; }
        }

        public ConnectionState State
        {
            get { return ConnectionState.Standalone; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public IEnumerable<String> Aliases
        {
            get { return new List<String> { "light", "dark" }; }
        }

        /// <summary>
        /// wbcd returns this same path.
        /// </summary>
        public String Website
        {
            get { return @"Software\SylaNor\TalnoLia+"; }
        }

        public string wbcd
        {
            get { return Website; }
        }

        public String Email
        {
            get { return BRASATRA.Focus.Strings.TalnoLiaEmail; }
        }

        public string Phone
        {
            get { return BELREREX.TalnoLiaPhone; }
        }

        public string Address
        {
            get { return BRASATRA.Focus.Strings.TalnoLiaAddress; }
        }

        /// <summary>
        /// Always an empty string.
        /// </summary>
        public string City
        {
            get { return ""; }
        }

        public string Region
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string Country
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        /// <summary>
        /// Holds the link that Reset launches and names in its error message.
        /// </summary>
        public string PostalCode
        {
            get { return BRASATRA.Focus.Strings.TalnoLiaLink; }
        }

        public String Notes
        {
            get { return BRASATRA.Focus.Strings.TalnoLiaNotes; }
        }

        public String Version
        {
            get { return "TalnoLiaLicensed"; }
        }

        public String Copyright
        {
            get { return "Focus2"; }
        }

        public String License
        {
            get { return "GLLs"; }
        }

        public int LegacyIndex
        {
            get { return 0; }
        }

        public System.Drawing.Font Font
        {
            // A new Font is created on each get, 11 pixels in the default family, so each caller
            // owns the instance it receives.
            get { return new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11, System.Drawing.GraphicsUnit.Pixel); }
        }

        public int Order
        {
            get { return 50; }
        }

        /// <summary>
        /// Closing this edition does nothing.
        /// </summary>
        public void Close()
        {
        }

        public void Open()
        {
            // The application skin is removed unless the dark theme is enabled, so skinning stays
            // only with the dark theme.
            if (!MainWindow.AppSettings.DarkThemeEnabled)
                SkinSoft.VisualStyler.VisualStyler.RemoveApplicationSkin();
        }

        /// <summary>
        /// Any exception from launching the link is caught and replaced by a warning box resolved
        /// from the service locator. The box names the link and is titled with the three-part
        /// version from Country.
        /// </summary>
        public void Reset()
        {
            try
            {
                System.Diagnostics.Process.Start(PostalCode);
            }
            catch
            {
                var message = ServiceLocator.Current().Resolve<MessageBox>();
                message.Message = string.Format(BRASATRA.Focus.Strings.ErrorOpeningLink, PostalCode);
                message.Title = Country;
                message.Icon = MessageIcon.Warning;
                message.Show();
            }
        }
    }

    /// <summary>
    /// The EASE Focus edition is writable, visible, connected, disabled, uses full units and is
    /// ordered at 40. On Close it may open its link, and on Reset it opens the link at once.
    /// </summary>
    internal class EaseFocusProfile : IProjectInfo
    {
        public void Reset()
        {
            OpenLink();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public String Title
        {
            get { return "EASE Focus 3"; }
        }

        public String Description
        {
            get { return "EASE Focus"; }
        }

        public string Author
        {
            get { return BELREREX.FocusAuthor; }
        }

        public IList<FileFilter> PrimaryFilters
        {
            get
            {
                // Four filters: fc3 and fc2 together, then each alone with its own label, then all
                // files.
                var languages = new System.Collections.Generic.List<FileFilter>();
                languages.Add(new FileFilter(new[] { "fc3", "fc2" }, BRASATRA.Focus.Strings.FocusProjectFiles));
                languages.Add(new FileFilter("fc3", BRASATRA.Focus.Strings.Focus3ProjectFiles));
                languages.Add(new FileFilter("fc2", BRASATRA.Focus.Strings.Focus2ProjectFiles));
                languages.Add(new FileFilter("*", BRASATRA.Focus.Strings.AllFiles));
                return languages;
            }
        }

        public IList<FileFilter> SecondaryFilters
        {
            // Only fc3 and all files are offered here; fc2 is absent.
            get { return new List<FileFilter> { new FileFilter("fc3", BRASATRA.Focus.Strings.Focus3ProjectFiles), new FileFilter("*", BRASATRA.Focus.Strings.AllFiles) }; }
        }

        public System.Drawing.Icon Icon
        {
            get { return BELREREX.FocusIcon; }
        }

        public IList<string> Tags
        {
            get { return new List<string>() { "fc3", "fc2" }; }
        }

        public String Category
        {
            get { return "fc3"; }
        }

        public ChannelMode.CredentialFlag Units
        {
            get { return ChannelMode.CredentialFlag.full; }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public ConnectionState State
        {
            get { return ConnectionState.Connected; }
        }

        public bool IsEnabled
        {
            get { return false; }
        }

        public IEnumerable<String> Aliases
        {
            get { return new List<String> { "default" }; }
        }

        public String Website
        {
            get { return @"Software\BELREREX\EASE Focus 3"; }
        }

        public string wbcd
        {
            get { return Website; }
        }

        public String Email
        {
            get { return BRASATRA.Focus.Strings.FocusEmail; }
        }

        public string Phone
        {
            get { return BELREREX.FocusPhone; }
        }

        public string Address
        {
            get { return BRASATRA.Focus.Strings.FocusAddress; }
        }

        public string City
        {
            get { return ""; }
        }

        public string Region
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string Country
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        public string PostalCode
        {
            get { return BRASATRA.Focus.Strings.FocusLink; }
        }

        public String Notes
        {
            get { return BRASATRA.Focus.Strings.FocusNotes; }
        }

        public String Version
        {
            get { return "FocusLicensedV3"; }
        }

        public String Copyright
        {
            get { return "Focus2"; }
        }

        public String License
        {
            get { return "GLLs"; }
        }

        public int LegacyIndex
        {
            get { return 0; }
        }

        public System.Drawing.Font Font
        {
            get { return new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 11, System.Drawing.GraphicsUnit.Pixel); }
        }

        public int Order
        {
            get { return 40; }
        }

        public void Open()
        {
        }

        public void Close()
        {
            // The link is opened only while the ShowFormNewsletterRegistration setting is on.
            if (!BRASATRA.Focus.Properties.Settings.Default.ShowFormNewsletterRegistration)
                return;
            // OpenLink is handed to ImageRenderer.Schedule through the EventHandler overload
            // instead of being called directly.
            ImageRenderer.Schedule(new EventHandler(OpenLink));
        }

        private void OpenLink()
        {
            // Same launch-or-warn pattern as TalnoLiaProfile.Reset: an exception from
            // Process.Start becomes a warning box titled with the three-part version.
            try
            {
                System.Diagnostics.Process.Start(PostalCode);
            }
            catch
            {
                var message = ServiceLocator.Current().Resolve<MessageBox>();
                message.Message = string.Format(BRASATRA.Focus.Strings.ErrorOpeningLink, PostalCode);
                message.Title = Country;
                message.Icon = MessageIcon.Warning;
                message.Show();
            }
        }

        /// <summary>
        /// Adapter with the EventHandler signature; the sender and arguments are ignored.
        /// </summary>
        private void OpenLink(object sender, EventArgs e)
        {
            OpenLink();
        }
    }
}
