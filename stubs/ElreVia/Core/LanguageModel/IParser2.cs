// Stand-in for the host platform: one version of the Parser interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IParser2 : IParser
    {
        /// <summary>Null when the text is no expression.</summary>
        IExpression ParseExpression();
    }
}
