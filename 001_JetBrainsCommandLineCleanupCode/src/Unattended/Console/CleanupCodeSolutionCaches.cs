/*
 * Points the per-solution caches at a directory taken from ICleanupCodeSettings, on top of the
 * shared CltSolutionCaches base. The path is read once in the constructor and exposed through the
 * CustomCachesLocation override. When the path is null or empty, the log states that the default
 * location will be used.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Settings.Storages;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Console
{
  [SolutionInstanceComponent]
  public class CleanupCodeSolutionCaches : CltSolutionCaches
  {
    /// <summary>
    /// Null or empty when the settings supply no caches home directory.
    /// </summary>
    [CanBeNull] private readonly FileSystemPath myCachesHomeDirectory;

    public CleanupCodeSolutionCaches(Lifetime lifetime, [NotNull] ICleanupCodeSettings settings, [NotNull] ILogger logger,
                                     [NotNull] ISettingsStore settingsStore, [NotNull] ISolution solution,
                                     [NotNull] IApplicationHost applicationHost,
                                     [NotNull] SolutionSettingsReadyForSolutionInstanceComponent solutionSettingsReadyForSolutionInstanceComponent,
                                     DbDriverManager driverManager, PolymorphicMarshallers polymorphicMarshallers,
                                     [NotNull] IShellLocks locks)
        : base(lifetime, logger, settingsStore, solution, applicationHost, solutionSettingsReadyForSolutionInstanceComponent, driverManager, polymorphicMarshallers, locks)
    {
      // Read once at construction, so this component keeps the value it saw then.
      myCachesHomeDirectory = settings.CachesHomeDirectory;
      
      // The two branches differ only in the verbose log entry; the stored value is the same either
      // way.
      if (myCachesHomeDirectory.IsNullOrEmpty())
        logger.Verbose("Default location will be used to store solution caches.");
      else 
        logger.Verbose("Custom location will be used to store solution caches. Path: {0}", myCachesHomeDirectory);
    }

    [NotNull]
    protected override FileSystemPath CustomCachesLocation => myCachesHomeDirectory;
  }
}
