/*
 * Wraps a MatrixData that links numbered inputs to outputs and keeps it consistent when either
 * count changes, reassigning default links that spread outputs evenly over inputs. Count changes,
 * link edits, Refresh and Restore run under syncRoot and report what changed only after the lock
 * is released, raising StructureChanged and then Changed with ChangeFlags. Snapshot and Restore
 * copy the link set out and back, with Restore rebuilding only when the stored links differ from
 * the current ones. Register gives FileStore a factory whose instance has no matrix until Load
 * reads one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EASE.SB.Base;
using BRASATRA.Focus.Model;
using S4.Geometry;
using S4.Sync;

namespace LineArrayPlugin
{
    class SoundSourceInputMatrix :
     IDataObjectSource,
     IChannelMover
    {
      private const string TypeKey = "S4.Focus.Model.SoundSourceInputMatrix";
      private const string MatrixKeySuffix = "Matrix";
      private readonly static ModelVersion Version = new ModelVersion(1, 0);
      /// <summary>
      /// Null after the private constructor until Load assigns it.
      /// </summary>
      private MatrixData matrix;
      /// <summary>
      /// Guards matrix; events are raised after it is released, so handlers never run while it is
      /// held.
      /// </summary>
      private readonly object syncRoot = new object();
      private readonly FrameInfo frameInfo = new FrameInfo();

      private SoundSourceInputMatrix()
      {
      }

      public SoundSourceInputMatrix(int numInputs, int numSources)
      {
        matrix = new MatrixData(numInputs, numSources);
        AssignDefaultLinks();
      }

      public int InputCount
      {
        get
        {
          lock (syncRoot)
            return matrix.Inputs.Count;
        }
        set
        {
          // Non-positive counts throw; larger requests are clamped to the output count, so asking
          // for 10 inputs with 8 outputs gives 8.
          if (value <= 0)
            throw new Exception("invalid input count : " + value);
          bool flag = false;
          lock (syncRoot)
          {
            int num = System.Math.Min(value, matrix.Outputs.Count);
            if (num != matrix.Inputs.Count)
            {
              matrix.Resize(num);
              flag = true;
              AssignDefaultLinks();
            }
          }
          if (flag)
            OnChanged(ChangeFlags.InputsChanged | ChangeFlags.LinksChanged);
        }
      }

      public int OutputCount
      {
        get
        {
          lock (syncRoot)
            return matrix.Outputs.Count;
        }
        set
        {
          ChangeFlags flags = ChangeFlags.None;
          lock (syncRoot)
          {
            // When inputs equal outputs both follow the new value; otherwise inputs are only cut
            // down to it, e.g. 4 inputs and 16 outputs set to 2 gives 2 and 2, while set to 32
            // keeps 4 inputs.
            if (matrix.Outputs.Count != value)
            {
              int num1;
              if (matrix.Inputs.Count == matrix.Outputs.Count)
              {
                num1 = value;
                matrix.Resize(num1, num1);
                AssignDefaultLinks();
                flags |= ChangeFlags.InputsChanged | ChangeFlags.OutputsChanged | ChangeFlags.LinksChanged;
              }
              else
              {
                int num2 = value;
                int num3 = System.Math.Min(num2, matrix.Inputs.Count);
                if (num3 != matrix.Inputs.Count)
                {
                  matrix.Resize(num3, num2);
                  flags |= ChangeFlags.InputsChanged | ChangeFlags.OutputsChanged;
                }
                else
                {
                  matrix.ResizeOutputs(num2);
                  flags |= ChangeFlags.OutputsChanged;
                }
                AssignDefaultLinks();
                flags |= ChangeFlags.LinksChanged;
              }
            }
          }
          if (flags == ChangeFlags.None)
            return;
          OnChanged(flags);
        }
      }

      public SimulationSource Storage
      {
        get
        {
          return this.matrix;
        }
      }

      public FrameInfo Id
      {
        get
        {
          return this.frameInfo;
        }
      }

      public event Action<ChangeFlags> Changed;

      public event Action StructureChanged;

      public string TypeName
      {
        get
        {
          return TypeKey;
        }
      }

      ModelVersion IContainer2.Version
      {
        get
        {
          return SoundSourceInputMatrix.Version;
        }
      }

      public ICollection<int> GetLinks(int input)
      {
        return matrix.GetLinks(input);
      }

      /// <summary>
      /// Removes the link only when output is currently linked to input; Disconnect takes just the
      /// output, and no event fires when nothing changed.
      /// </summary>
      public void ShiftChannels(int input, int output)
      {
        bool flag = false;
        lock (syncRoot)
        {
          if (matrix.GetLinks(input).Contains(output))
          {
            matrix.Disconnect(output);
            flag = true;
          }
        }
        if (!flag)
          return;
        OnChanged(ChangeFlags.LinksChanged);
      }

      /// <summary>
      /// Connects input to output unless already linked; the event fires only when Connect ran.
      /// </summary>
      public void SwapChannels(int input, int output)
      {
        bool flag = false;
        lock (syncRoot)
        {
          if (!matrix.GetLinks(input).Contains(output))
          {
            matrix.Connect(input, output);
            flag = true;
          }
        }
        if (!flag)
          return;
        OnChanged(ChangeFlags.LinksChanged);
      }

      public void Refresh()
      {
        lock (syncRoot)
        {
          AssignDefaultLinks();
        }
        OnChanged(ChangeFlags.LinksChanged);
      }

      /// <summary>
      /// Copies every input's links as (input, output) pairs, together with both counts, under the
      /// lock.
      /// </summary>
      public ComponentRegistry Snapshot()
      {
        lock (syncRoot)
        {
          int count = matrix.Inputs.Count;
          List<ComponentRegistry.SnapshotLink> linkList = new List<ComponentRegistry.SnapshotLink>();
          for (int input = 0; input < count; ++input)
          {
            foreach (int output in (IEnumerable<int>)matrix.GetLinks(input))
              linkList.Add(new ComponentRegistry.SnapshotLink(input, output));
          }
          return new ComponentRegistry(count, matrix.Outputs.Count, (IEnumerable<ComponentRegistry.SnapshotLink>)linkList);
        }
      }

      /// <summary>
      /// First compares: an input-count difference, an in-range snapshot link not present in the
      /// matrix, or a current link whose output maps to another input in the snapshot marks a
      /// difference; only then is the matrix rebuilt from the snapshot.
      /// </summary>
      public void Restore(ComponentRegistry snapshot)
      {
        bool flag = false;
        ChangeFlags flags = ChangeFlags.LinksChanged;
        lock (syncRoot)
        {
        if (snapshot.InputCount != matrix.Inputs.Count)
        {
          flag = true;
        }
        else
        {
          Dictionary<int, int> dictionary = new Dictionary<int, int>();
          foreach (ComponentRegistry.SnapshotLink link in snapshot.GetLinks())
          {
            // A later link for the same output overwrites an earlier one, so the map keeps one
            // input per output.
            dictionary[link.Output] = link.Input;
            // Links to outputs beyond the current output count are ignored here and in the rebuild
            // below.
            if (link.Output < matrix.Outputs.Count)
            {
              if (!matrix.GetLinks(link.Input).Contains(link.Output))
              {
                flag = true;
                break;
              }
              matrix.Connect(link.Input, link.Output);
            }
          }
          for (int input = 0; input < matrix.Inputs.Count; ++input)
          {
            foreach (int output in (IEnumerable<int>)matrix.GetLinks(input))
            {
              if (!dictionary.TryGetValue(output, out int linkedInput) || linkedInput != input)
              {
                flag = true;
                break;
              }
            }
          }
        }
        // Matching state returns without raising any event.
        if (!flag)
          return;
        lock (syncRoot)
        {
          // Disconnects every output first, then resizes inputs if needed and reconnects the
          // in-range snapshot links.
          for (int num = 0; num < matrix.Outputs.Count; ++num)
            matrix.Disconnect(num);
          if (snapshot.InputCount != matrix.Inputs.Count)
          {
            matrix.Resize(snapshot.InputCount);
            flags |= ChangeFlags.InputsChanged;
          }
          foreach (ComponentRegistry.SnapshotLink link in snapshot.GetLinks())
          {
            if (link.Output < matrix.Outputs.Count)
              matrix.Connect(link.Input, link.Output);
          }
        }
        }
        // Always carries LinksChanged, plus InputsChanged when the input count was resized.
        OnChanged(flags);
      }

      public SimulationResult Locate(
        SurfaceMaterial material,
        SoundPath path,
        out bool found)
      {
        lock (syncRoot)
          return matrix.Locate(material, path, out found);
      }

      /// <summary>
      /// Replaces matrix with what FileStore reads under prefix plus "Matrix"; Save writes the same
      /// key, so the two must stay in step.
      /// </summary>
      public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
      {
        matrix = (MatrixData)FileStore.Load(source, prefix + "Matrix", callback);
      }

      public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
      {
        FileStore.Save((IMatrixContainer)matrix, source, prefix + "Matrix", callback);
      }

      /// <summary>
      /// Splits outputs into contiguous blocks, one per input, giving the first (outputs mod
      /// inputs) inputs one extra: with 3 inputs and 8 outputs, num2=2 and num3=2, so outputs 0-2
      /// go to input 0, 3-5 to input 1 and 6-7 to input 2. Returns early when either count is 0,
      /// avoiding division by zero.
      /// </summary>
      private void AssignDefaultLinks()
      {
        int num1 = matrix.Inputs.Count;
        int count = matrix.Outputs.Count;
        if (num1 == 0 || count == 0)
          return;
        // With fewer outputs than inputs num2 is 0 and num3 equals the output count, so output i
        // goes to input i and the second loop does nothing.
        int num2 = count / num1;
        int num3 = count - num1 * num2;
        for (int num4 = 0; num4 < (num2 + 1) * num3; ++num4)
        {
          int input = num4 / (num2 + 1);
          matrix.Connect(input, num4);
        }
        // Fills the remaining outputs in blocks of num2, starting at input num3.
        for (int num4 = 0; num4 < count - (num2 + 1) * num3; ++num4)
        {
          int input = num3 + num4 / num2;
          matrix.Connect(input, num4 + (num2 + 1) * num3);
        }
      }

      /// <summary>
      /// Copies each event to a local before the null check, so a handler removed between check and
      /// call cannot cause a null invocation.
      /// </summary>
      private void OnChanged(ChangeFlags flags)
      {
        Action action = this.StructureChanged;
        if (action != null)
          action();
        Action<ChangeFlags> changed = this.Changed;
        if (changed == null)
          return;
        changed(flags);
      }

      /// <summary>
      /// Bit values combine with |, as the count setters and Restore do.
      /// </summary>
      [Flags]
      public enum ChangeFlags
      {
        None = 0,
        InputsChanged = 1,
        OutputsChanged = 2,
        LinksChanged = 4,
      }

      /// <summary>
      /// Ties TypeKey and Version to Create so FileStore can build this type when loading.
      /// </summary>
      internal static void Register()
      {
        FileStore.Register(TypeKey, Version, new FactoryDelegate(SoundSourceInputMatrix.Create));
      }

      private static IPersistable Create()
      {
        return (IPersistable) new SoundSourceInputMatrix();
      }
    }
}
