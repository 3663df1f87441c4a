// Stand-in for the host platform: a navigator extension's filter; false hides the node.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.NavigatorControl
{
    public delegate bool NavigatorControlFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data);
}
