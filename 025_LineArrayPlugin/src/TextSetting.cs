/*
 * Holds a plain label string that starts empty and changes without raising any notification.
 */
using System.ComponentModel.Composition;


namespace LineArrayPlugin
{
	[Export]
	internal class TextSetting : INamedItem
	{
		private string label;


		public TextSetting()
		{
			Label = string.Empty;
		}


		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}
	}
}
