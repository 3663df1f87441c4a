/*
 * Walks a type node tree once to migrate a toggle-tap attribute. Every visited node is checked for
 * UseDefaultToggleTapVariable and ComplexInputs, and the findings are kept in fields shared across
 * the whole walk. Only after the walk ends does convert add NoDefaultToggleTapVariable, because a
 * ComplexInputs attribute on any later node must still be able to suppress it. Pointer, dynamic
 * array, visualization, array and structured nodes recurse into their children, while basic type
 * nodes are treated as leaves.
 */
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class AttributeConversionVisitor : ITypeNodeVisitor
    {
        private ITypeNodeTree _tnt;
        /// <summary>
        /// Despite its name, this is set by a ComplexInputs attribute on any node; once true it
        /// stays true and blocks the added attribute.
        /// </summary>
        private bool _attributeFound;
        /// <summary>
        /// Holds the last visited node that carries UseDefaultToggleTapVariable; earlier matches
        /// are overwritten, so at most one node gets the new attribute.
        /// </summary>
        private ITypeNode _nodeWithUseDefaultToggleTapVariableAttribute;

        #region Constructors
        internal AttributeConversionVisitor(_3S.ElreVia.VisualElem.ITypeNodeTree tnt)
        {
            _tnt = tnt;
            _attributeFound = false;
        }
        #endregion

        #region Methods
        #region Public Methods
        /// <summary>
        /// The fields are not reset here, so a second call keeps the findings of the first walk.
        /// </summary>
        internal void convert()
        {
            // Start conversion
            _tnt.Accept(this);

            // After the conversion was done and the new attribute not found
            // => Adding new attribute
            convertAttributesIfNecessary();
        }
        #endregion

        #region Private Methods
        private void convertAttributesIfNecessary()
        {
            if (_nodeWithUseDefaultToggleTapVariableAttribute != null && !_attributeFound)
            {
                // Nodes whose attributes do not implement ITypeNodeAttributes4 are left unchanged.
                ITypeNodeAttributes4 cast = _nodeWithUseDefaultToggleTapVariableAttribute.Attributes as ITypeNodeAttributes4;
                if (cast != null)
                {
                    cast.AddAttribute("NoDefaultToggleTapVariable", string.Empty);
                }
            }
        }

        private void AcceptChildren(ITypeNode node)
        {
            foreach (ITypeNode n in node)
            {
                n.Accept(this);
            }
        }
        #endregion

        #region ITypeNodeVisitor methods
        public void visit(IPointerTypeNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IDynamicArrayNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IVisualizationNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IBasicTypeNode node)
        {
            CheckForSearchedAttributes(node);
        }

        public void visit(IArrayTypeNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }

        public void visit(IStructuredTypeNode node)
        {
            CheckForSearchedAttributes(node);
            AcceptChildren(node);
        }
        #endregion

        #region Attribute conversion actions
        private void CheckForSearchedAttributes(ITypeNode n)
        {
            // Conversion: UseDefaultToggleTapVariable => NoDefaultToggleTapVariable
            checkforUseDefaultToggleTapVariableAttribute(n);

            // Conversion: ComplexInputs => <not necessary>
            checkforComplexInputsAttribute(n);
        }

        private void checkforUseDefaultToggleTapVariableAttribute(ITypeNode n)
        {
            if (n.Attributes.HasAttribute("UseDefaultToggleTapVariable"))
            {
                _nodeWithUseDefaultToggleTapVariableAttribute = n;
            }
        }

        private void checkforComplexInputsAttribute(ITypeNode n)
        {
            if (n.Attributes.HasAttribute("ComplexInputs"))
            {
                _attributeFound = true;
            }
        }
        #endregion
        #endregion
    }
}
