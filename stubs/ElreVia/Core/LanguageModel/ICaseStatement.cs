// Stand-in for the host platform: a CASE.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICaseStatement : IStatement
    {
        IExpression Switch { get; }

        ICase[] Cases { get; }

        /// <summary>Null when the CASE has no ELSE.</summary>
        IStatement Else { get; }
    }
}
