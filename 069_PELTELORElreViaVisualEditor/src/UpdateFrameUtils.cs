/*
 * Provides static helpers that query the primary project and the visualization objects in it.
 * Visualizations are found by GUID through object stubs. Frame references are matched as path
 * strings resolved in a search context and compared ignoring case. Tree helpers search type-node
 * trees downward and update-frame node trees upward. The file also holds a data-less exception
 * type and four named colors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    public static class UpdateFrameUtils
    {
        /// <summary>
        /// Expects a primary project to be open. Scans every object and keeps those whose stub type
        /// implements IVisualObject. With bAlphabetically set they are sorted by object name;
        /// otherwise they stay in the order GetAllObjects returned.
        /// </summary>
        public static Guid[] GetAllVisualizationsInPrimaryProject(bool bAlphabetically)
        {
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(nProjHandle);
            List<Guid> lVisus = new List<Guid>();
            foreach (Guid obj in objects)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, obj);
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    lVisus.Add(obj);
                }
            }
            if (bAlphabetically)
            {
                lVisus.Sort(new ObjectByNameComparer(nProjHandle));
            }
            return lVisus.ToArray();
        }

        /// <summary>
        /// Orders GUIDs by their objects' names with String.Compare, which is culture-sensitive and
        /// case-sensitive. Each comparison fetches both stubs again.
        /// </summary>
        class ObjectByNameComparer : IComparer<Guid>
        {
            public ObjectByNameComparer(int nProjectHandle)
            {
                _nProjectHandle = nProjectHandle;
            }

            public int Compare(Guid x, Guid y)
            {
                IMetaObjectStub mos1 = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, x);
                IMetaObjectStub mos2 = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, y);
                return String.Compare(mos1.Name, mos2.Name);
            }

            private int _nProjectHandle;
        }

        // Returns true iff the visu references the visu passed in mosOtherVisu
        // The function returns an array with guids for all frames, which reference mosOtherVisu
        public static bool VisualizationReferencesVisu(
          IVisualObject vo,
          IMetaObjectStub mosOtherVisu,
          ObjectEntry searchContext,
          out Guid[] referencingElements
        )
        {
            if (vo == null)
            {
                throw new ArgumentNullException("vo");
            }

            if (mosOtherVisu == null)
            {
                throw new ArgumentNullException("mosOtherVisu");
            }

            if (searchContext == null)
            {
                throw new ArgumentNullException("searchContext");
            }

            IVisualObjectSearchAlgorithms2 vsc = APEnvironment.CreateVisualizationAlgorithmHelper();
            // The other visualization is turned into the path string that frames list in
            // ContainedVisualizations, resolved relative to searchContext. A frame counts when any
            // contained path equals it ignoring case. The inner loop stops at the first match, so
            // each frame is listed once.
            string stPathOtherVisu =
                vsc.GetVisualizationPathWithContext(
                  mosOtherVisu.ProjectHandle, mosOtherVisu.ObjectGuid,
                  searchContext.ProjectHandle, searchContext.ObjectGuid
                );
            List<Guid> lFramesPointingToOtherVisu = new List<Guid>();
            foreach (IVisualElem visElem in vo.GetElementListFlatIfPossible())
            {
                {
                    // Only want visu elements which are frames - otherwise ignore
                    if (visElem.IsFrame)
                    {
                        IVisualFrameInfo vfi = visElem.FrameInformation;
                        System.Diagnostics.Debug.Assert(vfi != null);
                        foreach (string stVisu in vfi.ContainedVisualizations)
                        {
                            if (
                              String.Compare(stVisu, stPathOtherVisu, StringComparison.OrdinalIgnoreCase) == 0
                            )
                            {
                                lFramesPointingToOtherVisu.Add(visElem.Identification);
                                break;
                            }
                        }
                    }
                }
            }

            referencingElements = lFramesPointingToOtherVisu.ToArray();
            return referencingElements.Length != 0;
        }

        /// <summary>
        /// Searches depth-first in pre-order: each node is added before its children, and roots are
        /// processed in array order. For example, root A with children B and C, where A and C are
        /// visualization nodes, gives [A, C].
        /// </summary>
        public static IVisualizationNode[] FindAllVisualizationNodes(ITypeNode[] roots)
        {
            List<IVisualizationNode> lVisNodes = new List<IVisualizationNode>();
            foreach (ITypeNode root in roots)
            {
                FindAllVisualizationNodesRec(root, lVisNodes);
            }
            return lVisNodes.ToArray();
        }

        private static void FindAllVisualizationNodesRec(ITypeNode root, List<IVisualizationNode> lVisNodes)
        {
            IVisualizationNode visNode = root as IVisualizationNode;
            if (visNode != null)
            {
                lVisNodes.Add(visNode);
            }
            foreach (ITypeNode child in root)
            {
                FindAllVisualizationNodesRec(child, lVisNodes);
            }
        }

        /// <summary>
        /// The walk starts at nodeChild itself, so a visualization node returns itself. It gives
        /// null when it runs past the top or reaches a parent that is not an
        /// UpdateFrameParametersNodeBase.
        /// </summary>
        public static UpdateFrameParametersVisuNode FindParentVisualizationNode(UpdateFrameParametersNodeBase nodeChild)
        {
            if (nodeChild == null)
            {
                throw new ArgumentNullException("nodeChild");
            }

            for (
              UpdateFrameParametersNodeBase nodeUpdWalk = nodeChild;
              nodeUpdWalk != null;
              nodeUpdWalk = nodeUpdWalk.Parent as UpdateFrameParametersNodeBase
            )
            {
                if (nodeUpdWalk is UpdateFrameParametersVisuNode)
                {
                    return (UpdateFrameParametersVisuNode)nodeUpdWalk;
                }
            }

            return null;
        }

        /// <summary>
        /// A node is visible unless it has a Visible attribute whose value equals "False", ignoring
        /// case. A missing attribute, or any other value such as "0", counts as visible.
        /// </summary>
        public static bool IsNodeVisible(ITypeNode tn)
        {
            if (tn == null)
            {
                throw new ArgumentNullException("tn");
            }

            return !tn.Attributes.HasAttribute("Visible")
                   || String.Compare(
                         tn.Attributes.GetAttributeValue("Visible"),
                         Boolean.FalseString,
                         StringComparison.OrdinalIgnoreCase
                       ) != 0;
        }
    }

    #region UpdateFrameParametersNothingToDoException class

    /// <summary>
    /// Carries no message or data; only its type signals the condition.
    /// </summary>
    public class UpdateFrameParametersNothingToDoException : Exception
    {
        public UpdateFrameParametersNothingToDoException()
        {
        }
    }

    #endregion

    #region UpdateFrameParametersColors class

    /// <summary>
    /// These are static fields rather than constants, so code can reassign them at run time.
    /// </summary>
    public static class UpdateFrameParametersColors
    {
        public static System.Drawing.Color NothingToDo = System.Drawing.Color.White;
        public static System.Drawing.Color OldValueCopied = System.Drawing.Color.LightYellow;
        public static System.Drawing.Color ValueEdited = System.Drawing.Color.LightGreen;
        public static System.Drawing.Color NothingConfiguredYet = System.Drawing.Color.WhiteSmoke;
    }

    #endregion
}
