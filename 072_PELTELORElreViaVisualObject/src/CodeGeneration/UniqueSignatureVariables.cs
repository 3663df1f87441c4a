namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>Names of variables of a visualization's generated block: each name once within the visualization.</summary>
    internal class UniqueSignatureVariables
    {
        private readonly UniqueIdentifierGenerator _generator;
        private readonly string _stVisuName;

        internal UniqueSignatureVariables(UniqueIdentifierGenerator generator, string stVisuName)
        {
            _generator = generator;
            _stVisuName = stVisuName;
        }

        internal string GetUniqueVarname(string stBaseName)
        {
            return _generator.GetUniqueIdentifier(_stVisuName, stBaseName);
        }
    }
}
