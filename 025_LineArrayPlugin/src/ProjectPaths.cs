/*
 * Finds a project folder. It tries the last used directory from settings if it still exists, then
 * a Projects folder under the UserData Path registered for the current user, then the one for the
 * local machine. An empty string means nothing was found. It also holds a helper that runs a
 * callback on a control's UI thread.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace LineArrayPlugin {
    public static class ProjectPaths {
        /// <summary> Retrieves the path of a folder inside the user data directory registered under the given registry key</summary>
        public static string FindUserDataProject(RegistryKey key, string folderName) {

            string result = "";
            // Opens the subkey named by the service locator. A missing subkey or an empty UserData
            // Path value yields an empty string.
            key = key.OpenSubKey(ServiceLocator.GetServices().wbcd);
            if (key == null) return result;

            string path = key.GetValue("UserData Path", "").ToString();
            if (path.Length == 0) return result;

            // Adds a separator only when the path lacks one, so the folder name is never joined
            // without one or after two.
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                path += Path.DirectorySeparatorChar.ToString();
            path += folderName;

            // The path is returned only if the folder exists, so a registered but missing folder
            // falls through to the next source.
            if (Directory.Exists(path))
                result = path;
            return result;
        }

        public static string FindLastProjectDirectory() {
            if (BRASATRA.Focus.Properties.Settings.kyil.LastUsedProjectDirectory.Length > 0 &&
                Directory.Exists(BRASATRA.Focus.Properties.Settings.kyil.LastUsedProjectDirectory))
                return BRASATRA.Focus.Properties.Settings.kyil.LastUsedProjectDirectory;

            string localUserFolder = FindUserDataProject(Registry.CurrentUser, "Projects");
            if (localUserFolder.Length > 0) return localUserFolder;

            localUserFolder = FindUserDataProject(Registry.LocalMachine, "Projects");
            return localUserFolder;
        }

        public static void InvokeOnUiThread<TControl>(this TControl control, Action<TControl> callback) where TControl : System.Windows.Forms.Control {
            // When called from another thread, Invoke runs the callback on the control's thread
            // and waits for it to finish.
            if (control.InvokeRequired) { control.Invoke((Action)(() => callback(control))); return; }
            callback(control);
        }
        public static double ComputeAngleDifference(double first, double second) {

            Angle2 angle = new Angle2(second, first);
            return angle.oelb;

        }
    }
}
