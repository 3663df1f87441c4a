// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager21 : ILanguageModelManager20
    {
        /// <summary>Removes the object's language model; bUpdateCompileContext: the compile context learns of it at once.</summary>
        void RemoveLanguageModelOfObject(int nProjectHandle, System.Guid objectGuid, bool bUpdateCompileContext);
    }
}
