/*
 * Declares that components in this namespace require the cleanup code tool zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.CommandLine.CleanupCode.Unattended;

namespace JetBrains.CommandLine.CleanupCode
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<ICleanupCodeToolZone>
  {
  }
}
