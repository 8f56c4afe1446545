/*
 * Entry point of the console cleanup tool. Main optionally dumps diagnostics, returns early for
 * help or bad arguments, validates settings and blocks until the initialization strategy finishes.
 * It then opens the solution, waits for sync points before and after committing documents, and
 * runs the cleanup launcher. A finally block restores the file system tracker and closes the
 * solution under a write lock. The exit code is 0 on success and 1 on any failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.platforms;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.CommandLine.CleanupCode.Unattended.CodeEditing;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl.Sdk;
using JetBrains.ProjectModel.ProjectsHost.SolutionHost.Impl;
using JetBrains.ReSharper.Feature.Services;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.ConsoleCodeEditing
{
  public class CleanupCodeProductMain
  {
    /// <summary>
    /// Resolves a component inside the threading reentrancy guard, copying it out through a
    /// captured local because the guarded action returns nothing.
    /// </summary>
    private static T GetComponent<T>(IThreading invocator, IComponentContainer container)
    {
      var result = default(T);
      invocator.ReentrancyGuard.Execute("GetComponent", () =>
      {
        result = container.GetComponent<T>();
      });
      return result;
    }

    [PublicStaticIntMain]
    public static int Main(
      Lifetime lifetime,
      IThreading invocator,
      IComponentContainer container,
      IShellLocks shellLocks,
      ILogger logger,
      ICleanupCodeSettings settings,
      IProductCommandLineArguments argumentsRaw)
    {
      // Debug-only diagnostics: writes the platform and SDK manager dumps and the serialized
      // command-line arguments to the log.
      void DumpGeneralInformation()
      {
        logger.Info("Dump platforms");
        var platformsWriter = new StringWriter();
        var platformManager = GetComponent<PlatformManager>(invocator, container);
        platformManager.Dump(platformsWriter);
        logger.Info(platformsWriter.ToString());

        logger.Info("Dump SDK manager");
        var sdkManagerWriter = new StringWriter();
        var sdkManager = GetComponent<ISdkManager>(invocator, container);
        sdkManager.Dump(sdkManagerWriter);
        logger.Info(sdkManagerWriter.ToString());

        logger.Info("Running with options");
        logger.Info(argumentsRaw.Serialize());
      }

      if (settings.Debug)
        DumpGeneralInformation();

      // Only typed argument sets carry a parse result. Help exits with 0 and a failed parse with
      // 1, while any other result falls through to settings validation.
      var codeSettings = argumentsRaw as IProductCommandLineArguments<ICodeSettingsDataWithExtensions>;
      if (codeSettings != null)
      {
        switch (codeSettings.CommandLineResult)
        {
          case ParseCommandLineResult.Help:
            return 0;
          case ParseCommandLineResult.Failed:
            return 1;
        }
      }

      // Invalid settings are reported through ErrorOuterWorld and end the run with exit code 1
      // before any solution is opened.
      if (!settings.IsValid(out var error))
      {
        logger.ErrorOuterWorld(error);
        return 1;
      }

      // The flag starts true and the strategy's completion callback clears it; the dispatcher run
      // below pumps messages until it becomes false, with no time limit.
      var initializationInProcess = new Property<bool>(lifetime, "InitializationInProcess");
      initializationInProcess.Value = true;

      var initializationStrategy = GetComponent<IInitializationStrategy>(invocator, container);
      initializationStrategy.Wait(
        () => { initializationInProcess.SetValue(false); }, lifetime);

      JetDispatcher.Run(initializationInProcess, TimeSpan.MaxValue, canExecuteOnAnyThread: true);

      var solution = OpenSolution(
        settings.SolutionFile,
        shellLocks, logger,
        GetComponent<SolutionHostManager>(invocator, container));

      if (null == solution)
        return 1;

      JetDispatcher.PumpMessagesOnce();

      // turn off file system tracker while cleanup writes to the file system
      var fileSystemTracker = solution.GetComponent<IFileSystemTracker>();
      // The previous state is saved so the finally block can restore it whatever the outcome.
      var oldTrackerState = fileSystemTracker.Enabled;
      fileSystemTracker.Enabled = false;

      var synchronizationPoints = solution.GetComponent<SynchronizationPoints>();
      // Inverted so the dispatcher keeps waiting while this value is true, that is, until every
      // sync point is reached; it is bound to the solution lifetime.
      var notAllSyncPointsReached = synchronizationPoints.AllSyncPointsReached.Invert(solution.GetLifetime());

      // Wait until all sync points will be reached
      void WaitCompleted()
      {
        JetDispatcher.PumpMessagesOnce();

        var started = Stopwatch.GetTimestamp();
        // Each pass waits up to one minute. A pass that times out logs a warning and the loop
        // tries again, so there is no overall deadline.
        while (!JetDispatcher.Run(notAllSyncPointsReached, TimeSpan.FromMinutes(1), canExecuteOnAnyThread: false))
        {
          // Elapsed seconds are timestamp ticks divided by Stopwatch.Frequency; for example, 150
          // seconds prints as 00:02:30.
          var synchronizationProcessTimeSpan =
            TimeSpan.FromSeconds((Stopwatch.GetTimestamp() - started) * 1.0 / Stopwatch.Frequency);
          logger.Warn(
            $"There are not reached sync points after {synchronizationProcessTimeSpan:hh\\:mm\\:ss} timeout: {synchronizationPoints.GetNotReachedSyncPointsReasons()}");
        }
      }

      void CommitDocuments()
      {
        solution.GetPsiServices().Files.CommitAllDocuments();
      }

      WaitCompleted();
      logger.Verbose("Caches are Idle");

      // Documents are committed under a read lock, then the second wait lets any work the commit
      // triggered settle before cleanup starts.
      solution.Locks.ExecuteOrQueueReadLock(lifetime, "Inspect code", CommitDocuments);
      WaitCompleted();
      logger.Verbose("Documents are committed");

      try
      {
        var cleanupCodeLauncher = solution.GetComponent<CleanupCodeLauncher>();
        // A false result from the launcher, such as a missing profile, becomes exit code 1; any
        // exception is logged by its message and also gives 1.
        return cleanupCodeLauncher.Run() ? 0 : 1;
      }
      catch (Exception ex)
      {
        logger.Error(ex.Message);
        return 1;
      }
      finally
      {
        fileSystemTracker.Enabled = oldTrackerState;

        CloseSolution(solution, logger, container.GetComponent<SolutionHostManager>(),
          shellLocks);
      }
    }

    [CanBeNull]
    private static ISolution OpenSolution([NotNull] FileSystemPath solutionFilePath, [NotNull] IShellLocks shellLocks,
      [NotNull] ILogger logger, [NotNull] SolutionHostManager solutionHost)
    {
      logger.Verbose("Opening solution {0}", solutionFilePath);

      // Opening runs inside the reentrancy guard; success is judged only by whether the host then
      // reports a current solution.
      shellLocks.ReentrancyGuard.Execute("Open solution", () =>
      {
        solutionHost.OpenSolution(solutionFilePath);
      });

      var solution = solutionHost.CurrentSolution;
      if (solution == null)
      {
        logger.ErrorOuterWorld("Solution open failed {0}", solutionFilePath);
        return null;
      }

      logger.Verbose("Solution {0} opened", solutionFilePath);
      return solution;
    }

    private static void CloseSolution(ISolution solution, ILogger logger,
      SolutionHostManager solutionHost, IShellLocks shellLocks)
    {
      ExecuteWithWriteLock("CleanupCode.CloseSolution", shellLocks, () =>
      {
        logger.Verbose("Closing solution {0}", solution.SolutionDirectory);

        solutionHost.CloseSolution();

        logger.Verbose("Solution {0} closed", solution.SolutionDirectory);
      });
    }

    /// <summary>
    /// Takes the write lock from within the reentrancy guard, so the action runs with both in
    /// place.
    /// </summary>
    private static void ExecuteWithWriteLock(string name, IShellLocks shellLocks, Action action)
    {
      shellLocks.ReentrancyGuard.Execute(name,
        () => shellLocks.ExecuteWithWriteLock(action));
    }
  }

  [ZoneMarker]
  public class ZoneMarker :
    IRequire<IConsoleEnvironmentZone>,
    IRequire<ICodeEditingZone>
  {
  }
}
