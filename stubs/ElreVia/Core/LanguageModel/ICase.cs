// Stand-in for the host platform: one case of a CASE: its values and its statements.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICase
    {
        ICaseLabelStatement Label { get; }

        IStatement Controlled { get; }
    }
}
