using System;
using System.Collections.Generic;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin {
  /// <summary>
  /// A named group of item identifiers.
  /// </summary>
  internal class IdentityGroup : ObjectBase {
    /// <summary>Holds the list of item GUIDs of this group.</summary>
    private readonly List<Guid> ids;
    /// <summary>Holds the group name.</summary>
    private string name;

    /// <summary>
    /// Constructor.
    /// </summary>
    public IdentityGroup() {
      name = "";
      ids = new List<Guid>();
    }

    /// <summary>
    /// See <see cref="ids"/>.
    /// </summary>
    public List<Guid> Ids {
      get { return ids; }
    }

    /// <summary>
    /// See <see cref="name"/>.
    /// </summary>
    public string Name {
      get { return name; }
      set { name = value; }
    }

    /// <summary>
    /// Finds the group in <paramref name="groups"/> whose GUIDs match the items <paramref name="items"/>.
    /// </summary>
    public static IdentityGroup FindMatching(List<IdentityGroup> groups, List<IWorkspaceItem> items) {
      // Returns the first group with as many ids as there are items, where every id occurs among
      // the items. Membership is checked one way only, so ids {A, A} match items {A, B}. No match
      // or no groups gives null; items must not be null when groups has entries.
      if (groups != null && groups.Count > 0) {
        for (int i = 0; i < groups.Count; i++) {
          if (groups[i].Ids.Count == items.Count) {
            bool flag = true;
            for (int k = 0; k < groups[i].Ids.Count; k++) {
              bool flag2 = false;
              for (int l = 0; l < items.Count; l++) {
                if (groups[i].Ids[k] == items[l].Id) {
                  flag2 = true;
                  break;
                }
              }
              if (!flag2) {
                flag = false;
                break;
              }
            }
            if (flag) {
              return groups[i];
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Checks if <paramref name="item"/> is member of this group.
    /// </summary>
    public bool ContainsItem(IWorkspaceItem item) {
      if (item == null) {
        return false;
      }
      // A null item is never a member.
      return Ids.Contains(item.Id);
    }

    /// <summary>
    /// Removes the GUIDs that are not in <paramref name="items"/> from the list.
    /// </summary>
    public bool RetainItems(List<IWorkspaceItem> items) {
      List<Guid> array = new List<Guid>();
      for (int i = 0; i < items.Count; i++) {
        array.Add(items[i].Id);
      }
      bool flag = false;
      // Walks backwards so RemoveAt does not shift entries still to be checked. Returns true if
      // any id was removed.
      for (int j = ids.Count - 1; j >= 0; j--) {
        if (!array.Contains(ids[j])) {
          ids.RemoveAt(j);
          flag = true;
        }
      }
      return flag;
    }
      
    /// <summary>
    /// Checks if <paramref name="items"/> are exactly the members of this group.
    /// </summary>
    public bool ContainsAll(List<IWorkspaceItem> items) {
      // Equal count plus membership of each item; null items give false.
      if (items != null && items.Count == Ids.Count) {
        for (int i = 0; i < items.Count; i++) {
          if (!ContainsItem(items[i])) {
            return false;
          }
        }
        return true;
      }
      return false;
    }
      
    /// <summary>
    /// Compares two groups by their names.
    /// </summary>
    public static int CompareGroups(IdentityGroup first, IdentityGroup second) {
      // Uses culture-sensitive comparison, and a null name sorts before any other.
      return String.Compare(first.Name, second.Name);
    }

    /// <summary>
    /// Loads the group from <paramref name="source"/> stored under <paramref name="key"/>.
    /// </summary>
    public void Load(SourceTarget source, string key) {
      // A missing label keeps the current name.
      name = source.GetValue($"{key}.Label", name);
      ids.Clear();
      for (int counter = source.GetValue($"{key}.Count", 0), i = 0; i < counter; i++) {
        // Entries that read as the empty GUID are skipped, so the loaded count can be smaller than
        // the stored Count. A malformed string throws from the Guid constructor.
        Guid rt = new Guid(source.GetValue($"{key}.Guid[{i}]", Guid.Empty.ToString()));
        if (rt!=Guid.Empty) ids.Add(rt);
      }
    }

    /// <summary>
    /// Saves the group to <paramref name="source"/> with id <paramref name="key"/>.
    /// </summary>
    public void Save(SourceTarget source, string key) {
      source.SetValue($"{key}.Label", Name);
      // Indexes 0 to Count−1 match the keys Load reads back.
      source.SetValue($"{key}.Count", ids.Count);
      for (int j = 0; j < ids.Count; j++) {
        source.SetValue($"{key}.Guid[{j}]", ids[j].ToString());
      }
    }
  }
}
