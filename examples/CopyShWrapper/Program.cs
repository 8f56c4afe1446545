// The build host's part for the CopyCleanupCodeShWrapper build step, and no more: the repository root is the
// product home, the cleanup subplatform is among the assemblies built, and each requested file is copied into
// the output folder given on the command line.
using System;
using System.IO;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.CommandLine.CleanupCode.BuildScript;
using JetBrains.Util;

var output = args.Length == 1 ? args[0] : throw new ArgumentException("Usage: CopyShWrapper OUTPUT_FOLDER");
var root = new DirectoryInfo(AppContext.BaseDirectory);
while (!File.Exists(Path.Combine(root.FullName, "CleanupCode.sln")))
  root = root.Parent ?? throw new InvalidOperationException("CleanupCode.sln is in no folder above " + AppContext.BaseDirectory);

CopyCleanupCodeShWrapper.Run(new ProductHomeDirArtifact(FileSystemPath.Parse(root.FullName)), out var requests,
  new AllAssembliesOnSources(new[] { CleanupCodeSubplatformName.Name }));

Directory.CreateDirectory(output);
foreach (var request in requests)
{
  var target = Path.Combine(output, Path.GetFileName(request.File.Location.FullPath));
  File.Copy(request.File.Location.FullPath, target, true);
  Console.WriteLine("Copied {0} to {1}", request.File.Location, target);
}
