/*
 * Checks that the build step for the cleanupcode.sh wrapper asks for the script only when the
 * cleanup-code subplatform is among the assemblies built from sources. When it does, the request
 * must point at the script in the source tree and name that subplatform.
 */
using System;
using System.IO;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.CommandLine.CleanupCode.BuildScript;
using JetBrains.Util;
using Xunit;

namespace CleanupCode.Tests
{
  public class BuildStepTests
  {
    [Fact]
    public void RequestsTheShellWrapperOnlyWhenTheSubplatformIsBuilt()
    {
      var root = new DirectoryInfo(AppContext.BaseDirectory);
      // Walks up from the test output folder to the first folder holding CleanupCode.sln, taken as
      // the product home. If no ancestor has it, Parent eventually gives null and the next
      // FullName call throws.
      while (!File.Exists(Path.Combine(root.FullName, "CleanupCode.sln")))
        root = root.Parent;
      var home = new ProductHomeDirArtifact(FileSystemPath.Parse(root.FullName));

      // The same home is run twice: once with the cleanup-code subplatform built, and once with no
      // subplatform at all, so only the first should yield a request.
      CopyCleanupCodeShWrapper.Run(home, out var built, new AllAssembliesOnSources(new[] { CleanupCodeSubplatformName.Name }));
      CopyCleanupCodeShWrapper.Run(home, out var notBuilt, new AllAssembliesOnSources(Array.Empty<SubplatformName>()));

      var request = Assert.Single(built);
      Assert.Equal(Path.Combine(root.FullName, "ReSharperAutomationTools/src/CleanupCode/CleanupCode/cleanupcode.sh"), request.File.Location.FullPath);
      Assert.Equal(CleanupCodeSubplatformName.Name, request.Subplatform);
      Assert.Empty(notBuilt);
    }
  }
}
