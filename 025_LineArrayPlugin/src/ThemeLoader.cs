using System.Reflection;
using System.IO;
namespace LineArrayPlugin
{
	public class ThemeLoader : IObjectFactory
	{
		/// <summary>
		/// The name is inserted unchanged: "Dark" gives &lt;assembly
		/// directory&gt;/themes/Dark/Theme.dat, with the platform's separator.
		/// </summary>
		public Theme Create (string themeName)
		{
			var path = GetThemesDirectory ();
			var themeUri = string.Format("{0}{1}{2}Theme.dat", path, themeName, Path.DirectorySeparatorChar);
			return Theme.FromBytes(themeUri, null);
		}

		static string GetThemesDirectory ()
		{
			return Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "themes" + Path.DirectorySeparatorChar;
		}

	}
}
