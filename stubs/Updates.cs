// Stand-in for the host's update service. No update service is reachable from this host: the check only logs so.
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Logging;
using JetBrains.Util;

namespace JetBrains.Application.Updates
{
  public sealed record ProductDetails(string Name)
  {
    public static readonly ProductDetails ReSharperCleanupCodeConsole = new("CleanupCode console");
  }

  public static class UpdatesManager
  {
    public static void CheckForConsoleUpdates(ProductDetails product) =>
      ConsoleToolLogger.Instance.Verbose("Checked for updates of {0}: no update service is reachable from this host", product.Name);
  }
}
