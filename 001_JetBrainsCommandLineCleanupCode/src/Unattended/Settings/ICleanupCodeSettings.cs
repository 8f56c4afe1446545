/*
 * Settings contract read by the cleanup entry point, launcher and files provider. IsValid gives an
 * error text when the settings cannot be used, and Main then stops with exit code 1.
 */
using JetBrains.Annotations;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Settings
{
  public interface ICleanupCodeSettings : ICommandLineToolSettings
  {
    [NotNull]
    FileSystemPath SolutionFile { get; }

    [CanBeNull]
    string CleanupProfileName { get; }

    Version2 Toolset { get; }

    [CanBeNull]
    FileSystemPath CachesHomeDirectory { get; }

    [NotNull]
    FileSystemPathFiler IncludeFilter { get; set; }

    [NotNull]
    FileSystemPathFiler ExcludeFilter { get; set; }

    bool Debug { get; }

    bool IsValid(out string errorDescription);
  }
}
