// Stand-in for the host platform: a user-defined type (structure, union, function block).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IUserdefType : IType
    {
        /// <summary>The id of the type's signature in the scope.</summary>
        int SignatureId { get; }
    }
}
