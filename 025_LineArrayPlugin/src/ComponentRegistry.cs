/*
 * Stores the shape of a routing matrix and its input-to-output links, so the routing can be saved
 * and rebuilt later. The public constructors copy the links they receive. The private constructor,
 * which agj hands to FileStore as a factory, makes an empty instance that Load then fills. Load
 * reads the same I, O and L keys that Save writes. Each link is itself a persisted SnapshotLink
 * stored under the L prefix, and pafn registers it separately with its own factory for an empty
 * link.
 */
using System.Collections.Generic;
using System.Linq;
using LineArrayPlugin;

/// <summary>
/// A snapshot of a routing matrix: its input and output counts and the links from inputs to
/// outputs, kept with a filter set so that its routing can be put back.
/// </summary>
public class ComponentRegistry : IMatrixContainer
{
    /// <summary>
    /// agj registers this id, and TypeName reports the same constant, so the two always match.
    /// </summary>
    private const string TypeId = "S4.Focus.Model.InputMatrixSnapshot";
    private const string InputsKey = "I";
    private const string OutputsKey = "O";
    private const string LinksKey = "L";
    private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);

    private readonly FrameInfo id = new FrameInfo();
    private int inputCount;
    private int outputCount;
    private List<SnapshotLink> links;

    private ComponentRegistry()
    {
        links = new List<SnapshotLink>();
    }

    public ComponentRegistry(int inputCount, int outputCount, IEnumerable<SnapshotLink> links)
    {
        this.inputCount = inputCount;
        this.outputCount = outputCount;
        // ToList copies the sequence, so later changes to the caller's collection do not reach the
        // snapshot. A null sequence makes ToList throw ArgumentNullException.
        this.links = links.ToList();
    }

    /// <summary>A copy of <paramref name="other"/>.</summary>
    public ComponentRegistry(ComponentRegistry other)
        : this(other.inputCount, other.outputCount, other.links.Select(link => new SnapshotLink(link.Input, link.Output)))
    {
    }

    public int InputCount
    {
        get { return inputCount; }
    }

    public int OutputCount
    {
        get { return outputCount; }
    }

    public FrameInfo Id
    {
        get { return id; }
    }

    public string TypeName
    {
        get { return TypeId; }
    }

    public ModelVersion Version
    {
        get { return CurrentVersion; }
    }

    public IEnumerable<SnapshotLink> GetLinks()
    {
        // AsReadOnly wraps the list, so callers can enumerate the links but cannot add or remove
        // any through the wrapper.
        return links.AsReadOnly();
    }

    public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
    {
        source.Read(prefix + InputsKey, out inputCount, 0);
        source.Read(prefix + OutputsKey, out outputCount, 0);
        // A fresh list is created before FileStore.Load runs. Loading into an instance that
        // already holds links therefore replaces them instead of appending to them.
        links = new List<SnapshotLink>();
        FileStore.Load(links, source, prefix + LinksKey, callback);
    }

    public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
    {
        // The id is never written or read, so a loaded snapshot always gets a new FrameInfo, not
        // the one it had when it was saved.
        source.Write(prefix + InputsKey, inputCount);
        source.Write(prefix + OutputsKey, outputCount);
        FileStore.Save(links, source, prefix + LinksKey, callback);
    }

    /// <summary>Registers the snapshot type for loading.</summary>
    public static void agj()
    {
        FileStore.Register(TypeId, CurrentVersion, () => new ComponentRegistry());
    }

    /// <summary>One link of the snapshot: input Input feeds output Output.</summary>
    public class SnapshotLink : IMatrixContainer
    {
        private const string LinkTypeId = "S4.Focus.Model.InputMatrixSnapshot.Link";
        private const string InputKey = "I";
        private const string OutputKey = "O";
        private readonly FrameInfo id = new FrameInfo();
        private int input;
        private int output;

        private SnapshotLink()
        {
        }

        public SnapshotLink(int input, int output)
        {
            this.input = input;
            this.output = output;
        }

        public int Input
        {
            get { return input; }
        }

        public int Output
        {
            get { return output; }
        }

        public FrameInfo Id
        {
            get { return id; }
        }

        public string TypeName
        {
            get { return LinkTypeId; }
        }

        public ModelVersion Version
        {
            // Links report the outer class's CurrentVersion, so changing that value changes the
            // version of both types together.
            get { return CurrentVersion; }
        }

        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            source.Read(prefix + InputKey, out input, 0);
            source.Read(prefix + OutputKey, out output, 0);
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            source.Write(prefix + InputKey, input);
            source.Write(prefix + OutputKey, output);
        }

        /// <summary>Registers the link type for loading.</summary>
        public static void pafn()
        {
            FileStore.Register(LinkTypeId, CurrentVersion, () => new SnapshotLink());
        }
    }
}
