// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager22 : ILanguageModelManager21
    {
        /// <summary>As GetVarReference of the application, for an expression in the scope of an object (a device) of a project.</summary>
        IVarRef GetVarReference(System.Guid applicationGuid, string stScope, string stExpression, int nProjectHandle, System.Guid objectGuid);
    }
}
