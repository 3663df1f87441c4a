// Stand-in for the host platform: one version of the ObjectManager interface.
namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager9 : IObjectManager8
    {
        /// <summary>Raised while a project loads for the password of its encrypted objects.</summary>
        event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword;
    }
}
