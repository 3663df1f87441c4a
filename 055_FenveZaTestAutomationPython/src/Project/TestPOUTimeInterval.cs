/*
 * An immutable pair of a POU name and an IEC time interval, both set once in the constructor and
 * exposed read-only.
 */
using FenveZa.ElreVia.Plugins.Common;
using TestAutomationInterfaces.Python.Project;

namespace FenveZa.TestAutomation.Python.Project
{
  public class TestPOUTimeInterval : ITestPOUTimeInterval
  {
    public string POUName { get; }
    public IecTimeInterval TimeInterval { get; }

    public TestPOUTimeInterval(string pouName, IecTimeInterval timeInterval)
    {
      this.POUName = pouName;
      this.TimeInterval = timeInterval;
    }
  }
}
