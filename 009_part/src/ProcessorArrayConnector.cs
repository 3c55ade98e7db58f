/*
 * Feeds a ProcessorArray from one or more signal buffers and writes its results into a target
 * buffer. The chosen constructor fixes the mode: one buffer whose signals pass through as they
 * are, several buffers whose signals are joined in order, or selected (buffer, index) pairs. Each
 * constructor connects the view and the source buffers, then calls ConnectionChanged. When
 * notified, UpdateSink resizes the target to the array's output count, gathers the inputs for the
 * mode and runs the array. It marks the target done, or not done if anything throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class ProcessorArrayConnector : SinkBlock
{
    private enum ConnectionMode { Single, Multiple, Tuples };

    private readonly ConnectionMode mode;
    /// <summary>
    /// Set by Terminate; once it is true, UpdateSink returns without touching the target.
    /// </summary>
    private bool kill = false;

    private readonly List<SignalBuffer> inputSlots;
    /// <summary>
    /// Flattened input list for the Multiple and Tuples modes, sized at construction. It is null in
    /// Single mode.
    /// </summary>
    private readonly List<ComplexSignal> inputSignals;
    private readonly List<Tuple<SignalBuffer, int>> slotAndIndex;

    private readonly SignalBuffer outSlot;
    private readonly ProcessorArrayView view;


    public ProcessorArrayConnector(ProcessorArrayView arrayView, SignalBuffer slot, SignalBuffer target) : base(target)
    {
        mode = ConnectionMode.Single;
        inputSlots = new List<SignalBuffer>();
        inputSlots.Add(slot);

        view = arrayView;
        outSlot = target;

        Connect(slot);
        Connect(arrayView);
        ConnectionChanged();
    }

    public ProcessorArrayConnector(ProcessorArrayView arrayView, IList<SignalBuffer> inSlots, SignalBuffer target) : base(target)
    {
        mode = ConnectionMode.Multiple;
        inputSlots = new List<SignalBuffer>(inSlots);

        inputSignals = new List<ComplexSignal>();
        outSlot = target;
        view = arrayView;

        Connect(arrayView);
        foreach (SignalBuffer iSlot in inputSlots)
        {
            Connect(iSlot);
            inputSignals.AddRange(iSlot.Values);
        }

        ConnectionChanged();
    }

    public ProcessorArrayConnector(ProcessorArrayView arrayView, IList<Tuple<SignalBuffer, int>> slotSpecifier, SignalBuffer target) : base(target)
    {
        mode = ConnectionMode.Tuples;

        outSlot = target;
        view = arrayView;
        slotAndIndex = new List<Tuple<SignalBuffer, int>>();
        inputSignals = new List<ComplexSignal>();
        Connect(arrayView);
        // Each distinct buffer is connected once, even when several pairs point into it.
        HashSet<SignalBuffer> ht = new HashSet<SignalBuffer>();
        foreach (Tuple<SignalBuffer, int> spec in slotSpecifier)
        {
            this.slotAndIndex.Add(new Tuple<SignalBuffer, int>(spec.Item1, spec.Item2));
            inputSignals.Add(spec.Item1.Values[spec.Item2]);
            ht.Add(spec.Item1);
        }

        foreach (SignalBuffer iSlot in ht)
        {
            Connect(iSlot);
        }

        ConnectionChanged();
    }

    public void Trigger(int slot_idx)
    {
        this.ModificationCertifiedToRemote(slot_idx);
    }

    protected override void Terminate()
    {
        kill = true;
    }

    private void Process_SINGLE()
    {
        // since there is only one input slot
        if (!view.Array.ProcessSignals(inputSlots[0].Values, outSlot.Values))
            throw new InvalidOperationException("Processing failed.");
    }

    private void Process_MULTIPLE()
    {
        int count = 0;
        foreach (SignalBuffer slot in inputSlots)
        {
            foreach (ComplexSignal signal in slot.Values)
            {
                // Overwrites by position, so the total signal count must not exceed the count seen
                // at construction. A larger count throws, and the target is marked not done.
                inputSignals[count] = signal;
                count++;
            }
        }

        // Process
        if (!view.Array.ProcessSignals(inputSignals, outSlot.Values))
            throw new InvalidOperationException("Processing failed.");
    }

    private void Process_TUPLES()
    {
        int count = 0;
        foreach (Tuple<SignalBuffer, int> slotIdx in slotAndIndex)
        {
            inputSignals[count] = slotIdx.Item1.Values[slotIdx.Item2];
            count++;
        }

        if (!view.Array.ProcessSignals(inputSignals, outSlot.Values))
            throw new InvalidOperationException("Processing failed.");
    }

    protected override void UpdateSink(IList<InputSource> modifiedSlots)
    {
        if (kill) { return; }

        // Resizing first makes the target's count equal the array's output count. Values returns a
        // read-only list, so the array cannot add or remove entries itself.
        outSlot.Invalidate();
        outSlot.Resize(view.Array.Outputs.Count);

        // The unknown-mode exception is thrown after the try block, so the catch does not swallow
        // it.
        bool catched = false;
        try
        {
            switch (mode)
            {
                case ConnectionMode.Single:
                    Process_SINGLE();
                    break;

                case ConnectionMode.Multiple:
                    Process_MULTIPLE();
                    break;

                case ConnectionMode.Tuples:
                    Process_TUPLES();
                    break;

                default:
                    catched = true;
                    break;
            }

            outSlot.IsDone();
        }
        catch
        {
            outSlot.IsNotDone();
        }
        if (catched)
            throw new Exception("Unknown input mode.");
    }
}
