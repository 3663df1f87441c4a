// Stand-in for the host platform: gives the compiler (and the input assistant) attributes it knows.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAttributeProvider
    {
        IEnumerable<IAttribute> ProvidedAttributes { get; }
    }
}
