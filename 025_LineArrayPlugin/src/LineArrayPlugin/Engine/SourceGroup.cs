using System.Globalization;
using System.IO;

namespace LineArrayPlugin
{
    /// <summary>
    /// A source's configuration as it is handed to the data engine: one root (Root)
    /// holding the stream of its elements, where it stands and how it is aimed. Built by opening
    /// the root on the system definition, writing, closing it and committing the group.
    /// </summary>
    internal class SourceGroup
    {
        public SourceGroup()
        {
            Root = new SourceGroupNode();
        }

        public SourceGroupNode Root { get; }

        /// <summary>The root, as the frame factory names it (Root).</summary>
        public SourceGroupNode Definition => Root;

        /// <summary>True once the group has been committed.</summary>
        public bool IsCommitted { get; private set; }

        /// <summary>Ends building: the root is closed and the group is final.</summary>
        public void Commit()
        {
            Root.Close(Root.Model);
            IsCommitted = true;
        }

        public void okuk()
        {
            Commit();
        }

        /// <summary>
        /// The recommended frequency range of the group's system definition; null when the
        /// definition gives none.
        /// </summary>
        public SpectrumRange okuj()
        {
            return Root.Data.Range;
        }
    }

    /// <summary>
    /// The root of a SourceGroup: the system definition it is written for, the stream of its
    /// elements (Data) and its place (Location, also afyh).
    /// </summary>
    internal class SourceGroupNode
    {
        public SourceGroupNode()
        {
            Data = new GroupStream();
            Location = new GroupLocation(new IEdgeRef(0, 0, 0));
        }

        /// <summary>The definition the root is open on; null while closed.</summary>
        public AcousticModel Model { get; private set; }

        public GroupStream Data { get; private set; }

        public GroupStream Stream => Data;

        public GroupLocation Location { get; set; }

        public GroupLocation afyh
        {
            get => Location;
            set => Location = value;
        }

        /// <summary>Starts writing for the definition: the stream starts over, naming it.</summary>
        public void Open(AcousticModel model)
        {
            Model = model;
            Data = new GroupStream();
            Data.SetSystem(model);
        }

        public void dndb(AcousticModel model)
        {
            Open(model);
        }

        /// <summary>Starts writing for the definition (Open), as the frame factory names it.</summary>
        public void Load(AcousticModel model)
        {
            Open(model);
        }

        /// <summary>Ends writing for the definition the root is open on.</summary>
        public void Close(AcousticModel model)
        {
            if (Model == model)
            {
                Model = null;
            }
        }

        public void dndc(AcousticModel model)
        {
            Close(model);
        }
    }

    /// <summary>
    /// Where a source group stands in the data engine's frame (metres) and how it is aimed
    /// (azimuth, elevation and roll in radians).
    /// </summary>
    internal class GroupLocation
    {
        public GroupLocation(IEdgeRef position)
        {
            Position = position;
        }

        public IEdgeRef Position { get; }

        public double Azimuth { get; private set; }

        public double Elevation { get; private set; }

        public double Roll { get; private set; }

        public void SetOrientation(double azimuth, double elevation, double roll)
        {
            Azimuth = azimuth;
            Elevation = elevation;
            Roll = roll;
        }

        public void vglj(double azimuth, double elevation, double roll)
        {
            SetOrientation(azimuth, elevation, roll);
        }

        public static implicit operator GroupLocation(IEdgeRef position)
        {
            return new GroupLocation(position);
        }
    }

    /// <summary>
    /// Writes a source group's stream as text: what it is written for, its system definition,
    /// the frame, then one line an element (its folder, input configuration, weight, splay angle
    /// and tags), fields separated by tabs.
    /// </summary>
    internal static class SourceGroupWriter
    {
        /// <summary>The stream of a source of the system definition, headed by its name.</summary>
        public static void gppm(TextWriter writer, AcousticModel model, GroupStream data)
        {
            Write(writer, model.Name, data);
        }

        /// <summary>The stream, headed by what it is written for (a format or a definition).</summary>
        public static void Write(TextWriter writer, string formatName, GroupStream data)
        {
            writer.WriteLine("for\t" + formatName);
            writer.WriteLine("system\t" + data.SystemName);
            writer.WriteLine("profile\t" + data.ReadProfile());
            writer.WriteLine("elements\t" + data.Elements.Count.ToString(CultureInfo.InvariantCulture));
            foreach (StreamEntry entry in data.Elements)
            {
                writer.Write("element\t" + entry.GetFolderKey() + "\t" + entry.Variant + "\t" + entry.Weight.ToString("R", CultureInfo.InvariantCulture) + "\t" + entry.SplayAngle.ToString("R", CultureInfo.InvariantCulture));
                for (int i = 0; i < entry.TagCount; i++)
                {
                    writer.Write("\t" + entry.GetTag(i));
                }

                writer.WriteLine();
            }
        }
    }
}
