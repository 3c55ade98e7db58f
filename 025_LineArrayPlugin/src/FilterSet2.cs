using System;
using System.Collections.Generic;
using BRASATRA.Focus.Model;
using System.Linq;

namespace LineArrayPlugin {
  /// <summary>
  /// Associates a name, a list of <see cref="PathAttenuation"/> items, a <see cref="ComponentRegistry"/>
  /// and <see cref="OptimizerSettings"/>, and stores them in the project file.
  /// </summary>
  internal class FilterSet2 : IPersistable, global::IKeyed, IContainer2, IMatrixContainer {
    /// <summary>
    /// Type name under which this class is stored.
    /// </summary>
    private const string SerializedName = "S4.Focus.Model.FilterSet";

    /// <summary>
    /// Key suffix of the stored item list.
    /// </summary>
    private const string ItemsKey = "F";

    /// <summary>
    /// Key suffix of the stored name.
    /// </summary>
    private const string NameKey = "N";

    /// <summary>
    /// Key suffix of the stored registry.
    /// </summary>
    private const string RegistryKey = "R";

    /// <summary>
    /// Key suffix of the stored change flags.
    /// </summary>
    private const string FlagsKey = "Fl";
      
    /// <summary>
    /// Key suffix of the stored settings.
    /// </summary>
    private const string SettingsKey = "OS";

    /// <summary>
    /// Holds the list of <see cref="PathAttenuation"/> items.
    /// </summary>
    private List<PathAttenuation> items;

    /// <summary>
    /// Backing field for the name.
    /// </summary>
    private string name;

    /// <summary>
    /// Backing field for <see cref="Registry"/>.
    /// </summary>
    private ComponentRegistry registry;

    /// <summary>
    /// Indicates whether this filter set is outdated or changed by the user,
    /// which <see cref="DisplayName"/> shows.
    /// </summary>
    private ChangedFlags flags;

    /// <summary>
    /// Backing field for <see cref="Settings"/>.
    /// </summary>
    private OptimizerSettings settings;
      
    /// <summary>
    /// Holds the identifier of this object.
    /// </summary>
    private readonly FrameInfo id = new FrameInfo();

    /// <summary>
    /// Used when the object is restored from the project file.
    /// </summary>
    private FilterSet2() {
    }

    /// <summary>
    /// Creates the filter set <paramref name="setName"/>.
    /// </summary>
    public FilterSet2(string setName, List<PathAttenuation> list, ComponentRegistry componentRegistry, OptimizerSettings optimizerSettings) {
      // The list is kept by reference, so later changes by the caller show in this set. A new set
      // starts with no change flags.
      settings = optimizerSettings;
      name = setName;
      flags = ChangedFlags.None;
      items = list;
      registry = componentRegistry;
    }

    /// <summary>
    /// Copies the filter set <paramref name="other"/>. 
    /// </summary>
    public FilterSet2(FilterSet2 other) {
      items = new List<PathAttenuation>();
      // Each item is rebuilt through the PathNode cast, and registry and settings are copied, so
      // edits to the copy leave other alone. The id is not copied; the copy gets its own FrameInfo
      // from the field initializer.
      items.AddRange(other.items.Select((item) => new PathAttenuation((PathNode)item)));
      name = other.name;
      registry = new ComponentRegistry(other.registry);
      // The change state carries over to the copy.
      flags = other.flags;
      settings = new OptimizerSettings(other.settings);
    }

    /// <summary>
    /// Gets the name together with its change state.
    /// </summary>
    public string DisplayName {
      get {
        // Only combinations of the two defined bits are handled. Any other value, including one
        // read from the file, throws here.
        switch (flags) {
          case ChangedFlags.None:
            return name;
          case ChangedFlags.Deprecated:
            return name + "(" +  BRASATRA.Focus.Strings.segu + ")";
          case ChangedFlags.Modified:
            return name + "(" + BRASATRA.Focus.Strings.serq + ")";
          case ChangedFlags.Modified | ChangedFlags.Deprecated:
            return name + "(" + BRASATRA.Focus.Strings.serq + "/" + BRASATRA.Focus.Strings.segu + ")";
          default:
            throw new Exception("Unknown state: " + flags.ToString());
        }
      }
    }

    /// <summary>
    /// Gets the <see cref="OptimizerSettings"/>.
    /// </summary>
    public OptimizerSettings Settings { get { return settings; } }

    /// <summary>
    /// Gets and sets the <see cref="ComponentRegistry"/>. Setting it marks the set as modified.
    /// </summary>
    public ComponentRegistry Registry {
      get { return registry; }
      set {
        registry = value;
        // OR keeps an existing Deprecated mark, so Deprecated becomes Deprecated|Modified.
        flags |= ChangedFlags.Modified;
      }
    }

    /// <summary>
    /// Gets the list of items of this filter set.
    /// </summary>
    public List<PathAttenuation> Items { get { return items; } }
      
    /// <summary>
    /// Gets the numeric key of <see cref="Id"/>.
    /// </summary>
    public ulong Key {
      get {
        return id.Id;
      }
    }

    /// <summary>
    /// Gets the identifier of this object.
    /// </summary>
    public FrameInfo Id { get { return id; } }

    /// <summary>
    /// Gets the type name under which this object is stored.
    /// </summary>
    public string TypeName { get { return SerializedName; } }

    /// <summary>
    /// Gets the revision of the stored format.
    /// </summary>
    public ModelVersion Version { get { return Revision; } }

    /// <summary>
    /// Reads this object from <paramref name="source"/>.
    /// </summary>
    public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback) {
      // A fresh list replaces any existing one. A missing name defaults to empty and missing flags
      // to None.
      items = new List<PathAttenuation>();
      FileStore.ReadList(items, source, prefix + ItemsKey, callback);
      registry = (ComponentRegistry)FileStore.Read(source, prefix + RegistryKey, callback);
      settings = (OptimizerSettings)FileStore.Read(source, prefix + SettingsKey, callback);
      source.Read(prefix + NameKey, ref name, "");
      int vsa;
      source.Read(prefix + FlagsKey, out vsa, 0);
      // Flags are stored as their int value, so the enum numbers are part of the stored format.
      flags = (ChangedFlags)vsa;
    }

    /// <summary>
    /// Writes this object to <paramref name="source"/>.
    /// </summary>
    public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback) {
      // Keys are the prefix plus the suffix constants, and they must match those used in ReadFrom.
      source.Write(prefix + NameKey, name);
      source.Write(prefix + FlagsKey, (int)flags);
      FileStore.Write(registry, source, prefix + RegistryKey, callback);
      FileStore.WriteList(items, source, prefix + ItemsKey, callback);
      FileStore.Write(settings, source, prefix + SettingsKey, callback);
    }

    /// <summary>
    /// Registers this class so that it can be restored from the project file.
    /// </summary>
    internal static void Register() {
      // Binds the stored type name and revision to Create, which makes an empty instance for
      // ReadFrom to fill.
      FileStore.Register(SerializedName, Revision, Create);
    }
      
    /// <summary>
    /// <see cref="Register"/>
    /// </summary>
    private static IPersistable Create() {
      // Items, registry and settings stay null until ReadFrom runs.
      return new FilterSet2();
    }

    /// <summary>
    /// The stored format revision of this class.
    /// </summary>
    private static readonly ModelVersion Revision = new ModelVersion(1, 0);

    /// <summary>
    /// Change state of the filter set.
    /// </summary>
    [Flags]
    private enum ChangedFlags {
      /// <summary>
      /// Unchanged.
      /// </summary>
      None = 0,
      /// <summary>
      /// Is deprecated.
      /// </summary>
      Deprecated = 1,
      /// <summary>
      /// Has been changed by the user.
      /// </summary>
      Modified = 2,
    }
  }
}
