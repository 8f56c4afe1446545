/*
 * Runs the tool's command-line front end and checks its exit codes and messages for help, version,
 * bad arguments and config files. It also checks that the hosted Main entry point prints and
 * returns the same as a plain run.
 */
using System;
using System.IO;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.CommandLine.CleanupCode;
using Xunit;

namespace CleanupCode.Tests
{
  public class CommandLineTests
  {
    [Fact]
    public void HelpListsEveryOptionAndExits0()
    {
      var (code, output) = Tool.Run("", "--help");

      Assert.Equal(0, code);
      // Help begins with the product name and version, then the usage line.
      Assert.StartsWith($"Cleanup Code {GlobalDefines.FullMarketingVersionString}{Environment.NewLine}Usage: CleanupCode.exe [options] [project file]", output);
      foreach (var option in new[] { "--settings (-s): ", "--profile (-p): ", "--include: ", "--exclude: ", "--caches-home: ", "--config-create: ", "--help (-h): ", "Example:" })
        Assert.Contains(option, output);
    }

    [Fact]
    public void VersionPrintsTheProductAndItsVersion()
    {
      var (code, output) = Tool.Run("", "--version");

      Assert.Equal(0, code);
      // Splitting on the version line gives one more piece than there are matches, so Length - 1 =
      // 2 means the line is printed twice.
      Assert.Equal(2, output.Split($"Cleanup Code {GlobalDefines.FullMarketingVersionString}{Environment.NewLine}").Length - 1);
    }

    [Theory]
    [InlineData(new string[0], "ERROR: Solution file is not specified\nUsage: CleanupCode.exe [options] [project file]\nShow help: CleanupCode.exe --help")]
    [InlineData(new[] { "a.sln", "b.sln" }, "Usage: CleanupCode.exe [options] [project file]\nShow help: CleanupCode.exe --help")]
    [InlineData(new[] { "none.sln" }, "ERROR: Can't find target solution file on path {cwd}/none.sln")]
    [InlineData(new[] { "{dir}/X.sln", "--settings=missing.DotSettings" }, "ERROR: Can't find custom settings profile on path {cwd}/missing.DotSettings")]
    public void BadArgumentsExit1WithTheReason(string[] args, string expected)
    {
      var (code, output) = Tool.Run(Tool.MakeSolution(), args);

      Assert.Equal(1, code);
      Assert.Contains(expected.Replace("{cwd}", Environment.CurrentDirectory).Replace("\n", Environment.NewLine), output);
    }

    [Fact]
    public void ConfigCreateWritesTheOptionsThatConfigReadsBack()
    {
      var dir = Tool.MakeSolution();

      // The settings file does not exist, yet writing the config still succeeds. That path is
      // checked only when a run uses it.
      var (code, _) = Tool.Run(dir, "--config-create={dir}/cfg.xml", "--profile=P", "--include=src/**", "--settings={dir}/missing.DotSettings");
      var config = File.ReadAllText(Path.Combine(dir, "cfg.xml"));
      var (runCode, output) = Tool.Run(dir, "--config={dir}/cfg.xml", "{dir}/X.sln");

      Assert.Equal(0, code);
      Assert.Contains("<CleanupCodeOptions", config);
      Assert.Contains("<CleanupProfileName>P</CleanupProfileName>", config);
      Assert.Contains("<CleanupScopeInclude>src/**</CleanupScopeInclude>", config);
      // The run that reads the config back fails on the missing settings file, which shows the
      // path was written and read back.
      Assert.Equal(1, runCode);
      Assert.Contains($"Can't find custom settings profile on path {dir}/missing.DotSettings", output);
    }

    [Fact]
    public void MainWithAHostBehavesAsMainWithArguments()
    {
      var args = new[] { "--help" };

      // Capture returns the same (exit code, output) pair as Run, so the two results can be
      // compared whole.
      var hosted = Tool.Capture(() => CleanupCodeProgram.Main(typeof(CleanupCodeProgram).Assembly, new HostInfo("CleanupCode"), new CleanupCodeProductInfo(), args));

      Assert.Equal(Tool.Run("", args), hosted);
    }
  }
}
