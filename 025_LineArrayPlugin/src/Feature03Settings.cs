/*
 * Yields the Feature_03 setting split at each '|', and reads the setting afresh on every access.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
	[Export]
	class Feature03Settings : IItemNames
	{
		public IEnumerable<string> ItemNames
		{
			get
			{
				var value = MainWindow.AppSettings.GllsEnabled_Feature_03;
				return value.Split('|');
			}
		}
	}
}
