/*
 * Wraps an observable processor as a data object whose Array exposes that processor. It marks
 * itself done on construction and again whenever the processor raises Changed.
 */
using System;
using BRASATRA.ObjectModel.Interfaces;

public class ProcessorArrayView : DataObject
{
    private readonly IObservableProcessor contProcessor;
    internal IProcessor Array { get { return contProcessor.Processor; } }


    public ProcessorArrayView(IObservableProcessor push, DataObjectType t ) : base(t)
    {
        contProcessor = push;
        contProcessor.Changed += NetworkObjectChangedHelper;
        IsDone();
    }

    private void NetworkObjectChangedHelper()
    {
        IsDone();
    }

    public override string ToString()
    {
        return base.ToString() + contProcessor;
    }
}
