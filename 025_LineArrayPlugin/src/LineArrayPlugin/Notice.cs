using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A watch on one object's name: Label is the name now, Message tells each new name.
    /// </summary>
    internal interface INotice
    {
        string Label { get; }

        event Action<string> Message;
    }

    /// <summary>Opens a name watch (INotice) on an object of type T.</summary>
    internal interface IOpener<in T>
    {
        INotice Open(T item);
    }

    /// <summary>Opens a name watch on an object of any type.</summary>
    internal interface IOpenerUntyped
    {
        INotice Open(object item);
    }

    /// <summary>
    /// A factory of name watches for objects of type T, as the container registers them
    /// (IHandleFactory2: ValueType tells which objects it serves, Create opens the watch).
    /// </summary>
    internal abstract class GenericObserverBase<T> : IHandleFactory2
    {
        public Type ValueType => typeof(T);

        public INotice Create(object anInstance)
        {
            if (anInstance == null)
            {
                throw new ArgumentNullException("anInstance");
            }
            return CreateObserver((T)anInstance);
        }

        protected abstract INotice CreateObserver(T item);
    }
}
