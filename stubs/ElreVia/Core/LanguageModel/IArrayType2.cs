// Stand-in for the host platform: a compiled array type with its dimensions.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArrayType2 : IType
    {
        IArrayDimension[] Dimensions { get; }
    }
}
