/*
 * Exposes an underlying processor plus a parameterless Changed event for observers.
 */
using System;

public interface IObservableProcessor : IComponent, IDescribable, IConfigurable, IStorable
{
    event Action Changed;

    IProcessor Processor { get; }
}
