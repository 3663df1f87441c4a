// Stand-in for the host platform: the libraries a pre-compiled application sees.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILibraryTable
    {
        IEnumerable<IPreCompileContext9> GetVisibleLibraries(IPreCompileContext context);
    }
}
