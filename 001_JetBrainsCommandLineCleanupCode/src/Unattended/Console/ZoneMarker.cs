/*
 * Declares that components in this namespace require IConsoleEnvironmentZone, tying them to the
 * console environment.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Console
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IConsoleEnvironmentZone>
  {
  }
}
