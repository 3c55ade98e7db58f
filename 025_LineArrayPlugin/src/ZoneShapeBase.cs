/*
 * Abstract edit-handle base that forwards tool options and keeps the slider as Layout, which
 * subclasses can read but which is set only at construction.
 */
using System.Collections.Generic;
using S4.Core;

namespace LineArrayPlugin
{
  internal abstract class ZoneShapeBase : EditHandleBase
  {
    private ISlider layout;

    protected ZoneShapeBase(IEnumerable<ToolOption> options, ISlider slider) : base(options)
    {
      Layout = slider;
    }

    protected ISlider Layout
    {
      get
      {
        return layout;
      }

      private set
      {
        layout = value;
      }
    }
  }
}
