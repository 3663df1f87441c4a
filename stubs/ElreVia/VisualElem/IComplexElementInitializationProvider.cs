// Stand-in for the host platform: a complex element's initialization provider (created by its type guid, asked for the code of the element's init function block).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem
{
    public interface IComplexElementInitializationProvider
    {
        /// <summary>The provider serves the element of the visualization; its init function block is named stFbName.</summary>
        void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit);

        string GenerateInitFbDeclaration();

        string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit);

        string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit);
    }
}
