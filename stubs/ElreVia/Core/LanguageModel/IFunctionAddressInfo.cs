// Stand-in for the host platform: the result of a function call, with the addresses of its inputs.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IFunctionAddressInfo : IAddressInfo
    {
        int ResultSize { get; }

        ICompiledType ResultCompiledType { get; }

        int InputParameterCount { get; }

        IAddressInfo[] InputParameterAddressInfos { get; }
    }
}
