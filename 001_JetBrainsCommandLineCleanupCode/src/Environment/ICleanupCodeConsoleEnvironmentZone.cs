using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;

namespace JetBrains.CommandLine.CleanupCode.Environment
{
  /// <summary>
  /// The zone that the program starts the host in: a console, batch-tool environment.
  /// </summary>
  public interface ICleanupCodeConsoleEnvironmentZone : IConsoleEnvironmentZone, IBatchToolEnvironmentZone
  {
  }
}
