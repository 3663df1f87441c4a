// Stand-in for the host platform: one version of the PreCompileUtilities interface: qualifies expressions with device and application.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities7 : IPreCompileUtilities4
    {
        /// <summary>The expression with the device.application prefix of the active application, where it has none.</summary>
        string AddDeviceApplicationPrefix(string stExpression);
    }
}
