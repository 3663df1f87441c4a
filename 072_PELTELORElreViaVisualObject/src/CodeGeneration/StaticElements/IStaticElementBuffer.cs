namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
    /// <summary>The paint commands of a visualization's static elements, as the offline painter draws them.</summary>
    internal interface IStaticElementBuffer
    {
        /// <summary>The number of commands drawn.</summary>
        int CommandCount { get; }

        /// <summary>The commands, one after the other, as the visualization's runtime reads them.</summary>
        byte[] Data { get; }
    }
}
