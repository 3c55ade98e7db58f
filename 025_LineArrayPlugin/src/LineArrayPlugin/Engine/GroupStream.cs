using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The configuration of a source as the data engine reads it: the frame (profile) the boxes hang
    /// from, and one entry a box (element) in hanging order. A new stream holds one element, as a
    /// single loudspeaker has; Write(catalog, count) sets the count of a line array's elements.
    /// </summary>
    internal class GroupStream
    {
        private ItemList<StreamEntry> elements;
        private string profile;
        private string system = "";

        public GroupStream()
        {
            profile = "";
            elements = CreateElements(1);
        }

        /// <summary>The elements in hanging order.</summary>
        public ItemList<StreamEntry> Elements => elements;

        /// <summary>The name of the system definition the stream describes; "" until one is set.</summary>
        public string SystemName => system;

        /// <summary>The key of the frame (profile) the elements hang from; "" when none is set.</summary>
        public string ReadProfile()
        {
            return profile;
        }

        /// <summary>Sets the frame the elements hang from to the catalog's node (none for null).</summary>
        public void Write(EaseCatalog catalog, EaseEntry profileNode)
        {
            profile = profileNode == null ? "" : profileNode.Name;
        }

        /// <summary>Sets the count of elements; each one starts empty.</summary>
        public void Write(EaseCatalog catalog, int count)
        {
            elements = CreateElements(count);
        }

        /// <summary>The recommended frequency range of the system definition; null when it gives none.</summary>
        public SpectrumRange Range { get; private set; }

        /// <summary>Sets the system definition the stream describes.</summary>
        public void SetSystem(AcousticModel definition)
        {
            system = definition.Name;
            Range = definition.FrequencyRange;
        }

        /// <summary>Sets the frame the elements hang from to the system's frame at the index.</summary>
        public void SetFrame(ArraySystem arraySystem, int frameIndex)
        {
            profile = arraySystem.Frames[frameIndex].Name;
        }

        /// <summary>Sets the count of elements (as Write does); each one starts empty.</summary>
        public void SetElementCount(ArraySystem arraySystem, int count)
        {
            elements = CreateElements(count);
        }

        private static ItemList<StreamEntry> CreateElements(int count)
        {
            var list = new ItemList<StreamEntry>();
            for (int i = 0; i < count; i++)
            {
                list.Add(new StreamEntry());
            }

            return list;
        }
    }

    /// <summary>
    /// One element of a GroupStream: the catalog entry (folder) of its box, the box's input configuration
    /// (Variant, also jqwf), one tag a folder of the box (the record chosen for that slot) and its
    /// weight. SetFolder makes room for the tags; Complete fills the slots left unset with "".
    /// </summary>
    internal class StreamEntry
    {
        private readonly List<string> tags = new List<string>();
        private string folderKey = "";

        public string Variant { get; set; } = "";

        public string jqwf
        {
            get => Variant;
            set => Variant = value;
        }

        public double Weight { get; set; }

        /// <summary>The splay angle to the element above, in degrees.</summary>
        public double SplayAngle { get; set; }

        public string GetFolderKey()
        {
            return folderKey;
        }

        /// <summary>Sets the box's catalog entry and the count of its tag slots.</summary>
        public void SetFolder(string key, int folderCount)
        {
            folderKey = key ?? "";
            tags.Clear();
            for (int i = 0; i < folderCount; i++)
            {
                tags.Add(null);
            }
        }

        public void hnvd(string key, int folderCount)
        {
            SetFolder(key, folderCount);
        }

        /// <summary>Sets the box type and the count of its configurations (SetFolder).</summary>
        public void SetBoxType(string key, int configurationCount)
        {
            SetFolder(key, configurationCount);
        }

        /// <summary>The tag of the slot at index; "" when the slot is unset or absent.</summary>
        public string GetTag(int index)
        {
            return index >= 0 && index < tags.Count ? tags[index] ?? "" : "";
        }

        /// <summary>Sets the tag of a slot; an index outside the slots is skipped.</summary>
        public void SetTag(int index, string tag)
        {
            if (index >= 0 && index < tags.Count)
            {
                tags[index] = tag;
            }
        }

        public void hnvd(int index, string tag)
        {
            SetTag(index, tag);
        }

        /// <summary>Ends the element: every unset slot gets the empty tag.</summary>
        public void Complete()
        {
            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i] == null)
                {
                    tags[i] = "";
                }
            }
        }

        /// <summary>The count of tag slots.</summary>
        public int TagCount => tags.Count;
    }
}
