namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>A static variable of a shape: its name, type and initial value (IEC text).</summary>
    internal interface IShapeVariableToDeclare
    {
        string VariableName { get; }

        string Type { get; }

        string Initialization { get; }
    }
}
