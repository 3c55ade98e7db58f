/*
 * Renders a routing matrix as a grid, with labels for inputs and outputs and one highlight for
 * each link of each input. Construction sizes the grid, builds labels and highlights, then listens
 * to the matrix Changed event. A change in input or output count resizes the grid and relabels. A
 * change in links reconciles the highlights. Label and highlight updates only add or remove items
 * at the end of their lists. They collect added and removed children and hand them to
 * ApplyChanges, which keeps the visuals set and the base children in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
  class ArrayLayoutVisual : VisuBase
  {
    private readonly SoundSourceInputMatrix matrix;
    private readonly IDockPanel theme;
    /// <summary>
    /// Holds the grid plus every label and highlight currently shown. Visuals exposes this set.
    /// </summary>
    private readonly HashSet<ElementVisu> visuals;
    private readonly MatrixGridLayer grid;
    /// <summary>
    /// highlights[c] holds one highlight for each link of input c, in the order GetLinks returns
    /// them.
    /// </summary>
    private readonly List<List<MatrixHighlightLayer>> highlights;
    private readonly List<MatrixLabelLayer> inputLabels;
    private readonly List<MatrixLabelVisual> outputLabels;

    public ArrayLayoutVisual(SoundSourceInputMatrix matrix, IDockPanel theme)
    {
      Orientation = Axis.None;
      this.matrix = matrix;
      this.theme = theme;
      visuals = new HashSet<ElementVisu>();
      highlights = new List<List<MatrixHighlightLayer>>();
      grid = new MatrixGridLayer(theme);
      inputLabels = new List<MatrixLabelLayer>();
      outputLabels = new List<MatrixLabelVisual>();
      // The grid goes straight into visuals and stays for the object's life. Only labels and
      // highlights pass through ApplyChanges.
      visuals.Add(grid);
      ResizeGrid();
      UpdateLabels();
      UpdateHighlights();
      this.matrix.Changed += OnMatrixChanged;
    }

    public override System.Collections.Generic.ICollection<ElementVisu> Visuals => visuals;

    public override Axis Category => Axis.None;

    public override Axis RenderMode => Axis.None;

    public override Axis Behavior => Axis.None;

    private void ResizeGrid()
    {
      grid.Resize(matrix.InputCount, matrix.OutputCount);
    }

    private void UpdateLabels()
    {
      var added = new List<ElementVisu>();
      var removed = new List<ElementVisu>();
      int c = matrix.InputCount;
      if (c != inputLabels.Count)
      {
        // Only one of the two loops does work for a given count. Example: with 3 labels and
        // InputCount 5, the code adds "FIR 4" at index 3 and "FIR 5" at index 4. Labels that
        // already exist are never renamed.
        while (c < inputLabels.Count)
        {
          removed.Add(inputLabels.Last());
          inputLabels.RemoveAt(inputLabels.Count - 1);
        }

        while (c > inputLabels.Count)
        {
          var n = new MatrixLabelLayer("FIR " + (inputLabels.Count+1), inputLabels.Count, theme);
          inputLabels.Add(n);
          added.Add(n);
        }
      }
      int d = matrix.OutputCount;
      if (d != outputLabels.Count)
      {
        while (d < outputLabels.Count)
        {
          removed.Add(outputLabels.Last());
          outputLabels.RemoveAt(outputLabels.Count - 1);
        }

        while (d > outputLabels.Count)
        {
          // The output name is read from matrix storage. Any exception while reading it falls back
          // to "Out".
          string ln;
          try
          {
            ln = matrix.Storage.Outputs[outputLabels.Count].Name;
          }
          catch
          {
            ln = "Out";
          }

          var n = new MatrixLabelVisual(ln, outputLabels.Count, theme);
          outputLabels.Add(n);
          added.Add(n);
        }
      }
      ApplyChanges(added, removed);
    }

    private void UpdateHighlights()
    {
      var added = new List<ElementVisu>();
      var removed = new List<ElementVisu>();
      // Existing highlights are reused by moving them to the new link position. New ones are
      // created only when an input has more links than before, and surplus ones are dropped from
      // the end. Example: input 0 had links {2, 5} and now has {5}. Highlight 0 moves to (0, 5)
      // and highlight 1 is removed.
      for (int c = 0; c < matrix.InputCount; c++)
      {
        if (highlights.Count == c)
        {
          highlights.Add(new List<MatrixHighlightLayer>());
        }
        var d = matrix.GetLinks(c);
        for (int r = 0; r < d.Count; r++)
        {
          if (highlights[c].Count <= r)
          {
            // The theme depends on the input index c, so all highlights of one input share its
            // sequence colors.
            var n = new MatrixHighlightLayer(c, d.ElementAt(r), 10, ThemeManager.GetSequenceTheme(c, theme));
            highlights[c].Add(n);
            added.Add(n);
          }
          else
          {
            highlights[c][r].Move(c, d.ElementAt(r));
          }
        }
        while (highlights[c].Count > d.Count)
        {
          removed.Add(highlights[c].Last());
          highlights[c].RemoveAt(highlights[c].Count - 1);
        }
      }
      // Drops the whole inner lists for inputs that no longer exist.
      while (highlights.Count > matrix.InputCount)
      {
        removed.AddRange(highlights.Last());
        highlights.RemoveAt(highlights.Count - 1);
      }
      ApplyChanges(added, removed);
    }

    private void ApplyChanges(List<ElementVisu> added, List<ElementVisu> removed)
    {
      // Removed children leave the base and the set before the new ones are added.
      base.RemoveChildren(removed);
      foreach (var r in removed)
      {
        visuals.Remove(r);
      }
      foreach (var r in added)
      {
        visuals.Add(r);
      }
      base.AddChildren(added);
    }

    private void OnMatrixChanged(SoundSourceInputMatrix.ChangeFlags flags)
    {
      // Count changes and link changes are handled separately, so a flags value with both set runs
      // both branches.
      if (flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.InputsChanged) || flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.OutputsChanged))
      {
        ResizeGrid();
        UpdateLabels();
      }
      if (flags.HasFlag(SoundSourceInputMatrix.ChangeFlags.LinksChanged))
      {
        UpdateHighlights();
      }
    }
  }
}
