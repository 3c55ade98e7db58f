using System;

/// <summary>
/// Raises an event only when it has handlers. The parts call it under several names.
/// </summary>
public abstract class EventHelper
{
    protected EventHelper()
    {
    }

    public static void Raise(Action handler) => handler?.Invoke();

    public static void Raise<T>(Action<T> handler, T arg) => handler?.Invoke(arg);

    public static void Raise<T1, T2>(Action<T1, T2> handler, T1 arg1, T2 arg2) => handler?.Invoke(arg1, arg2);

    public static void Raise<T1, T2, T3>(Action<T1, T2, T3> handler, T1 arg1, T2 arg2, T3 arg3) =>
        handler?.Invoke(arg1, arg2, arg3);

    public static void Call(Action handler) => Raise(handler);

    public static void Call<T>(Action<T> handler, T arg) => Raise(handler, arg);

    public static void Call<T1, T2>(Action<T1, T2> handler, T1 arg1, T2 arg2) => Raise(handler, arg1, arg2);

    public static void Call<T1, T2, T3>(Action<T1, T2, T3> handler, T1 arg1, T2 arg2, T3 arg3) =>
        Raise(handler, arg1, arg2, arg3);
}

/// <summary>
/// The name 002, 004 and 016 call <see cref="EventHelper"/> by.
/// </summary>
public abstract class EventRaiser : EventHelper
{
}
