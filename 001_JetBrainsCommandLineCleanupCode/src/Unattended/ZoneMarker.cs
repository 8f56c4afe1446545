/*
 * Declares that components in this namespace require ICleanupCodeToolZone, tying them to the
 * cleanup tool's zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings.BatchTool;

namespace JetBrains.CommandLine.CleanupCode.Unattended
{
    [ZoneMarker]
    public class ZoneMarker : IRequire<ICleanupCodeToolZone>
    {
    }
}
