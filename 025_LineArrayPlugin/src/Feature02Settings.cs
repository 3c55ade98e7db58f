/*
 * Splits the Feature_02 setting on '|' into key names; "a||b" yields three entries, and the middle
 * one is empty.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
	[Export]
	internal class Feature02Settings : IKeyNames
	{
		public IEnumerable<string> KeyNames
		{
			get
			{
				var value = MainWindow.AppSettings.GllsEnabled_Feature_02;
				return value.Split('|');
			}
		}
	}
}
