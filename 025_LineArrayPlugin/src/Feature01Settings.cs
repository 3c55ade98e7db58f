/*
 * Returns the Feature_01 setting split on '|'; for example, "a|b" gives "a" and "b".
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
	[Export]
	class Feature01Settings : ILabelSource
	{
		public IEnumerable<string> Labels
		{
			get
			{
				var value = MainWindow.AppSettings.GllsEnabled_Feature_01;
				return value.Split('|');
			}
		}
	}
}
