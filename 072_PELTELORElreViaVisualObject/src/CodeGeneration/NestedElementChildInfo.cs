using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// A nested element (a group) and what the visu FB holds for its children: the array of their interfaces,
    /// the array of their element ids and the array of their tab order ids, each named after the group's
    /// instance, and the children's instance names in their order. The group's instance reaches them through
    /// its children structure (pReferences, pElemIds, iCount, pTabOrderIdArray, iTabOrderIdCount).
    /// </summary>
    internal class NestedElementChildInfo
    {
        internal NestedElementChildInfo(IVisualElem5 nestedElement)
        {
            Debug.Assert(nestedElement != null, "nestedElement != null");
            NestedElement = nestedElement;
            string stInstance = nestedElement.InstanceName;
            InterfaceArrayName = "_visu_children_" + stInstance;
            ChildrenElemIdsVarName = "_visu_childrenElemIds_" + stInstance;
            ChildrenTabOrderIdsVarName = "_visu_childrenTabOrderIds_" + stInstance;
            ChildrenClientObjectMgrVarName = "_visu_childrenClientObjectMgr_" + stInstance;
        }

        internal IVisualElem5 NestedElement { get; }

        /// <summary>The instance names of the children, in the order of the group's elements.</summary>
        internal IList<string> ChildInstanceNames { get; } = new List<string>();

        internal string InterfaceArrayName { get; }

        /// <summary>The member of the group's instance that holds the references to its children.</summary>
        internal string ChildrenStructureVarName => "ChildElements";

        internal string ChildrenElemIdsVarName { get; }

        internal string ChildrenTabOrderIdsVarName { get; }

        internal string ChildrenClientObjectMgrVarName { get; }

        /// <summary>The element ids of the children for the blob init; null where none are collected.</summary>
        internal VisuBlobElemIdInitialization_Base BlobInitElemIds { get; set; }

        /// <summary>The tab order ids of the children (the initial values of their array).</summary>
        internal IList<IExpression> TabOrderArrayInitVals { get; } = new List<IExpression>();

        internal int TabOrderArraySize => TabOrderArrayInitVals.Count;
    }
}
