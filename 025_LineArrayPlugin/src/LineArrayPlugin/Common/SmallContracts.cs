namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The sound-source type a system definition declares ("Loudspeaker", "Line array", ...).
    /// </summary>
    internal interface ISoundSourceTypeMapper
    {
        string GetSoundSourceType(AcousticModel systemSpec);
    }

    /// <summary>
    /// Makes the projection of an audience zone onto its area, for the zone's level map.
    /// </summary>
    internal interface IEntryFactory2
    {
        IChannelReader Create(IEditableItem area, IItemContainer zone);
    }

    /// <summary>
    /// The view of the summation options: the transition frequency (chosen from SetFrequencies'
    /// list) and whether it is locked.
    /// </summary>
    public interface ISummationOptionsView
    {
        event Action<double> ValueChanged;

        event Action<bool> LockedChanged;

        void SetFrequencies(IEnumerable<double> frequencies);

        void SetValue(double value);

        void SetLocked(bool locked);
    }

    /// <summary>
    /// The compatibility flag operations in the order they run (each may depend on flags the
    /// earlier ones computed).
    /// </summary>
    internal interface IUpdateOperationSequence : IEnumerable<IFilterInfo>
    {
    }

    /// <summary>
    /// An operation on a project store that is carried out by Dismiss.
    /// </summary>
    public interface IDismissable
    {
        void Dismiss();
    }

    /// <summary>
    /// Makes the operation that replaces a system definition's database id in a project.
    /// </summary>
    public interface IDismissableProvider
    {
        IDismissable Open(SourceTarget projectSettings, string idToBeReplaced, string replacementId);
    }
}

namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;

    internal static class SequenceContainment
    {
        /// <summary>
        /// True when every item of items is in source (an empty items is always contained).
        /// </summary>
        public static bool ContainsAll<T>(this IEnumerable<T> source, IEnumerable<T> items)
        {
            var set = new HashSet<T>(source);
            return items.All(set.Contains);
        }
    }
}
