namespace LineArrayPlugin
{
    /// <summary>
    /// Opens name watches (INotice) on objects of one type, ValueType; the container holds one
    /// such factory for each kind of object the views name.
    /// </summary>
    internal interface IHandleFactory2
    {
        System.Type ValueType { get; }

        INotice Create(object anInstance);
    }
}
