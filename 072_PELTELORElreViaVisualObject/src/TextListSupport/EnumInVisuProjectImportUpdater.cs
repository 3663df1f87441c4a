/*
 * Collects the ids of one project's visualizations and, when ExecuteUpdates runs, reads each one
 * and asks the engine to rebuild its language model only if an element's description tree holds a
 * basic type node whose value is a text list enumeration. AddVisualization only records ids, so
 * ids added after ExecuteUpdates are not updated unless it is called again. The search goes depth
 * first through each node's children and stops at the first match.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject.TextListSupport
{
    /// <summary>
    /// After the libraries of an imported project are loaded, the visualizations whose elements use
    /// an enumeration as a text list get their language model again, so that the enumerations the
    /// libraries declare are resolved.
    /// </summary>
    internal class EnumInVisuProjectImportUpdater
    {
        private int _nProjectHandle;
        private List<Guid> _lstVisualizations = new List<Guid>();

        public EnumInVisuProjectImportUpdater(int nProjectHandle)
        {
            _nProjectHandle = nProjectHandle;
        }

        public void AddVisualization(Guid gdVisualization)
        {
            _lstVisualizations.Add(gdVisualization);
        }

        public void ExecuteUpdates()
        {
            foreach (Guid gd in _lstVisualizations)
            {
                // An object that is not an IVisualObject gives null through the as cast and is
                // skipped.
                IVisualObject vobj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gd).Object as IVisualObject;
                if (vobj != null && UsesEnumeration(vobj))
                    APEnvironment.Engine.UpdateLanguageModel(_nProjectHandle, gd);
            }
        }

        private static bool UsesEnumeration(IVisualObject vobj)
        {
            foreach (IVisualElem el in vobj.VisualElemList)
            {
                if (el.DescriptionTree != null && UsesEnumeration(el.DescriptionTree.TypeNodes))
                    return true;
            }
            return false;
        }

        private static bool UsesEnumeration(IEnumerable<ITypeNode> nodes)
        {
            foreach (ITypeNode node in nodes)
            {
                IBasicTypeNode basic = node as IBasicTypeNode;
                if (basic != null && basic.Value is ITextListEnumerationInfo)
                    return true;
                // A node's children are enumerated as objects and cast to ITypeNode, so a child of
                // any other type throws InvalidCastException.
                List<ITypeNode> children = new List<ITypeNode>();
                foreach (object oChild in node)
                    children.Add((ITypeNode)oChild);
                if (UsesEnumeration(children))
                    return true;
            }
            return false;
        }
    }
}
