// Stand-in for the host platform: one version of the code adapter interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter5 : ICodeAdapter4
    {
        /// <summary>The bytes of a string literal of the type, in the byte order, each element of the size.</summary>
        byte[] GetStringBytes(string stValue, TypeClass tc, bool bMotorolaByteOrder, int nElementSize);
    }
}
