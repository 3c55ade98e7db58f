/*
 * Gives fixed layer indices for sound source visuals: Width 0, Height 1, Padding 2, Depth 3. The
 * factories here use these for wire frames, outlines, markers and active circles, in that order.
 * The setters are private.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
  [Export]
  public class SoundSourceLayers : IDimensions
  {
    private int width;
    private int height;
    private int depth;
    private int padding;

    public SoundSourceLayers()
    {
      Width = 0;
      Height = 1;
      Padding = 2;
      Depth = 3;
    }

    public int Width { get => width; private set => width = value; }
    public int Height { get => height; private set => height = value; }
    public int Depth { get => depth; private set => depth = value; }
    public int Padding { get => padding; private set => padding = value; }
  }
}
