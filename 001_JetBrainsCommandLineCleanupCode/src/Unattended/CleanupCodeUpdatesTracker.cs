/*
 * Starts a console update check once, when the container creates this component, unless the tool
 * settings disable update checks.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Updates;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;

// ReSharper disable once CheckNamespace
namespace JetBrains.CommandLine.CleanupCode.Unattended
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class CleanupCodeUpdatesTracker
  {
    public CleanupCodeUpdatesTracker(ICommandLineToolSettings commandLineToolSettings)
    {
      // Skipped entirely when the user opted out, so no update request is made.
      if (!commandLineToolSettings.NoCheckForUpdates)
        UpdatesManager.CheckForConsoleUpdates(ProductDetails.ReSharperCleanupCodeConsole);
    }
  }
}
