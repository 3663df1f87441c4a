// Stand-in for the host platform: an expression or statement of the source, as a breakpoint position.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExprement
    {
        /// <summary>Reports a compile error at the node.</summary>
        void AddError(string stError);

        /// <summary>Where the node stands in its source.</summary>
        IExprementPosition Position { get; }
    }
}
