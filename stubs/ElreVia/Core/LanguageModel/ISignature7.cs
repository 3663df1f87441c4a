// Stand-in for the host platform: one version of the Signature interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISignature7 : ISignature5
    {
        /// <summary>The signature's id in the pre-compiled state.</summary>
        int PrecompileId { get; }

        int PrecompileParentId { get; }

        /// <summary>The pre-compile ids of the signatures that call this one.</summary>
        int[] PrecompileCallerIds { get; }

        /// <summary>The pre-compile ids of the signatures this one calls.</summary>
        int[] PrecompileCalleeIds { get; }
    }
}
