/*
 * Parses the cleanup tool's command line into CleanupCodeSettingsData. ProcessSettings takes a
 * single positional argument as the solution file and requires a solution file unless
 * config-create was given. It also turns the ';'-separated include and exclude options into
 * PathWildcard arrays, which CleanupCodeSettings later wraps in filters. The help, version and
 * verbosity overrides read flags from the same raw settings, and the explicit interface member
 * exposes those settings under the base SettingsData type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.BatchTool.Settings;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Logging;
using JetBrains.Util;
using JetBrains.Util.Console;
using JetBrains.Util.Extension;

namespace JetBrains.CommandLine.CleanupCode.Unattended.Settings.BatchTool
{
  [ShellComponent]
  public sealed class CleanupCodeCommandLineArguments : ProductCommandLineArguments<CleanupCodeSettingsData>,
    IProductCommandLineArguments<SettingsData>
  {
    /// <summary>
    /// Used only in usage and help text.
    /// </summary>
    private const string ExeName = "CleanupCode.exe";

    public CleanupCodeCommandLineArguments(IToolLogger logger, IHostProductInfo hostProductInfo, ICommandLine commandLine)
        : base(logger, hostProductInfo, commandLine)
    {}

    protected override ParseCommandLineResult ProcessSettings(ICommandLine commandLine)
    {
      // Zero positional arguments keep whatever SolutionFile SettingsRaw already holds, one
      // argument replaces it, and two or more are rejected.
      IList<string> nonKeyedParameters = commandLine.NonKeyedParameters;
      if (nonKeyedParameters.CountIs(1))
        SettingsRaw.SolutionFile = nonKeyedParameters.Single();
      else if (nonKeyedParameters.HasMoreThan(1))
      {
        // Usage and the help hint are printed before the error result is returned.
        ShowUsage();
        AdvertiseHelp();
        return ParseCommandLineResult.ERROR;
      }

      // With no solution file, only a config-create request counts as success; include and exclude
      // are then not parsed.
      if (SettingsRaw.SolutionFile.IsEmpty())
      {
        if (commandLine.IsKeyDefined("config-create"))
          return ParseCommandLineResult.OK;

        Logger.Log(GetType().Name, LoggingLevel.ERROR, "Solution file is not specified");
        ShowUsage();
        AdvertiseHelp();
        return ParseCommandLineResult.ERROR;
      }

      var includeScope = SettingsRaw.Include;

      // Blank or whitespace-only text leaves IncludeWildcards null, and the include filter then
      // answers true for every path.
      if (!includeScope.IsNullOrWhitespace())
      {
        IncludeWildcards = includeScope
          .Split(';', StringSplitOptions.RemoveEmptyEntries)
          .Select(s => new PathWildcard(s))
          .ToArray();
      }

      var excludeScope = SettingsRaw.Exclude;
      // Likewise, a blank exclude leaves ExcludeWildcards null, and the exclude filter then
      // answers false for every path.
      if (!excludeScope.IsNullOrWhitespace())
      {
        ExcludeWildcards = excludeScope
          .Split(';', StringSplitOptions.RemoveEmptyEntries)
          .Select(s => new PathWildcard(s))
          .ToArray();
      }

      return ParseCommandLineResult.OK;
    }


    [CanBeNull]
    public PathWildcard[] IncludeWildcards { get; private set; }

    [CanBeNull]
    public PathWildcard[] ExcludeWildcards { get; private set; }

    /// <summary>
    /// A null SettingsRaw yields false.
    /// </summary>
    protected override bool IsShowHelp()
    {
      // ReSharper disable once ConstantNullCoalescingCondition
      return SettingsRaw?.ShowHelp ?? false;
    }

    /// <summary>
    /// As with help, a null SettingsRaw yields false.
    /// </summary>
    protected override bool IsShowVersion()
    {
      // ReSharper disable once ConstantNullCoalescingCondition
      return SettingsRaw?.ShowVersion ?? false;
    }

    /// <summary>
    /// Prints the usage line before the base help and a sample invocation after it.
    /// </summary>
    protected override void ShowHelp()
    {
      ShowUsage();
      base.ShowHelp();
      OutputUtil.WriteLineOutput("Example:");
      OutputUtil.WriteLineOutput("  {0} --caches-home=\"C:\\Temp\\Cache\" -o=\"report.xml\" \"C:\\src\\MySolution.sln\"", ExeName);
    }

    public override LoggingLevel? Verbosity
    {
      get
      {
        // The Debug flag forces VERBOSE whatever the verbosity option says. Otherwise the
        // configured level is returned, or null when there are no settings.
        return SettingsRaw?.Debug == true
          ? LoggingLevel.VERBOSE
          : SettingsRaw?.Verbosity;
      }
    }

    private static void ShowUsage()
    {
      OutputUtil.WriteLineOutput("Usage: {0} [options] [project file]", ExeName);
    }

    private static void AdvertiseHelp()
    {
      OutputUtil.WriteLineOutput("Show help: {0} --help", ExeName);
    }

    /// <summary>
    /// Exposes the same settings object through the interface typed on the base SettingsData.
    /// </summary>
    SettingsData IProductCommandLineArguments<SettingsData>.SettingsRaw => base.SettingsRaw;
  }
}
