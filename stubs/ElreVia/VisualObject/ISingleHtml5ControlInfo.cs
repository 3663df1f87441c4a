// Stand-in for the host platform: the stored information on one HTML5 control a visualization uses.
namespace _3S.ElreVia.VisualObject
{
    public interface ISingleHtml5ControlInfo
    {
        string TypeName { get; set; }
    }
}
