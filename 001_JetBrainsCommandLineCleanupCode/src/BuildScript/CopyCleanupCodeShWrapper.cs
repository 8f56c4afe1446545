/*
 * Build step that asks for the cleanup tool's shell launcher script to be copied into the output.
 * It does this only when the assemblies on sources include the cleanup subplatform; otherwise it
 * yields an empty request list.
 */
using System;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application.Add;
using JetBrains.Build;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;
using JetBrains.Util.Storage;

namespace JetBrains.CommandLine.CleanupCode.BuildScript
{
  public static class CopyCleanupCodeShWrapper
  {
    [BuildStep]
    public static void Run(
      [NotNull] ProductHomeDirArtifact homedir,
      [NotNull] [ItemNotNull] out CopyFileToOutputRequest[] copyFileToOutputRequests,
      AllAssembliesOnSources aas)
    {
      if (homedir is null) throw new ArgumentNullException(nameof(homedir));
      // Without the subplatform there is nothing to ship, so an empty array still satisfies the
      // non-null out contract.
      if (!aas.Has(CleanupCodeSubplatformName.Name))
      {
        copyFileToOutputRequests = EmptyArray.GetInstance<CopyFileToOutputRequest>();
        return;
      }

      // The script path is the product home, then the subplatform's relative path, then
      // CleanupCode/cleanupcode.sh, and the request is tagged with that same subplatform.
      copyFileToOutputRequests = new[]
      {
        new CopyFileToOutputRequest(
          SimpleFileItem.CreateFromDisk(
            homedir.ProductHomeDir /
            CleanupCodeSubplatformName.Name.RelativePath /
            "CleanupCode/cleanupcode.sh"),
          CleanupCodeSubplatformName.Name)
      };
    }
  }
}
