/*
 * Hands one element to a counted number of takers. Each Acquire lowers the count and returns a
 * clone, until the count reaches zero; the last taker gets the stored element itself, and the pool
 * clears it.
 */
using System;
using System.Threading;

public class LeasePool<T> where T : class, System.ICloneable
{
  private readonly object mLock = new object();
  private T mElement;
  private int mCount;
  private bool mDirty;

  public void Assign(int count, T element)
  {
    mCount = count;
    mElement = element;
  }

  public LeasePool(int count, T element)
  {
    mCount = count;
    mElement = element;
  }

  public LeasePool()
  {
    mCount = 0;
  }

  public bool TryLock(int count)
  {
    if (mCount != 0 || mDirty)
    {
      return false;
    }

    mCount = count;
    return true;
  }

  public T Acquire()
  {
    Monitor.Enter(mLock);
    if (mDirty)
    {
      mCount--;
      if (mCount == 0)
      {
        var last = mElement;
        mElement = null;
        Monitor.Pulse(mLock);
        Monitor.Exit(mLock);
        return last;
      }
      var res = (T)mElement.Clone();
      Monitor.Pulse(mLock);
      Monitor.Exit(mLock);
      return res;
    }

    // The first Acquire marks the pool dirty, then waits in 10 ms steps while the count is above 1
    // and still changing (for example, as Release calls lower it), so the count settles before it
    // takes its share.
    var c = mCount + 1;
    mDirty = true;
    while (mCount > 1 && mCount != c)
    {
      c = mCount;
      Monitor.Wait(mLock, 10);
    }

    mCount--;
    if (mCount == 0)
    {
      var res = mElement;
      mElement = null;
      Monitor.Exit(mLock);
      return res;
    }

    {
      var res = (T)mElement.Clone();
      Monitor.Pulse(mLock);
      Monitor.Exit(mLock);
      return res;
    }
  }

  public T Peek()
  {
    return mElement;
  }

  public void Release()
  {
    lock (mLock)
    {
      mCount--;
      Monitor.Pulse(mLock);
    }
  }

  public void Add(int count)
  {
    lock (mLock)
    {
      mCount += count;
    }
  }
}
