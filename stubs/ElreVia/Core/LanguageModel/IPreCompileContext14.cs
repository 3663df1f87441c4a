// Stand-in for the host platform: one version of the pre-compiled state interface: the libraries it sees.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext14 : IPreCompileContext9
    {
        ILibraryTable LibraryTable { get; }

        /// <summary>The signatures that are part of the object's signature (its methods and actions).</summary>
        ISignature[] GetSubSignatures(System.Guid objectGuid);
    }
}
