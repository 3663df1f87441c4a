namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>What the code generation works with: the members that need the element and factory classes of the code generation.</summary>
    internal partial class CodeGenContext
    {
        private FlatVisualElementList _allElementsFlat;

        /// <summary>All elements of VisualElemList, those nested in groups too, each with the index or id messages address it by.</summary>
        internal FlatVisualElementList AllElementsFlat
        {
            get { return _allElementsFlat ?? (_allElementsFlat = new FlatVisualElementList(VisualElemList)); }
            set { _allElementsFlat = value; }
        }

        private ICodegenerationObjectFactory _objectFactory;

        /// <summary>Creates the code generation's helper objects, bound to this context.</summary>
        internal ICodegenerationObjectFactory ObjectFactory
        {
            get { return _objectFactory ?? (_objectFactory = new ObjectFactory(this)); }
            set { _objectFactory = value; }
        }
    }
}
