namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>A method of a generated function block.</summary>
    internal class Method : GeneralPOU
    {
        internal Method(string stName)
            : base(stName)
        {
        }

        protected override string Keyword => "METHOD";
    }
}
