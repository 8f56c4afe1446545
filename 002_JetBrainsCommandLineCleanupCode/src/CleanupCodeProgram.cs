namespace JetBrains.CommandLine.CleanupCode
{
  /// <summary>
  /// Only the type is declared here; its body holds no logic, so startup behaviour comes from
  /// elsewhere.
  /// </summary>
  public class CleanupCodeProgram
  {
    public CleanupCodeProgram()
    {
    }
  }
}
