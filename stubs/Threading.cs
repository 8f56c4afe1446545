// Stand-in for the host platform's threading: one thread, locks that run the action at once, and a
// dispatcher queue that runs what was queued when it is pumped.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Application.Threading
{
  public interface IThreading
  {
    ReentrancyGuard ReentrancyGuard { get; }
  }

  public interface IShellLocks : IThreading
  {
    void ExecuteWithWriteLock(Action action);
    void ExecuteOrQueueReadLock(Lifetime lifetime, string name, Action action);
  }

  public sealed class ReentrancyGuard
  {
    public void Execute(string name, Action action) => action();
  }

  public sealed class ShellLocks : IShellLocks
  {
    public ReentrancyGuard ReentrancyGuard { get; } = new();

    public void ExecuteWithWriteLock(Action action) => action();

    public void ExecuteOrQueueReadLock(Lifetime lifetime, string name, Action action)
    {
      if (lifetime.IsAlive)
        action();
    }
  }
}

namespace JetBrains.Threading
{
  public static class JetDispatcher
  {
    private static readonly Queue<Action> ourQueue = new();

    public static void Queue(Action action) => ourQueue.Enqueue(action);

    /// <summary>Runs what is queued now; what those actions queue waits for the next pump.</summary>
    public static void PumpMessagesOnce()
    {
      for (var count = ourQueue.Count; count > 0; count--)
        ourQueue.Dequeue()();
    }

    /// <summary>Runs queued actions while the property is true: true once it is false, false when the timeout passes first.</summary>
    public static bool Run(IProperty<bool> whileTrue, TimeSpan timeout, bool canExecuteOnAnyThread)
    {
      var stopwatch = Stopwatch.StartNew();
      while (whileTrue.Value)
      {
        if (ourQueue.Count > 0)
          ourQueue.Dequeue()();
        else if (stopwatch.Elapsed >= timeout)
          return false;
        else
          Thread.Sleep(10);
      }
      return true;
    }
  }
}
