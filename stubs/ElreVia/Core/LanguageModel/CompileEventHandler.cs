// Stand-in for the host platform: a handler of the language-model manager's compile events.
namespace _3S.ElreVia.Core.LanguageModel
{
    public delegate void CompileEventHandler(object sender, CompileEventArgs e);
}
