/*
 * Maps a model's placement kind to a severity through a fixed three-entry table. A placement kind
 * missing from the table makes the dictionary indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;
namespace LineArrayPlugin
{
	public static class PlacementExtensions
	{
		internal static Severity2 GetPlacement(this AcousticModel model)
		{
			return severities[model.Placement];
		}
		private static readonly Dictionary<AcousticModel.PlacementKind, Severity2> severities
			= new Dictionary<AcousticModel.PlacementKind, Severity2>
			{
				{ AcousticModel.PlacementKind.Custom, Severity2.Low },
				{ AcousticModel.PlacementKind.Standard, Severity2.Medium },
				{ AcousticModel.PlacementKind.LineArray, Severity2.Critical }
			};
	}
}
