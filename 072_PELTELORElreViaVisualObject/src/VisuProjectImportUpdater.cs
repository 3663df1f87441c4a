/*
 * Adjusts visualizations after they are imported into a project. Callers register visualization
 * guids, and ExecuteUpdates then builds a map from visualization name to the namespace of the
 * library defining it. It rewrites frame references to namespace-qualified names, copies imported
 * element values into refreshed frame nodes, and notes whether any input action references
 * VisuDialogs, loading that library if needed. Finally it refreshes the language model for each
 * registered visualization. Separately, the constructor subscribes to the lazy library load event;
 * the handler runs a text-list updater over every visualization in the project once and then
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.TextListSupport;
using _3S.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class VisuProjectImportUpdater
    {
        /// <summary>
        /// Handle of the target project, used for every object lookup and write-back.
        /// </summary>
        private int _nImportingProjectHandle;
        /// <summary>
        /// Guids registered through AddVisualization, processed in registration order.
        /// </summary>
        private List<Guid> _lstVisusToCheck = new List<Guid>();

        /// <summary>
        /// Map name of visu type to name of library it comes from.
        /// </summary>
        private Dictionary<string, string> _dictVisuName2Namespace = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set as soon as any element references a VisuDialogs visualization; it stays true, and
        /// later checks return early.
        /// </summary>
        private bool _bHaveToAddVisuDialogs;

        /// <summary>
        /// Initialize an updater for a project that is about to be imported
        /// </summary>
        /// <param name="nImportingProjectHandle">The handle of the project to be imported into.</param>
        public VisuProjectImportUpdater(int nImportingProjectHandle)
        {
            _nImportingProjectHandle = nImportingProjectHandle;
            // The event keeps this instance alive until the handler runs and removes itself.
            APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
        }

        /// <summary>
        /// Unsubscribes whether or not the project still exists, so the text-list update runs at
        /// most once per instance.
        /// </summary>
        private void OnAfterLazyLibraryLoad(object sender, EventArgs e)
        {
            if (APEnvironment.ObjectMgr.ExistsProject(_nImportingProjectHandle))
            {
                EnumInVisuProjectImportUpdater textlistUpdater = new EnumInVisuProjectImportUpdater(_nImportingProjectHandle);
                foreach (Guid gdObject in APEnvironment.ObjectMgr.GetAllObjects(_nImportingProjectHandle))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nImportingProjectHandle, gdObject);
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        textlistUpdater.AddVisualization(mos.ObjectGuid);
                    }
                }

                textlistUpdater.ExecuteUpdates();
            }

            APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= OnAfterLazyLibraryLoad;
        }

        public void AddVisualization(Guid gdVisualization)
        {
            _lstVisusToCheck.Add(gdVisualization);
        }

        /// <summary>
        /// Order matters: the name map must be filled before DoExecuteUpdates reads it, and the
        /// language model is refreshed only after update suppression has ended.
        /// </summary>
        public void ExecuteUpdates()
        {
            FillAvailableLibVisualizations();
            DoExecuteUpdates();
            DoUpdateLanguageModel();
        }

        private void DoUpdateLanguageModel()
        {
            foreach (Guid gd in _lstVisusToCheck)
            {
                APEnvironment.Engine.UpdateLanguageModel(_nImportingProjectHandle, gd);
            }
        }

        private void DoExecuteUpdates()
        {
            try
            {
                // Language model updates are suppressed for the whole batch; the outer finally
                // ends suppression even if an exception escapes.
                APEnvironment.Engine.BeginSuppressUpdateLanguageModel();
                foreach (Guid gd in _lstVisusToCheck)
                {
                    IMetaObject mo = null;
                    try
                    {
                        // Any exception here, including a null vobj when the object is not a
                        // visualization, skips just this guid; the inner finally still runs on
                        // continue and writes back any object it obtained.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(_nImportingProjectHandle, gd);
                        IVisualObject vobj = mo.Object as IVisualObject;
                        UpdateVisualization(vobj);
                    }
                    catch
                    {
                        continue;
                    }
                    finally
                    {
                        if (mo != null)
                            APEnvironment.ObjectMgr.SetObject(mo, true, null);
                    }
                }
            }
            finally
            {
                APEnvironment.Engine.EndSuppressUpdateLanguageModel();
            }

            // The library is loaded only after all visualizations were scanned and suppression has
            // ended.
            if (_bHaveToAddVisuDialogs)
                AddVisuDialogsLibrary();
        }

        private void AddVisuDialogsLibrary()
        {
            string stId = "VisuDialogs, * (System)";
            // The library is attached to the first application object found, or to Guid.Empty if
            // the project has none.
            APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuDialogs", stId, _nImportingProjectHandle, FindApplicationGuid(), Guid.Empty, false);
        }

        private Guid FindApplicationGuid()
        {
            // Returns the first application in object enumeration order, not a specific one.
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(_nImportingProjectHandle))
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(_nImportingProjectHandle, gd);
                if (typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
                {
                    return gd;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Construct a list of all library managers of the imported project.
        /// </summary>
        private List<ILibManObject> BuildLibraryManagerList()
        {
            // Get all library managers of project (task configurations and application).
            List<ILibManObject> lstLibMans = new List<ILibManObject>();
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(_nImportingProjectHandle))
            {
                IMetaObjectStub mom = APEnvironment.ObjectMgr.GetMetaObjectStub(_nImportingProjectHandle, gd);
                if (typeof(ILibManObject).IsAssignableFrom(mom.ObjectType))
                {
                    ILibManObject libman = APEnvironment.ObjectMgr.GetObjectToRead(_nImportingProjectHandle, gd).Object as ILibManObject;
                    lstLibMans.Add(libman);
                }
            }

            // Move the top-level library manager to the end of the list, if it exists.
            foreach (ILibManObject libman in lstLibMans)
            {
                if (((IObject)libman).MetaObject.ParentObjectGuid == Guid.Empty)
                {
                    lstLibMans.Remove(libman);
                    lstLibMans.Add(libman);
                    break;
                }
            }

            return lstLibMans;
        }

        private static IVisualizationNode[] FindAllVisualizationNodes(ITypeNode[] roots)
        {
            List<IVisualizationNode> lVisNodes = new List<IVisualizationNode>();
            foreach (ITypeNode root in roots)
            {
                FindAllVisualizationNodesRec(root, lVisNodes);
            }
            return lVisNodes.ToArray();
        }

        /// <summary>
        /// Depth-first, so visualization nodes nested inside other visualization nodes are
        /// collected as well; every child is cast to ITypeNode.
        /// </summary>
        private static void FindAllVisualizationNodesRec(ITypeNode root, List<IVisualizationNode> lVisNodes)
        {
            if (root is IVisualizationNode)
            {
                lVisNodes.Add((IVisualizationNode)root);
            }
            foreach (object oChild in root)
            {
                FindAllVisualizationNodesRec((ITypeNode)oChild, lVisNodes);
            }
        }


        /// <summary>
        /// Handles each element in two steps: frame references are rewritten, then the element's
        /// input actions are checked for VisuDialogs.
        /// </summary>
        private void UpdateVisualization(IVisualObject vobj)
        {
            System.Diagnostics.Debug.Assert(vobj != null, "vobj != null");
            System.Diagnostics.Debug.Assert(vobj.MetaObject != null, "vobj.MetaObject != null");
            System.Diagnostics.Debug.Assert(vobj.MetaObject.IsToModify, "vobj.MetaObject.IsToModify");

            // Step 1: Fix all frame defintions that reference visualization types (wrap them with namespaces)
            foreach (IVisualElem el in vobj.VisualElemList)
            {
                if (el.IsFrame)
                {
                    IVisualFrameInfo3 vfi = el.FrameInformation as IVisualFrameInfo3;
                    if (vfi != null)
                    {
                        // Store old names and create new strings if we need to change something
                        string[] vnames_new = new string[vfi.ContainedVisualizations.Length];
                        bool bChanged = false;
                        for (int i = 0; i < vfi.ContainedVisualizations.Length; i++)
                        {
                            string old_name = vfi.ContainedVisualizations[i];
                            string visu_ns;
                            if (_dictVisuName2Namespace.TryGetValue(old_name, out visu_ns))
                            {
                                old_name = string.Format("{0}.{1}", visu_ns, old_name);
                                bChanged = true;
                            }
                            vnames_new[i] = old_name;
                        }
                        if (bChanged)
                        {
                            // Reference names are replaced first, and then the element's
                            // description tree is brought in line with the new frame types.
                            vfi.UpdateReferenceNames(vnames_new);
                            // update all nodes that reference visualization types (i.e. move element assignments to new frame variables)
                            UpdateFrameElementAssignments(vobj, el);
                        }
                    }
                }
                // Step 2: Check whether a reference to VisuDialogs is needed.
                CheckForNecessaryLibraries(el);
            }
        }

        /// <summary>
        /// For each visualization node, fetches a duplicate carrying the current children, copies
        /// values from imported children matched by name or by the startup rename, and then
        /// installs those children on the node.
        /// </summary>
        private static void UpdateFrameElementAssignments(IVisualObject vobj, IVisualElem elem)
        {
            // Step 1: collect all visualization nodes recursively
            IVisualizationNode[] roots = FindAllVisualizationNodes(elem.DescriptionTree.TypeNodes);

            // all visualization nodes
            bool bChanged = false;
            foreach (IVisualizationNode vnode in roots)
            {
                IVisualizationNode4 vnode4 = vnode as IVisualizationNode4;
                if (vnode4 != null)
                {
                    IVisualizationNode2 newVNode = vnode4.GetDuplicateWithRecentChildren(vobj.MetaObject.ProjectHandle, vobj.MetaObject.ParentObjectGuid);

                    // go through old (imported) children and update new children accordingly.
                    foreach (object oOldChild in vnode)
                    {
                        IBasicTypeNode btnOldChild = oOldChild as IBasicTypeNode;
                        if (btnOldChild != null)
                        {
                            foreach (object oNewChild in newVNode)
                            {
                                IBasicTypeNode btnNewChild = oNewChild as IBasicTypeNode;
                                if (btnNewChild != null)
                                {
                                    if (btnNewChild.Name == btnOldChild.Name
                                        || IsSpecialSM3NodeToUpdate(btnOldChild, btnNewChild))
                                    {
                                        // do not just copy over the whole object => variants will be imported
                                        btnNewChild.Value = btnOldChild.Value;
                                        bChanged = true;
                                        // Only the first matching new child receives the imported
                                        // value.
                                        break;
                                    }
                                }
                            }
                        }                        
                    }                        
                    if (bChanged)
                    {
                        vnode4.UpdateChildren(newVNode, elem);
                    }
                }
            }
        }

        private static bool IsSpecialSM3NodeToUpdate(IBasicTypeNode btnImported, IBasicTypeNode btnNew)
        {
            System.Diagnostics.Debug.Assert(btnImported != null);
            System.Diagnostics.Debug.Assert(btnNew != null);
            // Maps an imported child named m_input_startup onto a new child named m_startup,
            // ignoring case, so its value survives the rename.
            return btnImported.Name.Equals("m_input_startup", StringComparison.OrdinalIgnoreCase)
                && btnNew.Name.Equals("m_startup", StringComparison.OrdinalIgnoreCase);
        }


        private void CheckForNecessaryLibraries(IVisualElem elem)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");

            // already found it, skip
            if (_bHaveToAddVisuDialogs)
            {
                return;
            }

            IInputEvent[] events;
            // Events are taken from IVisualElem8 when available, and from the input configuration
            // otherwise.
            IVisualElem8 elem8 = elem as IVisualElem8;
            if (elem8 != null)
                events = elem8.InputEvents;
            else
                events = elem.InputConfiguration.InputEvents;
            foreach (IInputEvent ev in events)
            {
                foreach (IInputAction act in ev.Actions)
                {
                    IInputActionReferencesVisualizations actionRefVisu = act as IInputActionReferencesVisualizations;
                    if (actionRefVisu != null && actionRefVisu.ReferencedVisuNames != null)
                    {
                        foreach (string refvisu in actionRefVisu.ReferencedVisuNames)
                        {
                            // Matches any referenced name beginning with visudialogs in any
                            // casing; null names are skipped.
                            if (refvisu != null && refvisu.ToLowerInvariant().StartsWith("visudialogs"))
                            {
                                _bHaveToAddVisuDialogs = true;
                                return;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Build the list of visualization types defined in the libraries referenced by the
        /// currently imported project.
        /// </summary>
        private void FillAvailableLibVisualizations()
        {
            // Libraries may appear in several library managers, so uniquify!
            Dictionary<string, int> dictLibNamespace2Handle = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // Because the first namespace seen wins below, managers earlier in this list decide
            // the handle, and the top-level manager placed last only fills namespaces not already
            // seen.
            List<ILibManObject> allLibMans = BuildLibraryManagerList();
            System.Diagnostics.Debug.Assert(allLibMans != null, "allLibMans != null");
            foreach (ILibManObject libman in allLibMans)
            {
                foreach (ILibManItem lmi in libman.GetAllLibraries(false))
                {
                    // Items without a namespace are ignored, and so are items whose project cannot
                    // be found (handle -1).
                    if (lmi.Namespace != null && !dictLibNamespace2Handle.ContainsKey(lmi.Namespace))
                    {
                        int nLibHandle = GetProjectHandleByLibManItem(lmi);
                        if (nLibHandle >= 0)
                        {
                            dictLibNamespace2Handle.Add(lmi.Namespace, nLibHandle);
                        }
                    }
                }
            }

            // for each library: extract all visualization types and associate with the library
            foreach (KeyValuePair<string, int> kvp in dictLibNamespace2Handle)
            {
                int nLibHandle = kvp.Value;
                string stNamespace = kvp.Key;

                foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(nLibHandle))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nLibHandle, gdObj);
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // If two libraries define a visualization with the same name, whichever is
                        // processed later overwrites the earlier namespace.
                        _dictVisuName2Namespace[mos.Name] = stNamespace;                        
                    }
                }                
            }
        }

        private int GetProjectHandleByLibManItem(ILibManItem lmi)
        {
            System.Diagnostics.Debug.Assert(lmi != null, "lmi != null");

            // The Id comes from a placeholder's effective resolution first, then from a managed
            // library, and otherwise falls back to the item name.
            string stId = GetProjectIdFromLibManItem(lmi);
            IProject prj = GetProjectById(stId);
            if (prj == null)
                return -1;
            else
                return prj.Handle;
        }

        private string GetProjectIdFromLibManItem(ILibManItem lmi)
        {
            System.Diagnostics.Debug.Assert(lmi != null, "lmi != null");

            IPlaceholderLibManItem plcHldr = lmi as IPlaceholderLibManItem;
            IManagedLibManItem managed = lmi as IManagedLibManItem;
            if (plcHldr != null && plcHldr.EffectiveResolution != null)
            {
                return plcHldr.EffectiveResolution.DisplayName;
            }
            else if (managed != null && managed.ManagedLibrary != null)
            {                
                return managed.ManagedLibrary.DisplayName;
            }
            else
            {
                return lmi.Name;
            }

        }

        private IProject GetProjectById(string stId)
        {
            foreach (IProject prj in APEnvironment.Engine.Projects.Projects)
            {
                // The first project whose Id matches, ignoring case, is returned; null means no
                // match and becomes handle -1 in the caller.
                if (String.Compare(prj.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return prj;
                }
            }
            return null;
        }
    }
}
