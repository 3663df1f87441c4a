namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The ids by which the generated performance measurement calls name a method of the visualization's block
    /// (Paint 10/11, Update 20/21 and GetUpdateRects 30 are written as numbers where they are measured).
    /// </summary>
    internal enum VisuMethods
    {
        VisuFrameHandleInput = 40,
    }
}
