// Stand-in for the host platform: a complex element's initialization provider that builds language-model parts with the builder it is given.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualElem
{
    public interface IComplexElementInitializationProvider3 : IComplexElementInitializationProvider2
    {
        void SetLmBuilder(ILanguageModelBuilder3 lmBuilder);
    }
}
