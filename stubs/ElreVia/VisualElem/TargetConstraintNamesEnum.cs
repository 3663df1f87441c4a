// Stand-in for the host platform: the names of the constraints a target profile sets on the visual elements.
namespace _3S.ElreVia.VisualElem
{
    public enum TargetConstraintNamesEnum
    {
        TargetFonts,
        RotateInteriorBy,
        TargetColors,
        GradientFillSupport,
        ButtonImagePositionSupport,
        SemiTransparentDrawingSupport,
        RealVisualizationPaintCommandsSupport,
        TargetvisualizationAntialiasingPerSingleElement,
        ConfigurableRoundRectRadius,
    }
}
