/*
 * Defines the subplatform identity, parsed from a relative source path, that build steps use to
 * detect the cleanup tool and tag its output.
 */
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;

namespace JetBrains.CommandLine.CleanupCode.BuildScript
{
  public static class CleanupCodeSubplatformName
  {
    public static readonly SubplatformName Name =
      new SubplatformName(RelativePath.Parse(@"ReSharperAutomationTools\src\CleanupCode"));
  }
}
