// Stand-in for the host platform: a gateway parameter description that checks values.

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayParamDescription2 : IGatewayParamDescription
    {
        void Validate(object value);

        bool ReadOnly { get; set; }
    }
}
