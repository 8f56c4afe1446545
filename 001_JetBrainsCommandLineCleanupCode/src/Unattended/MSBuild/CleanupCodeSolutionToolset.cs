/*
 * Chooses the build toolset for the solution once, at construction. It asks BuildToolContainer for
 * the version named in ICleanupCodeSettings and otherwise falls back to the highest available
 * tool. It logs which tool was taken and exposes the result as CurrentBuildTool. Nothing in this
 * class fires the Changed signal, so the choice stays fixed for the component's lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.BuildTools;
using JetBrains.Util;
using JetBrains.Util.Special.GeneralUtil;

namespace JetBrains.CommandLine.CleanupCode.Unattended.MSBuild
{
  [SolutionInstanceComponent]
  public class CleanupCodeSolutionToolset : ISolutionToolset, IHideImplementation<DefaultSolutionToolsetStub>
  {
    public CleanupCodeSolutionToolset(Lifetime lifetime, [NotNull] ILogger logger, [NotNull] ICleanupCodeSettings settings, BuildToolContainer buildToolContainer)
    {
      // The signal is bound to the solution lifetime and named
      // "CleanupCodeSolutionToolset::Changed".
      Changed = new SimpleSignal(lifetime, nameof(CleanupCodeSolutionToolset) + "::" + nameof(Changed));

      var toolsetVersion = settings.Toolset;
      // A null toolset version is passed through as is; the lookup uses an empty path and an empty
      // environment.
      var buildTool = buildToolContainer.FromToolsetVersion(toolsetVersion, FileSystemPath.Empty, BuildToolEnvironment.EmptyEnvironment);
      
      if (buildTool == null)
      {
        // This fallback runs when the requested version is missing or when no version was
        // requested.
        buildTool = buildToolContainer.GetHighest(BuildToolEnvironment.EmptyEnvironment);
        
        // The warning appears only when a version was asked for and a fallback exists. With no
        // request the fallback is silent, and if no tool exists at all CurrentBuildTool ends up
        // null.
        if (toolsetVersion != null && buildTool != null)
        {
          logger.Warn("Specified toolset version {0} is not found. Using version {1}.", toolsetVersion, buildTool.Version);
        }
      }
      else
      {
        logger.Info("Using toolset version {0} from {1}", buildTool.Version, buildTool.Directory.QuoteIfNeeded());
      }

      CurrentBuildTool = buildTool;
    }

    public IBuildTool CurrentBuildTool { get; private set; }
    public ISimpleSignal Changed { get; private set; }
  }
}
