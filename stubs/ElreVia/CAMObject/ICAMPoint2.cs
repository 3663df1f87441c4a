// Stand-in for the host platform: a cam point that tells which of its values may be edited.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMPoint2 : ICAMPoint
    {
        bool IsXEditable { get; }

        bool IsYEditable { get; }

        bool IsVEditable { get; }

        bool IsAEditable { get; }

        bool IsJEditable { get; }
    }
}
