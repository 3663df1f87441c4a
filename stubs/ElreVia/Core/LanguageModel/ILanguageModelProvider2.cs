// Stand-in for the host platform: a language-model provider that puts the code bodies in code tables.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProvider2 : ILanguageModelProvider
    {
        /// <summary>The language model as XML; a body with a "string-table-reference" is the code table of that index.</summary>
        string GetLanguageModel2(out List<List<string>> codeTables);
    }
}
