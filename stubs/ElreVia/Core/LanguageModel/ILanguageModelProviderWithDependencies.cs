// Stand-in for the host platform: a language-model provider whose change makes other objects' models out of date.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelProviderWithDependencies
    {
        Guid[] ObjectsToUpdate { get; }
    }
}
