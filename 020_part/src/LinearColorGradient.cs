/*
 * Samples a color at a position by linear interpolation between sorted color stops. The
 * constructor sorts the stops by position and pads them to cover 0 and 1. The stops are stored as
 * ARGB bytes, which Save and Load write and read field by field.
 */
using PropertyPath = StoreKey;
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Linq;

public class LinearColorGradient : IColorSampler
{
	/// <summary>
	/// A position that appears twice makes SortedDictionary.Add throw ArgumentException. With an
	/// empty input no table is built.
	/// </summary>
	public LinearColorGradient(IEnumerable<Tuple<double, Color>> gradientTable)
	{
		SortedDictionary<double, Color> table = new SortedDictionary<double, Color>();
		foreach(var tuple in gradientTable)
		{
			table.Add(tuple.Item1, tuple.Item2);
		}

		if(table.Count > 0)
		{
			// The ends are padded with copies of the nearest stop's color. For example, a single
			// stop (0.5, Pink) becomes 0, 0.5 and 1, all Pink. Stops outside [0, 1] are kept and
			// are not clamped.
			if(table.First().Key > 0)
			{
				table.Add(0, table.First().Value);
			}
			if(table.Last().Key < 1)
			{
				table.Add(1, table.Last().Value);
			}

			_colorTable = new ColorStop[table.Count];

			int i = 0;
			// SortedDictionary enumerates in ascending key order, so the array is sorted by
			// Position, and SampleColor's search depends on that order.
			foreach(var pair in table)
			{
				// ColorStop is a struct, but indexing an array element gives a variable, so these
				// assignments change the stored element and not a copy.
				_colorTable[i].Position = pair.Key;
				_colorTable[i].Alpha = pair.Value.A;
				_colorTable[i].Red = pair.Value.R;
				_colorTable[i].Green = pair.Value.G;
				_colorTable[i].Blue = pair.Value.B;
				i++;
			}
		}
	}

	#region Persistence
	public ObjectId Id
	{
		get { return _id; }
	}
	private readonly ObjectId _id = new ObjectId();

	public string TypeName 
	{
		get { return TypeKey; }
	}
    public const string TypeKey = "BRASATRA.Drawing.LinearGradient";

	public ClassVersion VersionInfo
	{
		get { return DefaultVersion; }
	}
	public static readonly ClassVersion DefaultVersion = new ClassVersion(1, 0);

	/// <summary>
	/// Each stop is written as five values under keys such as "_colorTableItem0_value" and
	/// "_colorTableItem0_r", and the count is written under "_colorTable_length".
	/// </summary>
	public void Save(IPropertyStore context, PropertyPath scope, SaveContext repository)
	{
		context.SetValue(scope + _colorTableScope + _lengthScope, _colorTable.Length);
		for(int i = 0; i < _colorTable.Length; i++)
		{
			context.SetValue(scope + _colorTableScope + _itemScope + i.ToString() + _valueScope, _colorTable[i].Position);
			context.SetValue(scope + _colorTableScope + _itemScope + i.ToString() + _aScope, _colorTable[i].Alpha);
			context.SetValue(scope + _colorTableScope + _itemScope + i.ToString() + _rScope, _colorTable[i].Red);
			context.SetValue(scope + _colorTableScope + _itemScope + i.ToString() + _gScope, _colorTable[i].Green);
			context.SetValue(scope + _colorTableScope + _itemScope + i.ToString() + _bScope, _colorTable[i].Blue);
		}
	}

	/// <summary>
	/// The stops are read back in their saved order without sorting or padding, and any missing
	/// value defaults to 0.
	/// </summary>
	public void Load(IPropertyStore context, PropertyPath scope, LoadContext repository)
	{
		int length = 0;
		context.GetValue(scope + _colorTableScope + _lengthScope, ref length, 0);
		_colorTable = new ColorStop[length];
		for(int i = 0; i < length; i++)
		{
			context.GetValue(scope + _colorTableScope + _itemScope + i.ToString() + _valueScope, ref _colorTable[i].Position, 0d);
			context.GetValue(scope + _colorTableScope + _itemScope + i.ToString() + _aScope, ref _colorTable[i].Alpha, (byte)0);
			context.GetValue(scope + _colorTableScope + _itemScope + i.ToString() + _rScope, ref _colorTable[i].Red, (byte)0);
			context.GetValue(scope + _colorTableScope + _itemScope + i.ToString() + _gScope, ref _colorTable[i].Green, (byte)0);
			context.GetValue(scope + _colorTableScope + _itemScope + i.ToString() + _bScope, ref _colorTable[i].Blue, (byte)0);
		}
	}
	#endregion

	public Color SampleColor(double val)
	{
		int tableLength = _colorTable.Count<ColorStop>();
		// Positions outside [0, 1] clamp to the first or last stop.
		if(val < 0)
		{
			return Color.FromArgb(_colorTable[0].Alpha, _colorTable[0].Red, _colorTable[0].Green, _colorTable[0].Blue);
		}
		else if(val > 1)
		{
			return Color.FromArgb(_colorTable[tableLength-1].Alpha, _colorTable[tableLength-1].Red, _colorTable[tableLength-1].Green, _colorTable[tableLength-1].Blue);
		}

		// This is the first guess at the segment. The 0.999 factor keeps val = 1 from landing on
		// the last stop, which has no successor: with 3 stops, 1 × 0.999 × 2 = 1.998, so mid = 1.
		int mid = (int)(val * 0.999 * (tableLength - 1));
		// The starting step is a quarter of the distance to the nearer end, times the stop count,
		// with a minimum of 1. For example, 3 stops and val = 0.7 give 0.3 × 0.25 × 3 = 0.225, so
		// the step is 1.
		double dist = val > 0.5 ? 1 - val : val;
		dist *= 0.25;
		int step = System.Math.Max(1, (int)(tableLength*dist));
		// The loop moves mid down or up and halves the step each time, until Position[mid] ≤ val ≤
		// Position[mid + 1].
		while(_colorTable[mid].Position > val || _colorTable[mid + 1].Position < val)
		{
			if(_colorTable[mid].Position > val)
			{
				mid -= step;
				step = System.Math.Max(1, step >> 1);
			}
			else if(_colorTable[mid + 1].Position < val)
			{
				mid += step;
				step = System.Math.Max(1, step >> 1);
			}
		}

		// pow is the fraction of the way through the segment. For stops at 0.5 and 1 and val =
		// 0.7, pow = 0.2 / 0.5 = 0.4.
		double pow = (val - _colorTable[mid].Position) / (_colorTable[mid + 1].Position - _colorTable[mid].Position);
		// Each channel adds the truncated share of its difference. For Red going from 100 to 200
		// with pow = 0.5, 0.5 × 100.499 = 50.25, which truncates to 50, giving 150.
		byte a = (byte)(_colorTable[mid].Alpha + (int)(pow * (_colorTable[mid + 1].Alpha - _colorTable[mid].Alpha + 0.499)));
		byte r = (byte)(_colorTable[mid].Red + (int)(pow * (_colorTable[mid + 1].Red - _colorTable[mid].Red + 0.499)));
		byte g = (byte)(_colorTable[mid].Green + (int)(pow * (_colorTable[mid + 1].Green - _colorTable[mid].Green + 0.499)));
		byte b = (byte)(_colorTable[mid].Blue + (int)(pow * (_colorTable[mid + 1].Blue - _colorTable[mid].Blue + 0.499)));
		return Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// Returns one shared instance that is solid Pink over the whole range [0, 1].
	/// </summary>
	static internal LinearColorGradient GetDefaultInstance()
	{
		return _null;
	}
	
	private static readonly LinearColorGradient _null = new LinearColorGradient(new List<Tuple<double, Color>>() { new Tuple<double, Color>(0.5, Color.Pink) });
	private struct ColorStop
	{
		public double Position;
        public byte Alpha;
		public byte Red;
		public byte Green;
		public byte Blue;
	}
	ColorStop[] _colorTable;

	private const string _colorTableScope = "_colorTable";
	private const string _lengthScope = "_length";
	private const string _itemScope = "Item";
	private const string _valueScope = "_value";
	private const string _aScope = "_a";
	private const string _rScope = "_r";
	private const string _gScope = "_g";
	private const string _bScope = "_b";
}
