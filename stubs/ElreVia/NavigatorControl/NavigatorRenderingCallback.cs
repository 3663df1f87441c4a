// Stand-in for the host platform: how a navigator view draws the object's node.
using System.Drawing;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.NavigatorControl
{
    public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObject, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons);
}
