/*
 * Drives a line array of boxCount boxes, each stacked stack times, spaced spacing apart along
 * local y. It writes box positions and per-box delays into the parameter source, and it keeps
 * every box's filter input and stage filters in step through an IStringTable. Setters clamp their
 * input, recompute positions or filters, then raise ParameterChanged with the property name;
 * source events are relayed the same way. Box 0 is the reference for reading filter state, and
 * writes go to all BoxCount*Stack boxes. Detach must be called to unhook the two source handlers.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class LineArrayModel
	{
		private readonly IParameterSource configuration;
		private readonly IStringTable filterTable;
		/// <summary>
		/// Maps a filter stage index to the filter key applied to that stage on every box.
		/// </summary>
		private readonly Dictionary<int, string> filters = new Dictionary<int, string>();
		private double openingAngle;
		private readonly double referenceValue = 50;
		/// <summary>
		/// Divides the array's half length to give a time in the delay calculation.
		/// </summary>
		private readonly double speedOfSound = 343;
		private int boxCount = 5;
		private int stack = 1;
		private double spacing = 1;
		private bool centered = true;
		private string filterConfiguration;
		/// <summary>
		/// Replaced by a new list on each position update, so a list taken from Delays earlier does
		/// not change afterwards.
		/// </summary>
		private List<double> delays = new List<double>();

		private const string ConfigurationKey = "IConf";
		private const string CountKey = "ICount";
		private const string FilterKey = "Filter";
		private const string FilterIndexKey = "FilterIndex";

		public LineArrayModel(IParameterSource source, ITableFactory2 tableFactory)
		{
			configuration = source;
			// The cast throws InvalidCastException unless the source is a LinearArraySource.
			filterTable = tableFactory.Create((LinearArraySource)source);
			configuration.PropertyChanged += FiltersUpdated;
			configuration.Updated2 += PowerConfigurationUpdated;
			// With the defaults of 5 boxes and spacing 1, this starts at about 1.35 rad, the
			// smallest allowed angle.
			openingAngle = MinimumOpeningAngle();
			UpdatePositions();
			// FiltersUpdated runs before UpdateFilterData so that the input key read from box 0 is
			// what gets pushed to all boxes; UpdateAllFilters then records box 0's stage filters
			// before UpdateAllFilterDefinitions copies them to every box.
			FiltersUpdated();
			UpdateFilterData();
			UpdateAllFilters();
			UpdateAllFilterDefinitions();
			configuration.Settings = configuration.Settings;
		}

		public int Stack
		{
			get { return stack; }
			set
			{
				// Only 1 to 9 layers are accepted, and out-of-range or unchanged values are
				// ignored without an event; the minimum opening angle doesn't depend on Stack, so
				// no angle check follows.
				if ((1 > value) || (10 <= value) || (value == stack))
				{
					return;
				}
				stack = value;
				UpdatePositions();
				UpdateFilterData();
				UpdateAllFilterDefinitions();
				EventHelper.Raise(ParameterChanged, nameof(Stack));
			}
		}

		public string Description
		{
			get { return configuration.Info.Description; }
		}

		public List<Point3D> Positions
		{
			get { return configuration.Positions; }
		}

		public List<double> Delays
		{
			get { return delays; }
		}

		public double Minimum
		{
			get { return configuration.Minimum; }
		}

		public Point3D Position
		{
			set
			{
				// Points of length 1e10 or more are ignored, but ParameterChanged is still raised.
				if (value.Length < 10000000000.0)
				{
					configuration.Settings = new ArrayPosition(value.X, value.Y, value.Z);
				}
				EventHelper.Raise(ParameterChanged, nameof(Position));
			}
			get
			{
				return new Point3D(configuration.Settings.X, configuration.Settings.Y, configuration.Settings.Z);
			}
		}

		public double GlobalHorizontalAngle
		{
			set
			{
				configuration.Offset = value;
				EventHelper.Raise(ParameterChanged, "HorAngle");
			}
			get
			{
				return configuration.Offset;
			}
		}

		public int BoxCount
		{
			set
			{
				// Counts below 3 become 3; there is no upper limit and no check for an unchanged
				// value.
				boxCount = Math.Max(3, value);
				// If the angle falls below the new minimum, CheckAngleValue raises it through
				// OpeningAngle, which recomputes positions itself; otherwise positions are
				// recomputed here, so they update exactly once.
				if (!CheckAngleValue())
				{
					UpdatePositions();
				}
				UpdateFilterData();
				UpdateAllFilterDefinitions();
				EventHelper.Raise(ParameterChanged, nameof(BoxCount));
			}
			get
			{
				return boxCount;
			}
		}

		public double OpeningAngle
		{
			get { return openingAngle; }
			set
			{
				// The equality test uses the raw value before clamping, so repeating an
				// out-of-range value still reclamps, recomputes and raises the event.
				if (value == openingAngle)
				{
					return;
				}
				// Clamped to the range from the minimum angle to π; with 5 boxes at spacing 1, a
				// value of 0.5 becomes about 1.35.
				openingAngle = Math.Min(Math.Max(value, MinimumOpeningAngle()), Math.PI);
				UpdatePositions();
				EventHelper.Raise(ParameterChanged, nameof(OpeningAngle));
			}
		}

		public bool Centered
		{
			set
			{
				if (centered == value)
				{
					return;
				}
				centered = value;
				var horAngle = configuration.Mode.Orientation.HorizontalAngle;
				// The stored position moves by half the array length across the horizontal angle.
				// With spacing 1, 5 boxes and angle 0, centering adds 2 to y while UpdatePositions
				// now starts the boxes at local y −2; uncentering reverses both.
				var move = centered ? (spacing * (boxCount - 1) * 0.5) : (-spacing * (boxCount - 1) * 0.5);
				var moveVector = new Point3D(-move * Math.Sin(horAngle), move * Math.Cos(horAngle), 0);
				configuration.Settings = new ArrayPosition(configuration.Settings.X + moveVector.get_Component(0), configuration.Settings.Y + moveVector.get_Component(1), configuration.Settings.Z);
				UpdatePositions();
				EventHelper.Raise(ParameterChanged, nameof(Centered));
				// Position is raised too because configuration.Settings changed above.
				EventHelper.Raise(ParameterChanged, "Position");
			}
			get { return centered; }
		}

		public double Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				// Spacing is clamped to 0.01–1000 and not checked for an unchanged value.
				if (value < 0.01)
				{
					value = 0.01;
				}
				if (value > 1000)
				{
					value = 1000;
				}
				spacing = value;
				if (!CheckAngleValue())
				{
					UpdatePositions();
				}
				EventHelper.Raise(ParameterChanged, nameof(Spacing));
			}
		}

		public object Configuration { get { return configuration; } }

		public string FilterConfiguration
		{
			get { return filterConfiguration; }
			set
			{
				filterConfiguration = value;
				// Clearing before UpdateAllFilters leaves entries only for stages whose library
				// has definitions once the new input is set on every box.
				filters.Clear();
				UpdateFilterData();
				UpdateAllFilters();
			}
		}

		public event Action<string> ParameterChanged;

		private void FiltersUpdated()
		{
			// Box 0's input key stands for the whole array.
			filterConfiguration = filterTable.Get(0);
		}

		private void UpdateAllFilters()
		{
			for (var i = 0; (i < filterTable.Length(0)); i++)
			{
				// Stages whose library is empty get no entry, so UpdateFilterDefinition skips
				// them.
				if (filterTable.Compare(0, i) > 0)
				{
					filters[i] = filterTable.Slice(0, i);
				}
			}
		}

		private void UpdateAllFilterDefinitions()
		{
			for (var i = 0; (i < filterTable.Length(0)); i++)
			{
				UpdateFilterDefinition(i);
			}
		}

		public void Detach()
		{
			// Without this, the source keeps both handlers and goes on calling into this model.
			configuration.PropertyChanged -= FiltersUpdated;
			configuration.Updated2 -= PowerConfigurationUpdated;
		}

		private void FiltersUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var name = e.PropertyName;
			// Only these three names are relayed, and VirtualEQDelay goes out as GlobalDelay;
			// other names are dropped.
			if (name == "Position")
			{
				EventHelper.Raise(ParameterChanged, "Position");
			}
			else if (name == "HorAngle")
			{
				EventHelper.Raise(ParameterChanged, "HorAngle");
			}
			else if (name == "VirtualEQDelay")
			{
				EventHelper.Raise(ParameterChanged, "GlobalDelay");
			}
		}

		private void PowerConfigurationUpdated(object sender, ChangeEventArgs e)
		{
			// A size or rotation change reports Position and a label change reports HorAngle; one
			// update can raise both.
			if ((e.Flags & (ChangeFlags.Size | ChangeFlags.Rotation)) != 0)
			{
				EventHelper.Raise(ParameterChanged, nameof(Position));
			}
			if ((e.Flags & ChangeFlags.Label) != 0)
			{
				EventHelper.Raise(ParameterChanged, "HorAngle");
			}
		}

		private bool CheckAngleValue()
		{
			// Returns true only when the angle was below the minimum and was raised, which also
			// recomputed positions.
			if (!(openingAngle < MinimumOpeningAngle()))
			{
				return false;
			}
			OpeningAngle = MinimumOpeningAngle();
			return true;
		}

		private void UpdatePositions()
		{
			var positionList = new List<Point3D>();
			var ypos = 0.0;
			// Stack layers sit Maximum apart along z.
			var vH = configuration.Maximum;
			if (centered)
			{
				ypos -= (spacing * (boxCount - 1)) * 0.5;
			}
			// Positions are box-major: all layers of box 0 come first, then those of box 1, and so
			// on.
			for (var index = 0; (index < boxCount); index++)
			{
				for (var index2 = 0; (index2 < stack); index2++)
				{
					positionList.Add(new Point3D(0, ypos + index*spacing, index2*vH));
				}
			}
			configuration.Positions = positionList;

			#region Calculate Delay
			var amDelayList = new List<double>();

			var u = spacing*(boxCount - 1);
			var halfLengthTime = (u*0.5)/speedOfSound;
			var minimumAngle = MinimumOpeningAngle();
			// angleFactor is 0 at the minimum angle, so all delays vanish; at π with 5 boxes at
			// spacing 1 it is about 0.60.
			var angleFactor = Math.Sqrt((openingAngle - minimumAngle)/(2.0*Math.PI - minimumAngle));
			var minimumDelay = double.MaxValue;
			var inverseHalfLength = 2.0/u;
			var splayBoxCount = configuration.GetIndices();
			var virtualDelays = new List<double>();
			for (var index3 = 0; (index3 < boxCount); index3++)
			{
				// Each box's distance from the array centre is scaled to −1..1 and cubed in
				// magnitude. With 5 boxes at spacing 1 the factors are 1, 0.125, 0, 0.125, 1, and
				// the outer delay at π is about 0.60 × 2/343 ≈ 0.0035 s.
				var delay = Math.Abs(Math.Pow(Math.Abs((index3*spacing) - (spacing*(boxCount - 1))*0.5)*inverseHalfLength, 3.0))*angleFactor*halfLengthTime;
				for (var index4 = 0; index4 < stack; index4++)
				{
					// GetIndices gives a count per box and must hold at least boxCount entries;
					// each count repeats that box's delay in the list sent to SetValues.
					for (var index5 = 0; index5 < splayBoxCount[index3]; index5++)
					{
						amDelayList.Add(delay);
					}
					virtualDelays.Add(delay);
				}
				if (delay < minimumDelay)
				{
					minimumDelay = delay;
				}
			}
			// Subtracting the minimum makes the smallest delay 0. With 4 boxes the factors are 1,
			// 1/27, 1/27, 1, so every delay shifts down by the central value.
			for (var index6 = 0; index6 < amDelayList.Count; index6++)
			{
				amDelayList[index6] -= minimumDelay;
			}

			for (var index6 = 0; index6 < virtualDelays.Count; index6++)
			{
				virtualDelays[index6] -= minimumDelay;
			}

			delays = virtualDelays;
			configuration.SetValues(amDelayList);
			#endregion
		}

		private double MinimumOpeningAngle()
		{
			var num = spacing*(boxCount - 1);
			// The (boxCount − 1) terms cancel, leaving 2·asin(min(6.86 / (spacing·(2·boxCount +
			// 1)), 1)). The cap at 1 keeps Asin defined and gives π once the ratio reaches 1, as
			// at spacing 0.5 with 5 boxes (6.86/5.5 > 1).
			return 2.0*Math.Asin(Math.Min(6.86*(boxCount - 1)/(num*(2.0*boxCount + 1)), 1));
		}

		public void LoadSettings(DataStore store, string prefix)
		{
			//Box Count
			BoxCount = ArchiveValues.Exchange(store, prefix, nameof(BoxCount), boxCount);
			//Stack
			Stack = ArchiveValues.Exchange(store, prefix, nameof(Stack), 1);
			//Spacing
			Spacing = ArchiveValues.Exchange(store, prefix, nameof(Spacing), spacing);
			//Centered
			var loadedCentered = ArchiveValues.Exchange(store, prefix, nameof(Centered), centered);
			// Centered is written to the field directly, so unlike the Centered setter it does not
			// move configuration.Settings.
			if (centered != loadedCentered)
			{
				centered = loadedCentered;
				EventHelper.Raise(ParameterChanged, nameof(Centered));
			}
			//Opening Angle
			OpeningAngle =  ArchiveValues.Exchange(store, prefix, nameof(OpeningAngle), (double) 2);
			//Filter Configuration
			LoadFilterConfiguration(store, prefix);
			//Filters
			LoadFilters(store, prefix);
			// LoadFilterConfiguration and LoadFilters only fill fields, so the input key and then
			// the stage filters are pushed to all BoxCount*Stack boxes here.
			UpdateFilterData();
			UpdateAllFilterDefinitions();
		}

		private void LoadFilterConfiguration(DataStore store, string prefix)
		{
			// Without a stored key, the current input of box 0 is taken instead.
			if (store.Contains(prefix + ".IConf"))
			{
				filterConfiguration = ArchiveValues.Exchange(store, prefix, ConfigurationKey, filterConfiguration);
			}
			else
			{
				FiltersUpdated();
			}
		}

		private void LoadFilters(DataStore store, string prefix)
		{
			filters.Clear();
			if (store.Contains(prefix + ".ICount"))
			{
				// A count of 0 or less leaves filters empty; each entry n pairs FilterIndex n with
				// Filter n, and a repeated stage index keeps the later filter.
				var count = ArchiveValues.Exchange(store, prefix, CountKey, filters.Count);
				if (count > 0)
				{
					for (var index = 0; (index < count); index++)
					{
						var filterIndex = ArchiveValues.Exchange(store, prefix, FilterIndexKey + index, 0);
						var str = ArchiveValues.Exchange(store, prefix, FilterKey + index, "");
						filters[filterIndex] = str;
					}
				}
			}
			else
			{
				// Without a stored count, the stage filters are read back from box 0.
				UpdateAllFilters();
			}
		}

		public void SaveSettings(DataStore store, string prefix)
		{
			//Box Count
			ArchiveValues.Exchange(store, prefix, nameof(BoxCount), boxCount);
			//Stack
			ArchiveValues.Exchange(store, prefix, nameof(Stack), stack);
			//Spacing
			ArchiveValues.Exchange(store, prefix, nameof(Spacing), spacing);
			//Centered
			ArchiveValues.Exchange(store, prefix, nameof(Centered), centered);
			//Opening Angle
			ArchiveValues.Exchange(store, prefix, nameof(OpeningAngle), openingAngle);
			//Filter Configuration
			ArchiveValues.Exchange(store, prefix, ConfigurationKey, filterConfiguration);
			//Filters
			FilterInstanceIndices(store, prefix);
		}

		/// <summary>
		/// Entries are numbered 0..Count−1 in dictionary enumeration order, and each stage index is
		/// stored alongside, so this numbering need not match the stage indices.
		/// </summary>
		private void FilterInstanceIndices(DataStore store, string prefix)
		{
			ArchiveValues.Exchange(store, prefix, CountKey, filters.Count);
			var num = 0;
			foreach (var keyValuePair in filters)
			{
				ArchiveValues.Exchange(store, prefix, FilterIndexKey + num, keyValuePair.Key);
				ArchiveValues.Exchange(store, prefix, FilterKey + num, keyValuePair.Value);
				num++;
			}
		}

		private void UpdateFilterData()
		{
			// Box indices run to BoxCount*Stack − 1, one per stacked box.
			for (var i = 0; i < BoxCount*Stack; i++)
			{
				filterTable.Set(i, filterConfiguration);
			}
		}

		public void SetFilter(int index, string filter)
		{
			// The entry is recorded before being pushed; a key missing from the stage's library
			// makes Insert throw ArgumentException on the first box.
			filters[index] = filter;
			UpdateFilterDefinition(index);
		}

		private void UpdateFilterDefinition(int index)
		{
			for (var i = 0; (i < (BoxCount*Stack)); i++)
			{
				if (filters.ContainsKey(index))
				{
					filterTable.Insert(i, index, filters[index]);
				}
			}
		}

		public string GetFilter(int index)
		{
			// A stage without an entry throws KeyNotFoundException.
			return filters[index];
		}
	}
}
