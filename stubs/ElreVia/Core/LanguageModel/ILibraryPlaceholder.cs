// Stand-in for the host platform: a library placeholder a precompile context references.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILibraryPlaceholder
    {
        string Name { get; }

        string DefaultLibraryId { get; }

        /// <summary>The type of the placeholder resolution that resolves it.</summary>
        Guid Resolver { get; }
    }
}
