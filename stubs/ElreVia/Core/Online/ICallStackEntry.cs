// Stand-in for the host platform: one entry of an application's call stack.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Core.Online
{
    public interface ICallStackEntry
    {
        /// <summary>Where the POU's code is.</summary>
        IDataLocation LocationPOU { get; }

        /// <summary>Where the POU's instance data is.</summary>
        IDataLocation LocationInstance { get; }
    }
}
