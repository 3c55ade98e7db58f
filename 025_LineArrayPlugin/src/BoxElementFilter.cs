/*
 * A section item counts as a box element only when it is an IAudioClip.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    internal class BoxElementFilter : ITryLookup
    {
        public bool IsBoxElement(ISectionItem source)
        {
            return source is IAudioClip;
        }
    }
}
