using System;
using System.Collections.Generic;

namespace Playground.Utils
{
  /// <summary>
  /// Keeps two lists of listeners and calls each list in turn. A snapshot is walked, so a handler
  /// may change the lists while it is being called.
  /// </summary>
  public class Notifier<T1, T2>
  {
    private readonly List<T1> mT1 = new List<T1>();
    private readonly List<T2> mT2 = new List<T2>();

    public void AddT1(T1 listener)
    {
      if (!mT1.Contains(listener))
        mT1.Add(listener);
    }

    public void AddT2(T2 listener)
    {
      if (!mT2.Contains(listener))
        mT2.Add(listener);
    }

    protected void NotifyT1(Action<T1> action)
    {
      foreach (T1 listener in mT1.ToArray())
        action(listener);
    }

    protected void NotifyT2(Action<T2> action)
    {
      foreach (T2 listener in mT2.ToArray())
        action(listener);
    }
  }
}
