// Stand-in for the host platform: an option of an XY chart axis, one bit of its option mask.
namespace _3S.ElreVia.VisualElem.XYChart
{
    public enum EXYAxisOption
    {
        VisibilityNumbers = 1,
        VisibilityMin = 2,
        VisibilityMax = 4,
        VisibilityMiddle = 8,
        NumOverNumber = 16,
        VisibilityComplete = 256,
        XAxisSpaceExtra = 512,
        AxesOrigin = 4096
    }
}
