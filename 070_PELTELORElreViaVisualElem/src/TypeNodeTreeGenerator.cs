/*
 * Validates its arguments and then builds a TypeNodeTree. The tree is built either from a
 * signature, optionally with signature and element id providers, or from hierarchical properties
 * plus standard nodes. Each call returns a new tree, and the generator itself keeps no state.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using System;

    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// This class generates structure setup tables for a given signature.
    /// </summary>
    /// <example>
    /// <code>
    /// ISignature signature	= _defineObject.GetSignature(stSignature);
    /// ITypeNodeTree structTable = APEnvironment.TypeNodeTreeGenerator.Generate(signature);
    /// </code>
    /// </example>
    [TypeGuid("{6CD846E5-C780-4553-8A9C-760BA8A2787E}")]
    public class TypeNodeTreeGenerator : ITypeNodeTreeGenerator3
    {
        #region ITypeNodeTreeGenerator Members

        /// <inheritdoc />
        public ITypeNodeTree Generate(ISignature sign)
        {
            // A null signature throws ArgumentNullException before any tree is built.
            if (sign == null)
                throw new ArgumentNullException("sign");

            return new TypeNodeTree(sign);
        }

        /// <inheritdoc />
        public ITypeNodeTree Generate(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider)
        {
            // All three arguments must be non-null. Each one is checked in turn and throws
            // ArgumentNullException naming itself.
            if (sign == null)
                throw new ArgumentNullException("sign");

            if (signProvider == null)
                throw new ArgumentNullException("signProvider");

            if (elementIdProvider == null)
                throw new ArgumentNullException("elementIdProvider");

            return new TypeNodeTree(sign, signProvider, elementIdProvider);
        }

        /// <inheritdoc />
        public ITypeNodeTree GenerateFromHierarchicalProperties(object hierarchicalProperties, string stTypeName, ITypeNodeTree tntStandardNodes, IElementIdProvider elementIdProvider)
        {
            if (hierarchicalProperties == null)
                throw new ArgumentNullException("hierarchicalProperties");

            // The type check comes before the cast, so the as cast below never yields null. Only
            // hierarchicalProperties is checked; the other arguments are passed through as given.
            if (!(hierarchicalProperties is IHierarchicalProperties))
                throw new ArgumentException("hierarchicalProperties is not IHierarchicalProperties");
            
            return new TypeNodeTree(hierarchicalProperties as IHierarchicalProperties, stTypeName, tntStandardNodes,
                elementIdProvider);
        }

        #endregion
    }
}
