// Stand-in for the host platform: kinds of POU (and other operators) of the language model.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum Operator
    {
        Program,
        FunctionBlock,
        FunType
    }
}
