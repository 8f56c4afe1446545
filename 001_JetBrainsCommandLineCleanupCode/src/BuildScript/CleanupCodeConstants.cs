/*
 * String constants that name and describe the standalone cleanup tool for product metadata; the
 * two URL constants hold the same address.
 */
namespace JetBrains.CommandLine.CleanupCode.BuildScript
{
  public static class CleanupCodeConstants
  {
    public const string ProductHostShortName = "CleanupCode";
    public const string ProductName = "Cleanup Code";
    public const string ProductDetails = "Standalone tool that executes ReSharper code cleanup outside of Visual Studio";

    public const string ProductUrl = "http://www.vendor.example/resharper/features/command-line.html";
    public const string ProductUrlEvaluate = "http://www.vendor.example/resharper/features/command-line.html";
  }
}
