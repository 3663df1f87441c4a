// Stand-in for the host platform: a POU (program, function block, function) of the project: its
// declaration (Interface) and its implementation.
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.VarDeclObject;

namespace _3S.ElreVia.POUObject
{
    public interface IPOUObject : IObject, ILanguageModelProvider
    {
        IVarDeclObject Interface { get; }

        IImplementationObject Implementation { get; set; }

        POULevel Level { get; set; }

        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        void HandleRenamed();
    }
}
