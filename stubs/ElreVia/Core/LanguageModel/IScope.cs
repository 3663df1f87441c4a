// Stand-in for the host platform: the signatures the code being compiled can see.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IScope
    {
        ISignature[] FindSignature(string stName);

        /// <summary>The signature with the id, or null.</summary>
        ISignature this[int nSignatureId] { get; }

        /// <summary>True when the compiler define is set.</summary>
        bool IsDefined(string stDefine);
    }
}
