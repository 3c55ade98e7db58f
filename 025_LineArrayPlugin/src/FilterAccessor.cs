/*
 * Exposes the filter chain of each box in a linear array source's layout through IStringTable. It
 * reads a box's input configuration key, the number of its filter stages, each stage's current
 * filter key and the number of definitions in each stage's library. Writes go through patches
 * applied to the source's BoxCoordinates. Box and stage indices are not checked here, so an
 * out-of-range index fails in whichever collection it reaches.
 */
using System;
using System.Linq;

namespace LineArrayPlugin
{
    // A layout's box is an array element.
    using BoxData = ArrayElement;

    internal class FilterAccessor : IStringTable
    {
        private readonly LinearArraySource source;

        public FilterAccessor(LinearArraySource subArray)
        {
            source = subArray;
            Guard.NotNull(subArray, "subArray");
        }

        public void Insert(int boxIndex, int stageIndex, string key)
        {
            // Looks up key in the stage's own library and turns that definition into a patch for
            // the stage's filter; an unknown key throws ArgumentException before any patch is
            // applied.
            var patch = this.GetBox(boxIndex).Filters.Stages[stageIndex].Filter.CreatePatch(this.GetFilterDefinition(boxIndex, stageIndex, key));
            source.BoxCoordinates.Patches.Apply(patch);
        }

        public string Slice(int boxIndex, int stageIndex)
        {
            return this.GetBox(boxIndex).Filters.Stages[stageIndex].Filter.Definition.Key;
        }

        public int Length(int boxIndex)
        {
            return this.GetBox(boxIndex).Filters.Stages.Count();
        }

        public void Set(int boxIndex, string key)
        {
            var box = this.GetBox(boxIndex);
            // Resolves key in the box's input library the same way, then applies an input patch.
            var patch = box.Filters.CreateInputPatch(GetInputConfiguration(key, box));
            source.BoxCoordinates.Patches.Apply(patch);
        }

        public string Get(int boxIndex)
        {
            return this.GetBox(boxIndex).Filters.Input.Key;
        }

        public int Compare(int boxIndex, int stageIndex)
        {
            // Returns the number of definitions in the stage's library; LineArrayModel treats a
            // count above zero as a stage worth tracking.
            return this.GetBox(boxIndex).Filters.Stages[stageIndex].Library.Definitions.Count;
        }

        private FilterDefinition GetFilterDefinition(int boxIndex, int stageIndex, string key)
        {
            FilterDefinition result;
            if (!this.GetBox(boxIndex).Filters.Stages[stageIndex].Library.Definitions.TryGetValue(key, out result))
            {
                throw new ArgumentException("A filter definition with the key " + key + " does not exist.");
            }
            return result;
        }

        private BoxData GetBox(int boxIndex)
        {
            return source.BoxCoordinates.Layout.Boxes[boxIndex];
        }

        private static InputConfiguration GetInputConfiguration(string key, ArrayElement element)
        {
            InputConfiguration result;
            if (!element.InputLibrary.Configurations.TryGetValue(key, out result))
            {
                throw new ArgumentException("An input configuration with the key " + key + " does not exist.");
            }
            return result;
        }
    }
}
