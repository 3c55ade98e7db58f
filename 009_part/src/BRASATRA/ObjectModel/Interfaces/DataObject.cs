using System;

namespace BRASATRA.ObjectModel.Interfaces
{
    [Flags]
    public enum DataObjectType
    {
        NONE = 0,
        /// <summary>The object's size is fixed.</summary>
        FIXED_SIZE = 1,
        /// <summary>The object holds energy data (spectra).</summary>
        ENERGY = 2
    }

    public enum DataState
    {
        Invalid,
        Done,
        Failed
    }

    /// <summary>
    /// Data in a data flow: it is invalidated while being recomputed and then marked done, which
    /// tells the blocks reading it, or not done when the computation failed.
    /// </summary>
    public class DataObject
    {
        public DataObject(DataObjectType type)
        {
            Type = type;
        }

        public DataObjectType Type { get; }

        public DataState State { get; private set; }

        /// <summary>
        /// Raised each time the object is marked done.
        /// </summary>
        public event Action Done;

        public void IsDone()
        {
            State = DataState.Done;
            Done?.Invoke();
        }

        public void IsNotDone()
        {
            State = DataState.Failed;
        }

        public void Invalidate()
        {
            State = DataState.Invalid;
        }

        public override string ToString()
        {
            return GetType().Name + " (" + Type + ", " + State + ") ";
        }
    }
}
