// Stand-in for the host platform: an item of the element list.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualElemListItem2
    {
        int Id { get; set; }
        System.Drawing.Image Image { get; set; }
        int Index { get; set; }
        bool LimitedAccessRights { get; set; }
        string Name { get; set; }
        System.Drawing.Rectangle Position { get; set; }
        string Type { get; set; }
    }
}
