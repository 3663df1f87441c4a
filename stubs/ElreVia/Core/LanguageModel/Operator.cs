// Stand-in for the host platform: kinds of POU (and other operators) of the language model.
// Stand-in for the host platform: IEC operators and keywords, also the kinds of a POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum Operator
    {
        Program,
        FunctionBlock,
        FunType,
        Dot,
        Function,
        /// <summary>An operator or sign that the stand-in's scanner does not name.</summary>
        Other,
    }
}
