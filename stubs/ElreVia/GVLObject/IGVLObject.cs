// Stand-in for the host platform: a global variable list; its declaration is its Interface.
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VarDeclObject;

namespace _3S.ElreVia.GVLObject
{
    public interface IGVLObject : IObject, ILanguageModelProvider
    {
        IVarDeclObject Interface { get; }

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        void HandleRenamed();
    }
}
