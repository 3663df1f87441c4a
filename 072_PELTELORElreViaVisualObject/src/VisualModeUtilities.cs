/*
 * Decides from the object tree whether an application's visualization runs internally and which
 * display variants it has. Entry points accept a meta object, a stub, or a project handle plus
 * application guid. A visual or visual manager object is mapped to its parent guid, an application
 * to its own guid, and any other type gives false or NoDisplay. From the application guid the
 * visual manager stub is found, and its child visualization clients that are not excluded from
 * build are scanned. Compiler version flags choose the test: newer ones check client types, older
 * ones load each client, and the oldest read the manager's view settings.
 */
using System;
using System.Diagnostics;

using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Some common methods for internal and target visualization modes high-level language code needs.
    /// </summary>
    static class VisualModeUtilities
    {
        /// <summary>
        /// Query if the given IMetaObject belongs to an application with "Internal Visualization" mode checked.
        /// </summary>
        public static bool IsVisualizationUsedInInternalMode(IMetaObject mo)
        {
            if (mo == null)
                throw new ArgumentNullException("mo");
            // Visual objects and visual managers sit directly under their application, so their
            // parent guid is used; an application uses its own guid.
            bool bLookUpObjectParent = (mo.Object is IVisualObject) || (mo.Object is IVisualManagerObject);
            if (!bLookUpObjectParent && !(mo.Object is IApplicationObject))
                return false;

            Guid gdApplication = bLookUpObjectParent ? mo.ParentObjectGuid : mo.ObjectGuid;
            // An object without a parent has an empty parent guid and is treated as not internal.
            if (gdApplication == Guid.Empty)
                return false;

            return IsChildVisualizationUsedInInternalMode(mo.ProjectHandle, gdApplication, VisualizationModeIgnoreItems.Nothing);
        }

        /// <summary>
        /// Query if the given IMetaObjectStub belongs to an application with "Internal Visualization" mode checked. Use this method if you only have IMetaObjectStub for the
        /// object to check. Creating MetaObjectStub does not load the underlying object into memory, so this method is faster than the overload taking an IMetaObject
        /// if you are not interested into the object itself.
        /// </summary>
        public static bool IsVisualizationUsedInInternalMode(IMetaObjectStub mos)
        {
            // A null ignore set is replaced with VisualizationModeIgnoreItems.Nothing by the
            // overload.
            return IsVisualizationUsedInInternalMode(mos, null);
        }

        /// <summary>
        /// Query if the given IMetaObjectStub belongs to an application with "Internal Visualization" mode checked.
        /// </summary>
        public static bool IsVisualizationUsedInInternalMode(IMetaObjectStub mos, VisualizationModeIgnoreItems ignoreItems)
        {
            if (mos == null)
                throw new ArgumentNullException("mos");
            // Same mapping as the IMetaObject overload, but decided on the stub's ObjectType, so
            // the object itself is not loaded.
            bool bLookUpObjectParent = typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) || typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType);
            if (!bLookUpObjectParent && !typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                return false;

            Guid gdApplication = bLookUpObjectParent ? mos.ParentObjectGuid : mos.ObjectGuid;
            if (gdApplication == Guid.Empty)
                return false;

            // Callers may pass null to ignore nothing.
            if (ignoreItems == null)
                ignoreItems = VisualizationModeIgnoreItems.Nothing;

            return IsChildVisualizationUsedInInternalMode(mos.ProjectHandle, gdApplication, ignoreItems);
        }

        /// <summary>
        /// Assume the given child visualization belongs to an application. Returns true if internal visu is checked for the whole application.
        /// </summary>
        private static bool IsChildVisualizationUsedInInternalMode(int nProjectHandle, Guid gdApplication, VisualizationModeIgnoreItems ignoreItems)
        {
            Debug.Assert(ignoreItems != null);

            // Without a visual manager there is no internal visualization.
            IMetaObjectStub mosVisu = Utilities.FindAccordingVisualManagerStub(nProjectHandle, gdApplication);
            if (mosVisu == null)
                return false;

            // Starts as internal and turns false at the first build-included client that needs a
            // target; so a manager with no such clients, or no clients at all, counts as internal.
            if (CodeGeneration.CompilerVersions.GE_V33_2_0)
            {
                // determine with current model
                bool bInternalVisualization = true;
                foreach (Guid gdSub in mosVisu.SubObjectGuids)
                {
                    IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSub);
                    if (typeof(IVisualizationClientObject).IsAssignableFrom(mosSub.ObjectType))
                    {
                        // The client named by the ignore set is matched by guid and skipped, so
                        // the result is computed as though that one client were absent.
                        if (   ignoreItems.MetaObjectStubToIgnore == null 
                            || ignoreItems.MetaObjectStubToIgnore.ObjectGuid != mosSub.ObjectGuid)
                        {
                            if (!Utilities.IsExcludedFromBuild(mosSub))
                            {
                                // Under the newer flag the decision rests on the client type
                                // alone: target, web or remote target clients each make the
                                // visualization non-internal.
                                if (CodeGeneration.CompilerVersions.GE_V35_3_60)
                                {
                                    if (typeof(ITargetVisualizationObject).IsAssignableFrom(mosSub.ObjectType)
                                        || typeof(IWebVisualizationObject).IsAssignableFrom(mosSub.ObjectType)
                                        || typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(mosSub.ObjectType))
                                    {
                                        // a target visualization client object without serverside is a visualization needed on target
                                        bInternalVisualization = false;
                                        // The first matching client decides the result, so the
                                        // scan stops.
                                        break;
                                    }
                                }
                                else
                                {
                                    // Under the older flag each client object is loaded and asked
                                    // whether it requires a downloaded visualization.
                                    IMetaObject mo10 = APEnvironment.ObjectMgr.GetObjectToRead(
                                        mosSub.ProjectHandle, mosSub.ObjectGuid);
                                    IVisualizationClientObject visuClient = mo10.Object as IVisualizationClientObject;
                                    if (visuClient.RequiresDownloadedVisualization)
                                    {
                                        bInternalVisualization = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return bInternalVisualization;
            }
            else
            {
                // determine with old model
                IVisualManagerViewSettings2 vs2 = Utilities.FindAccordingVisualManager(nProjectHandle, gdApplication).ViewSettings as IVisualManagerViewSettings2;
                // Settings that do not implement IVisualManagerViewSettings2 are treated as not
                // internal.
                if (vs2 == null)
                    return false;

                return vs2.InternalVisualization;
            }
        }

        internal static EDisplayVariant GetDisplayVariants(IMetaObjectStub mos)
        {
            // A null stub, or a type that is neither visual, visual manager nor application,
            // yields NoDisplay.
            EDisplayVariant display = EDisplayVariant.NoDisplay;
            if (mos != null)
            {
                Guid app = Guid.Empty;
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType)
                        || typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
                {
                    app = mos.ParentObjectGuid;
                }
                else if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    app = mos.ObjectGuid;
                }
                // An empty guid, such as a visual object with no parent, also yields NoDisplay.
                if (Guid.Empty.Equals(app) == false)
                {
                    display = GetDisplayVariants(mos.ProjectHandle, app);
                }
            }
            return display;
        }

        internal static EDisplayVariant GetDisplayVariants(int nProjectHandle, Guid gdApplication)
        {
            // Variants are OR-combined over all build-included clients; e.g. a target client plus
            // a web client gives TargetDisplay | WebDisplay.
            EDisplayVariant display = EDisplayVariant.NoDisplay;
            IMetaObjectStub mosVisu = Utilities.FindAccordingVisualManagerStub(nProjectHandle, gdApplication);
            if (mosVisu != null)
            {
                foreach (Guid gdSub in mosVisu.SubObjectGuids)
                {
                    IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSub);
                    if (typeof(IVisualizationClientObject).IsAssignableFrom(mosSub.ObjectType))
                    {
                        if (!Utilities.IsExcludedFromBuild(mosSub))
                        {
                            // The if/else order means a type implementing several of these
                            // interfaces is counted only once, under the first test it passes,
                            // with target checked first.
                            if (typeof(ITargetVisualizationObject).IsAssignableFrom(mosSub.ObjectType)
                                || typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(mosSub.ObjectType))
                            {
                                display |= EDisplayVariant.TargetDisplay;
                            }
                            else if (typeof(IWebVisualizationObject).IsAssignableFrom(mosSub.ObjectType))
                            {
                                display |= EDisplayVariant.WebDisplay;
                            }
                            else if (typeof(IHMIVisualizationObject).IsAssignableFrom(mosSub.ObjectType))
                            {
                                display |= EDisplayVariant.HMIDisplay;
                            }
                        }
                    }
                }
                // InternalDisplay is added only when no client variant was found; e.g. a manager
                // with no build-included clients gets InternalDisplay under the newer flag path,
                // because that internal check starts true.
                if (EDisplayVariant.NoDisplay == display
                    && IsChildVisualizationUsedInInternalMode(nProjectHandle, gdApplication, VisualizationModeIgnoreItems.Nothing))
                {
                    display |= EDisplayVariant.InternalDisplay;
                }
            }
            return display;
        }
    }
}
