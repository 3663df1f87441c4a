namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>
    /// A shape that the visualization's block holds statically (in s_aStaticShapes, as VisuElems.IShape): the static
    /// variable of its instance and, where it needs one, a helper variable declared before it.
    /// </summary>
    internal interface IShape
    {
        /// <summary>Gives the shape its number in the block; the names of its variables derive from it.</summary>
        void Initialize(int nIndex);

        IShapeVariableToDeclare Variable { get; }

        /// <summary>A variable the shape's instance refers to (declared first); null where it needs none.</summary>
        IShapeVariableToDeclare OptionalHelperVariable { get; }
    }
}
