/*
 * Defines the string marker that add_child takes as its default version argument.
 */
using FenveZa.ElreVia.Plugins.Common;
using TestAutomationInterfaces.Python.Project;

namespace TestAutomationInterfaces.Python.Project
{
    public class VersionHelper
    {
        public const string LATEST_VERSION = "LATEST";
    }
}
