// Stand-in for the host platform: an editor factory whose icons depend on the object.
using System.Drawing;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Core.Views
{
    public interface IHasDynamicIcons
    {
        /// <summary>The object's icon in the trees, as the object is now.</summary>
        Icon GetSmallIcon(IMetaObjectStub mos);

        Icon GetLargeIcon(IMetaObjectStub mos);
    }
}
