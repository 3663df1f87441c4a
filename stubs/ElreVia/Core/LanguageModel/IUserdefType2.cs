// Stand-in for the host platform: a user-defined type that is known by the name written in its declaration.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IUserdefType2 : IUserdefType
    {
        /// <summary>The type's name as an expression (a qualified name is a member access).</summary>
        IExpression NameExpression { get; }
    }
}
