// Stand-in for the host platform: the painter that runs an element's generated paint code offline.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualElem
{
    public interface IGeneratedAssemblyBasedOfflinePainter
    {
        void Initialize(int nProjectHandle, System.Guid objectGuid);

        /// <summary>Draws the element; bStatic is cleared where the element's drawing depends on values at run time.</summary>
        void DrawElement(IVisualElem elem, bool bOnlyStaticCheck, object paintBuffer, ByteOrder byteOrder, ref bool bStatic);
    }
}
