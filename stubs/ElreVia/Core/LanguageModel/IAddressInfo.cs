// Stand-in for the host platform: where a variable lies in the device's memory.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IAddressInfo
    {
        /// <summary>The size of the variable, in bytes.</summary>
        int Size { get; }
    }
}
