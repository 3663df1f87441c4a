namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// The names of the helper variables that the code generation declares in the visualization's function block
    /// (AddCodegenInternalVariables, AddStaticShapeVariables) and that the methods' code refers to; null until
    /// declared.
    /// </summary>
    internal class GeneratedVisuFbVariables
    {
        internal string ClientDataVar { get; set; }

        internal string BackgroundClientIndexVar { get; set; }

        internal string LastFoundVersionVar { get; set; }

        internal string InitializationVar { get; set; }

        internal string ParentVisuVar { get; set; }

        internal string NamespaceVar { get; set; }

        internal string FramesCountArrayVar { get; set; }

        internal string InterfaceVar_IVisualElement { get; set; }

        internal string InterfaceVar_IVisualization { get; set; }

        internal string InterfaceVar_IVisualizationDialog { get; set; }

        internal string VisuFlagsInternal { get; set; }

        internal string FrameVisuIndex { get; set; }

        internal string FrameVisuStartIndex { get; set; }

        internal string FrameVisuEndIndex { get; set; }

        internal string UpdateCalledVar { get; set; }

        /// <summary>The static array of the visualization's shapes; null or empty where it has none.</summary>
        internal string ShapeArrayVar { get; set; }

        /// <summary>The number of entries of ShapeArrayVar, as text.</summary>
        internal string ShapeArrayVarSize { get; set; }
    }
}
