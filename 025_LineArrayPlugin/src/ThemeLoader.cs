using System.Reflection;
using System.IO;
namespace LineArrayPlugin
{
	public class ThemeLoader : IObjectFactory
	{
		/// <summary>
		/// The name is inserted unchanged: "Dark" gives &lt;assembly
		/// directory&gt;\themes\Dark\Theme.dat.
		/// </summary>
		public Theme Create (string themeName)
		{
			var path = GetThemesDirectory ();
			var themeUri = string.Format("{0}{1}\\Theme.dat", path, themeName);
			return Theme.FromBytes(themeUri, null);
		}

		static string GetThemesDirectory ()
		{
			return Path.GetDirectoryName (Assembly.GetExecutingAssembly().Location) + "\\themes\\";
		}

	}
}
