using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.CommandLine.CleanupCode;
using Xunit;

// The tool writes to the process's console and keeps one dispatcher queue: its runs take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CleanupCode.Tests
{
  internal static class Tool
  {
    /// <summary>Runs the tool as its entry point does, "{dir}" in the arguments standing for the given folder.</summary>
    public static (int Code, string Output) Run(string dir, params string[] args) =>
      Capture(() => CleanupCodeProgram.Main(args.Select(arg => arg.Replace("{dir}", dir)).ToArray()));

    public static (int Code, string Output) Capture(Func<int> main)
    {
      var console = Console.Out;
      var output = new StringWriter();
      Console.SetOut(output);
      try
      {
        return (main(), output.ToString());
      }
      finally
      {
        Console.SetOut(console);
      }
    }

    /// <summary>
    /// X.sln in a new folder: a solution folder and two projects, whose .cs files end lines with spaces or tabs,
    /// but ProjB/Clean.cs; one of them lies in ProjA/obj/. X.sln.DotSettings declares the profile InSolution,
    /// custom.DotSettings the profile InCustom.
    /// </summary>
    public static string MakeSolution()
    {
      var dir = Directory.CreateTempSubdirectory("cleanup-test").FullName;
      void Write(string path, string text)
      {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
        File.WriteAllText(Path.Combine(dir, path), text);
      }

      Write("X.sln", "Microsoft Visual Studio Solution File, Format Version 12.00\n" +
                     "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Folder\", \"Folder\", \"{11111111-1111-1111-1111-111111111111}\"\nEndProject\n" +
                     "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"ProjA\", \"ProjA\\ProjA.csproj\", \"{22222222-2222-2222-2222-222222222222}\"\nEndProject\n" +
                     "Project(\"{9A19103F-16F7-4668-BE54-9A1E7A4F7556}\") = \"ProjB\", \"ProjB\\ProjB.csproj\", \"{33333333-3333-3333-3333-333333333333}\"\nEndProject\n");
      Write("ProjA/ProjA.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\" />");
      Write("ProjB/ProjB.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\" />");
      Write("ProjA/A.cs", "class A {  \r\n\tint x;\t\r\n}\r\n");
      Write("ProjA/Sub/S.cs", "class S { \n}\n");
      Write("ProjA/obj/O.cs", "class O { \n}\n");
      Write("ProjB/B.cs", "class B {\t\n}\n");
      Write("ProjB/Clean.cs", "class C {\n}\n");
      Write("X.sln.DotSettings", Profile("InSolution"));
      Write("custom.DotSettings", Profile("InCustom"));
      return dir;
    }

    private static string Profile(string name) =>
      "<wpf:ResourceDictionary xml:space=\"preserve\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" " +
      "xmlns:s=\"clr-namespace:System;assembly=mscorlib\" xmlns:wpf=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
      $"<s:String x:Key=\"/Default/CodeStyle/CodeCleanup/Profiles/={name}/@EntryIndexedValue\">&lt;Profile name=\"{name}\" /&gt;</s:String>" +
      "</wpf:ResourceDictionary>";

    /// <summary>The .cs files under the folder that still end a line with a space or a tab.</summary>
    public static string[] Unclean(string dir) =>
      Directory.GetFiles(dir, "*.cs", SearchOption.AllDirectories)
        .Where(file => Regex.IsMatch(File.ReadAllText(file), @"[ \t]\r?$", RegexOptions.Multiline))
        .Select(file => Path.GetRelativePath(dir, file).Replace('\\', '/')).Order(StringComparer.Ordinal).ToArray();
  }
}
