// Stand-in for the host platform: a style colour that can be set after deserialization.
using System.Drawing;

namespace _3S.ElreVia.VisualElem
{
    public interface INamedStyleColor2 : INamedStyleColor
    {
        void SetCanonicalName(string stCanonincalName);

        void SetFallbackColor(Color FallbackColor);
    }
}
