using System;
using System.IO;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
  /// <summary>
  /// Numbering always starts with a suffix, so "Foo" becomes "Foo1" even if no "Foo.project"
  /// exists.
  /// </summary>
  public static class NameHelper
  {

    /// <summary>
    /// Generates a project name that is not used yet.
    /// </summary>
    public static string GenerateProjectName(string projectName, string location)
    {
      // Check if project name is defined.
      if (string.IsNullOrEmpty(projectName))
      {
        return String.Empty;
      }

      try
      {
        // Check if new name is already used.
        string chkProjectName;
        int index = 1;
        do
        {
          // Generate new project name.
          chkProjectName = string.Format("{0}{1}.{2}", projectName, index++, "project");
        } while (File.Exists(Path.Combine(location, chkProjectName)));

        // Return new project name.
        return Path.GetFileNameWithoutExtension(chkProjectName);
      }
      catch
      { }

      // Return default.
      return string.Empty;
    }
  }
}
