// Stand-in for the host platform: one version of the PreCompileUtilities interface.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPreCompileUtilities4 : IPreCompileUtilities
    {
        /// <summary>Library information that reads the projects as they are now.</summary>
        IGetLibInformation2 CreateBufferLibInfo();
    }
}
