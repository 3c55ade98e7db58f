/*
 * Presents an ISplayBox from the sound-source interface as an IBoxView, converting its axis,
 * centre, position and orientation through GeometryExtensions3 on every read and passing the
 * rotation index through in both directions. Boxes form a chain that is walked through Next.
 */
using System.Collections.Generic;
using S4.SoundSources.DllInterfaceTypes;

namespace LineArrayPlugin
{
	internal class SplayBoxSourceAdapter : IBoxView
	{
		private readonly ISplayBox _splayBox;

		internal SplayBoxSourceAdapter(ISplayBox splayBox)
		{
			_splayBox = splayBox;
		}

		public bool HasSource
		{ get { return _splayBox.HasSource; } }

		public Point3D AcousticAxis
		{ get { return GeometryExtensions3.ToPoint3D(_splayBox.AcousticAxis); } }

		public Point3D AcousticCenter
		{ get { return GeometryExtensions3.ToPoint3D(_splayBox.AcousticCenter); } }

		/// <summary>
		/// A new Position3D around a Placement is built from the converted position on each call.
		/// </summary>
		public Position3D Position
		{ get { return new Position3D(new Placement(GeometryExtensions3.ToPoint3D(_splayBox.Position))); } }

		public Rotation2 Orientation
		{ get { return GeometryExtensions3.ToRotation(_splayBox.Orientation); } }

		public Point3D RotationAxis
		{ get { return GeometryExtensions3.ToPoint3D(_splayBox.RotationAxis); } }

		public IList<double> AllowedRotationAngles
		{ get { return _splayBox.AllowedRotationAngles; } }

		public int RotationIndex
		{
			get { return _splayBox.RotationIndex; }
			set { _splayBox.RotationIndex = value; }
		}

		/// <summary>
		/// Each read wraps the next box in a new adapter, so two reads of the same link return
		/// distinct objects; a null Next ends the chain.
		/// </summary>
		public IBoxView Next
		{
			get
			{
				if (_splayBox.Next != null)
					return new SplayBoxSourceAdapter(_splayBox.Next);
				return null;
			}
		}

		public string Label
		{ get { return _splayBox.Label; } }

		/// <summary>
		/// The remaining members are aliases: nyyg for Label, nyyf and Child for Next, IsEnabled
		/// for HasSource, SelectedIndex for RotationIndex, Values for AllowedRotationAngles.
		/// </summary>
		public string nyyg
		{ get { return Label; } }

		public IBoxView nyyf
		{ get { return Next; } }

		public bool IsEnabled
		{ get { return HasSource; } }

		public IBoxView Child
		{ get { return Next; } }

		public int SelectedIndex
		{
			get { return RotationIndex; }
			set { RotationIndex = value; }
		}

		public IList<double> Values
		{ get { return AllowedRotationAngles; } }
	}
}
