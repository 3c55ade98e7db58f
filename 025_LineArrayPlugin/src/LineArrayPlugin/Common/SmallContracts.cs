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

namespace LineArrayPlugin
{
    using System;

    /// <summary>
    /// A step that copies or applies something when run.
    /// </summary>
    internal interface IStepRunner
    {
        void Run();
    }

    internal interface IStepFactory
    {
        IStepRunner Create(ISectionItem source, ISectionItem target, IFlagSet settings);
    }

    internal interface IApplierFactory
    {
        IApplier2 Create(ISectionItem soundSource, CompositeSnapper zone);
    }

    /// <summary>
    /// A compatibility flag computed from a decoded system definition: FieldName is the field it
    /// is stored under.
    /// </summary>
    internal interface ISettingsFieldProvider
    {
        string FieldName { get; }

        AppHost.MetadataEntry CreateField(AcousticModel systemSpec);
    }

    /// <summary>
    /// A batch import of system-definition files: CandidateFileCount files, FilesProcessed
    /// after each (the number done), FileStarted with its path, ErrorOccurred for a file that
    /// failed, Finished at the end.
    /// </summary>
    internal interface IBatchImporter
    {
        int CandidateFileCount { get; }

        event Action<string> FileStarted;

        event Action<int> FilesProcessed;

        event Action Finished;

        event Action<Exception> ErrorOccurred;

        void Run();
    }

    /// <summary>
    /// An import whose progress a dialog shows: Count steps, ProgressChanged with the steps done,
    /// Completed at the end.
    /// </summary>
    internal interface ISystemDefinitionImport
    {
        int Count { get; }

        event Action<int> ProgressChanged;

        event Action Completed;

        void Run();
    }

    /// <summary>
    /// A batch import seen as a progress-reporting import.
    /// </summary>
    internal class BatchImportProgress : ISystemDefinitionImport
    {
        private readonly IBatchImporter importer;

        public BatchImportProgress(IBatchImporter importer)
        {
            Guard.NotNull(importer, "importer");
            this.importer = importer;
        }

        public int Count => importer.CandidateFileCount;

        public event Action<int> ProgressChanged
        {
            add { importer.FilesProcessed += value; }
            remove { importer.FilesProcessed -= value; }
        }

        public event Action Completed
        {
            add { importer.Finished += value; }
            remove { importer.Finished -= value; }
        }

        public void Run()
        {
            importer.Run();
        }
    }

    /// <summary>
    /// Follows a calculation's progress where nothing shows it: X is the part done (MoveBy adds
    /// to it), Y the latest scale (ScaleBy); Begin presses, End releases, Cancel exits.
    /// </summary>
    internal class CalculationObserver : ITouchTarget
    {
        public float X { get; private set; }

        public float Y { get; private set; }

        public bool IsRunning { get; private set; }

        public event Action Pressed;

        public event Action Released;

        public event Action Moved;

        public event Action Entered;

        public event Action Exited;

        public void Begin()
        {
            X = 0f;
            Y = 0f;
            IsRunning = true;
            EventHelper.Raise(Entered);
            EventHelper.Raise(Pressed);
        }

        public void End()
        {
            IsRunning = false;
            EventHelper.Raise(Released);
        }

        public void Cancel()
        {
            IsRunning = false;
            EventHelper.Raise(Exited);
        }

        public void MoveBy(float delta)
        {
            X += delta;
            EventHelper.Raise(Moved);
        }

        public void ScaleBy(float factor)
        {
            Y = factor;
            EventHelper.Raise(Moved);
        }
    }
}
