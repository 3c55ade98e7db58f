/*
 * Holds a list of complex signals that all share one sample grid. Resize discards the old signals
 * and builds fresh ones only when the count changes. Values returns a read-only view of the
 * current list, and a view taken before a resize keeps showing the old list.
 */
using System;
using System.Collections.Generic;
using BRASATRA.ObjectModel.Interfaces;

public class SignalBuffer : DataObject
{
    private List<ComplexSignal> buffer;
    private readonly SampleGrid grid;
    private readonly object locker = new object();

    public SignalBuffer(int numSignals, bool fixedSize, SampleGrid n) : base(fixedSize ? DataObjectType.FIXED_SIZE | DataObjectType.ENERGY : DataObjectType.ENERGY)
    {
        buffer = new List<ComplexSignal>();
        grid = n;
        for (int i = 0; i < numSignals; i++)
        {
            buffer.Add(new ComplexSignal(n));
        }
    }

    public void Resize(int size)
    {
        lock (locker)
        {
            if (size == buffer.Count)
                return;

            buffer = new List<ComplexSignal>();
            for (int i = 0; i < size; i++)
            {
                buffer.Add(new ComplexSignal(grid));
            }
        }
    }

    public IList<ComplexSignal> Values
    {
        get
        {
            lock (locker)
            {
                return buffer.AsReadOnly();
            }
        }
    }
}
