/*
 * Runs the cleanup tool end to end on a fresh sample solution in each test and checks its exit
 * code, its console output and which files stay unclean. As these tests read it, the sample has
 * four unclean files, one of them under ProjA/obj, plus an already clean ProjB/Clean.cs. Other
 * tests cover profile choice, include and exclude scopes, the wildcard filter, the caches folder,
 * the toolset, logging levels, the update check and config files.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.CommandLine.CleanupCode.Unattended.Settings;
using JetBrains.Util;
using Xunit;

namespace CleanupCode.Tests
{
  public class CleanupRunTests
  {
    [Fact]
    public void CleansTheUserFilesOfEveryProjectWithTheFullCleanupProfile()
    {
      var dir = Tool.MakeSolution();
      var unchanged = Path.Combine(dir, "ProjB/Clean.cs");
      // An old write time lets the last check show that a file needing no change is never
      // rewritten.
      File.SetLastWriteTimeUtc(unchanged, new DateTime(2020, 1, 1));

      var (code, output) = Tool.Run(dir, "{dir}/X.sln");

      Assert.Equal(0, code);
      // The file under obj/ is marked by the project model as a non-user file, so cleanup leaves
      // it alone.
      Assert.Equal(new[] { "ProjA/obj/O.cs" }, Tool.Unclean(dir));
      // The cleaned file must use CRLF line breaks and a tab indent.
      Assert.Equal("class A {\r\n\tint x;\r\n}\r\n", File.ReadAllText(Path.Combine(dir, "ProjA/A.cs")));
      Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTimeUtc(unchanged));
      Assert.Contains("INFO: Using toolset version ", output);
      Assert.Contains("INFO: Cleanup profile is not specified. Predefined 'Full cleanup' profile will be used to run cleanup", output);
      // Of the four unclean files, all but the obj one get cleaned, giving 3. Clean.cs needs no
      // change and is not counted.
      Assert.Contains("3 file(s) cleaned", output);
    }

    /// <summary>
    /// The profile comes, in turn, from the solution's settings, from a custom settings file given
    /// with --settings, and from the built-in set. Each run must clean all but the obj file.
    /// </summary>
    [Theory]
    [InlineData("InSolution")]
    [InlineData("InCustom", "--settings={dir}/custom.DotSettings")]
    [InlineData("Built-in: Full Cleanup")]
    public void RunsWithTheNamedProfile(string profile, params string[] args)
    {
      var dir = Tool.MakeSolution();

      var (code, output) = Tool.Run(dir, [$"--profile={profile}", "{dir}/X.sln", ..args]);

      Assert.Equal(0, code);
      Assert.Contains($"'{profile}' profile will be used to run cleanup", output);
      Assert.Equal(new[] { "ProjA/obj/O.cs" }, Tool.Unclean(dir));
    }

    [Fact]
    public void AnUnknownProfileChangesNothingAndExits1()
    {
      var dir = Tool.MakeSolution();

      // InCustom is defined only in custom.DotSettings, which is not passed here, so the name is
      // unknown.
      var (code, output) = Tool.Run(dir, "--profile=InCustom", "{dir}/X.sln");

      Assert.Equal(1, code);
      Assert.Contains("Failed to run cleanup. Can not find code cleanup profile with 'InCustom' name", output);
      // All four unclean files stay as they were, so a failed profile lookup cleans nothing.
      Assert.Equal(4, Tool.Unclean(dir).Length);
    }

    [Theory]
    [InlineData(new[] { "--include=ProjA/**/*.cs" }, new[] { "ProjA/obj/O.cs", "ProjB/B.cs" })]
    [InlineData(new[] { "--include=**/*.cs", "--exclude=ProjA/Sub/*.cs" }, new[] { "ProjA/Sub/S.cs", "ProjA/obj/O.cs" })]
    public void CleansOnlyTheFilesInScope(string[] scope, string[] unclean)
    {
      var dir = Tool.MakeSolution();

      var (code, _) = Tool.Run(dir, [..scope, "{dir}/X.sln"]);

      Assert.Equal(0, code);
      Assert.Equal(unclean, Tool.Unclean(dir));
    }

    /// <summary>
    /// The third constructor argument gets the expected value in every row. With null wildcards,
    /// the two rows therefore require Has to return that argument as it stands, true or false.
    /// </summary>
    [Theory]
    [InlineData(null, "null", true)]
    [InlineData(null, "null", false)]
    [InlineData("*.cs", "A.cs", true)]
    [InlineData("*.cs", "Sub/A.cs", false)]
    [InlineData("**/*.cs", "A.cs", true)]
    [InlineData("**/*.cs", "Sub/Deep/A.cs", true)]
    [InlineData("Sub\\**", "Sub/Deep/A.cs", true)]
    public void FilerTakesWildcardsFromTheRoot(string wildcard, string file, bool expected)
    {
      var root = FileSystemPath.Parse(Path.GetTempPath());
      var wildcards = wildcard == null ? null : new[] { new PathWildcard(wildcard) };

      var filer = new FileSystemPathFiler(wildcards, root, expected);

      // The file is taken relative to the filer's root.
      Assert.Equal(expected, filer.Has(root.Combine(file)));
    }

    [Theory]
    [InlineData("--caches-home={dir}/caches", "Custom location will be used to store solution caches. Path: {dir}/caches", "{dir}/caches")]
    [InlineData("--verbosity=VERBOSE", "Default location will be used to store solution caches.", "{tmp}CleanupCode/X")]
    public void CreatesTheCachesFolder(string option, string line, string folder)
    {
      var dir = Tool.MakeSolution();
      folder = folder.Replace("{dir}", dir).Replace("{tmp}", Path.GetTempPath());
      // The folder is removed first, so the final check proves that this run created it.
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);

      var (code, output) = Tool.Run(dir, "{dir}/X.sln", "--verbosity=VERBOSE", option);

      Assert.Equal(0, code);
      Assert.Contains("VERBOSE: " + line.Replace("{dir}", dir), output);
      Assert.True(Directory.Exists(folder));
    }

    [Fact]
    public void UsesTheToolsetAskedForOrWarnsAndUsesTheHighest()
    {
      var dir = Tool.MakeSolution();
      // A first run finds the highest installed toolset. Both later runs are checked against it.
      var highest = Regex.Match(Tool.Run(dir, "{dir}/X.sln").Output, @"Using toolset version (\S+) from").Groups[1].Value;

      var (_, found) = Tool.Run(dir, "{dir}/X.sln", $"--toolset={highest}");
      // Version 1.0 is taken to be absent. The tool warns, falls back to the highest version and
      // still exits 0.
      var (code, missing) = Tool.Run(dir, "{dir}/X.sln", "--toolset=1.0");

      Assert.Matches(@"^\d+\.\d+$", highest);
      Assert.Contains($"INFO: Using toolset version {highest} from", found);
      Assert.Equal(0, code);
      Assert.Contains($"WARN: Specified toolset version 1.0 is not found. Using version {highest}.", missing);
    }

    [Fact]
    public void DebugDumpsAndLogsVerboseWhileVerbosityWarnHidesInfo()
    {
      var dir = Tool.MakeSolution();

      var (_, debug) = Tool.Run(dir, "{dir}/X.sln", "--debug");
      var (_, quiet) = Tool.Run(dir, "{dir}/X.sln", "--verbosity=WARN");

      // --debug adds platform and SDK dumps, the options in use (with Debug set to true) and
      // verbose lines.
      foreach (var line in new[] { "INFO: Dump platforms", "INFO: Dump SDK manager", "INFO: Running with options", "<Debug>true</Debug>", "VERBOSE: Opening solution" })
        Assert.Contains(line, debug);
      // At WARN, no INFO line is printed.
      Assert.DoesNotContain("INFO:", quiet);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false, "--no-updates")]
    public void ChecksForUpdatesUnlessToldNotTo(bool checks, params string[] args)
    {
      var (_, output) = Tool.Run(Tool.MakeSolution(), ["{dir}/X.sln", "--verbosity=VERBOSE", ..args]);

      // The update check logs only at VERBOSE, and --no-updates skips the check.
      Assert.Equal(checks, output.Contains("VERBOSE: Checked for updates"));
    }

    [Fact]
    public void RunsWithTheProfileOfAConfigFile()
    {
      var dir = Tool.MakeSolution();
      // The profile is saved to the config file first, then read back from it in a run with no
      // --profile.
      Tool.Run(dir, "--config-create={dir}/cfg.xml", "--profile=InSolution");

      var (code, output) = Tool.Run(dir, "--config={dir}/cfg.xml", "{dir}/X.sln");

      Assert.Equal(0, code);
      Assert.Contains("'InSolution' profile will be used", output);
    }
  }
}
