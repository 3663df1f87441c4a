// Stand-in for the host platform: an object's reference to an image of an image pool, with the size it shows it at.
using System.Drawing;

namespace _3S.ElreVia.VisualObject
{
    public interface IObjectInfoWithImageSize : IObjectInfo
    {
        ScaleType ScaleType { get; }

        Size Size { get; }
    }
}
