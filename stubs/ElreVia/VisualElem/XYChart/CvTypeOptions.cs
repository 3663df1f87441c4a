// Stand-in for the host platform: what an XY chart knows of a variable it reads (flags).
namespace _3S.ElreVia.VisualElem.XYChart
{
    [System.Flags]
    public enum CvTypeOptions
    {
        None = 0,
        RetainPersistent = 1,
        Global = 2
    }
}
