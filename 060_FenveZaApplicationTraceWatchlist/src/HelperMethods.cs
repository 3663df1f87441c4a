/*
 * Adds watch expressions to a trace watch view within per-insert and total limits, and finds or
 * opens the view to use. Single expressions go through the core overload, which activates and
 * focuses the view, then either selects an existing matching entry or appends a new one if the
 * total limit allows. The batch overload and the online-state overload both feed into that core
 * overload; the online overload first turns a local identifier into a fully qualified path. Device
 * and application prefixes are collected separately from the project.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Utilities;
    using FenveZa.Application.TraceWatchlist.Controls;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using _3S.ElreVia.OnlineUI;
    using _3S.ElreVia.Core.Views;

    public static class HelperMethods
    {
        /// <summary>
        /// Upper bound on how many expressions one batch insert adds once the user confirms.
        /// </summary>
        public const int MaxItemsPerInsert = 20;
        /// <summary>
        /// Upper bound on how many expressions a view may hold; a single insert beyond it is
        /// refused with a prompt.
        /// </summary>
        public const int MaxTotalItems = 100;

        internal static bool AddToWatch(string expression, TraceWatchView view)
        {
            return HelperMethods.AddToWatch(expression, view, true);
        }

        /// <summary>
        /// Returns true when the expression was already present or was appended, and false for
        /// blank input or a full view. exclusiveSelect is passed through to the selection calls.
        /// </summary>
        internal static bool AddToWatch(string expression, TraceWatchView view, bool exclusiveSelect)
        {
            if (!string.IsNullOrWhiteSpace(expression))
            {
                SystemInstances.Engine.Frame.ActiveView = view;
                view.Control.Focus();
                // An expression that is already watched is only selected, so this path never adds
                // duplicates to the view.
                if (!view.SelectExpression(expression, exclusiveSelect))
                {
                    var expressions = view.GetExpressions();
                    if (expressions.Length >= HelperMethods.MaxTotalItems)
                    {
                        SystemInstances.Engine.MessageService.Prompt(
                            string.Format(Properties.Resources.MaximumWatchedItemsReached, HelperMethods.MaxTotalItems),
                            PromptChoice.OK,
                            PromptResult.OK);

                        return false;
                    }

                    // Appends at the end, then selects the new entry so it becomes the current
                    // one.
                    view.InsertExpression(expressions.Length, expression);
                    view.SelectExpression(expression, exclusiveSelect);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if at least one expression was passed to the single overload, even if that
        /// overload then refused it.
        /// </summary>
        internal static bool AddToWatch(IEnumerable<string> expressions, TraceWatchView view)
        {
            if (expressions == null)
            {
                return false;
            }
            int itemsToConcatenate = HelperMethods.MaxItemsPerInsert;
            // Blank entries are dropped before counting, so they never count toward either limit.
            IEnumerable<string> expressionsToAdd =
                (((string[]) expressions).Where(s => !string.IsNullOrWhiteSpace(s))).ToArray();
            // With more than 20 non-blank expressions the user must confirm; on OK only the first
            // 20 are added, so 25 expressions give 20.
            if (expressionsToAdd.Count() > HelperMethods.MaxItemsPerInsert)
            {
                if(
                    SystemInstances.Engine.MessageService.Prompt(
                        string.Format(Properties.Resources.ErrorMonitoringLengthExceeded, HelperMethods.MaxItemsPerInsert),
                    PromptChoice.OKCancel,
                        PromptResult.Cancel) == PromptResult.Cancel)
                {
                    return false;
                }
            }
            // Room is checked assuming a full batch of 20. With 90 items already watched, 20 + 90
            // > 100, so after confirmation only 10 are taken.
            if (itemsToConcatenate + view.GetExpressions().Length > HelperMethods.MaxTotalItems)
            {
                itemsToConcatenate = HelperMethods.MaxTotalItems - view.GetExpressions().Length;
                if (
                    SystemInstances.Engine.MessageService.Prompt(
                        string.Format(Properties.Resources.PromptMonitoringLengthExceeded, HelperMethods.MaxTotalItems),
                        PromptChoice.OKCancel,
                        PromptResult.Cancel) == PromptResult.Cancel)
                {
                    return false;
                }
            }

            bool monitorableItemAdded = false;
            // Only the first added expression is selected exclusively; later ones extend the
            // selection, so the whole batch ends up selected.
            bool exclusiveSelect = true;
            foreach (var monitorableItem in expressionsToAdd.Take(itemsToConcatenate))
            {
                HelperMethods.AddToWatch(monitorableItem, view, exclusiveSelect);
                monitorableItemAdded = true;
                exclusiveSelect = false;
            }
            return monitorableItemAdded;
        }

        /// <summary>
        /// Builds a fully qualified path for an identifier used in an object and adds it to the
        /// view. Returns false if the path or the identifier cannot be resolved.
        /// </summary>
        internal static bool AddToWatch(OnlineState onlineState, IPreCompileContext preCompileContext, int projectHandle, Guid objectGuid, string expression, TraceWatchView view)
        {
            string path;
            string absolutePath;
            string absoluteAppPath;
            if (onlineState.InstancePath != null)
            {
                absolutePath = onlineState.InstancePath;
                // Keeps the first two dot-separated segments as the application path, so
                // "Dev.App.Prog" gives "Dev.App".
                absoluteAppPath = string.Join(".", absolutePath.Split('.'), 0, 2);
            }
            else
            {
                // Without an instance path, the prefix is built from object names: the
                // application's top-level ancestor, then the application, then the object. Any
                // lookup failure ends the method with false.
                try
                {
                    string objName =
                        SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)
                            .Name;
                    IMetaObjectStub mo = SystemInstances.ObjectMgr.GetMetaObjectStub(
                        SystemInstances.Engine.Projects.PrimaryProject.Handle,
                        preCompileContext.ApplicationGuid);
                    string appName = mo.Name;
                    // Follows parent links until reaching an object whose parent GUID is empty;
                    // that object's name becomes the first path segment.
                    while (mo.ParentObjectGuid != Guid.Empty)
                    {
                        mo =
                            SystemInstances.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle,
                                mo.ParentObjectGuid);
                    }
                    absolutePath = mo.Name + "." + appName + "." + objName;
                    absoluteAppPath = mo.Name + "." + appName;
                }
                catch
                {
                    return false;
                }
            }

            IIdentifierInfo[] infos = preCompileContext.GetIdentifierInfo(objectGuid, expression);
            // Only the first identifier info is used, and it must carry a signature.
            if (infos == null || (infos.Length == 0) || (infos[0].Signature == null))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(infos[0].Name))
            {
#pragma warning disable 612
                // Warning 612 flags use of an obsolete member. Non-constant variables are
                // addressed through the object's instance path; constants and entries without a
                // variable go through the application path.
                if ((infos[0].Variable != null) && !infos[0].Variable.GetFlag(VarFlag.Constant))
#pragma warning restore 612
                {
                    path = string.Format("{0}.{1}", absolutePath, infos[0].Name);
                }
                else
                {
                    path = string.Format("{0}.{1}", absoluteAppPath, infos[0].Name);
                }
            }
            else
            {
                // When the identifier has no name, the signature's original name is qualified by
                // the application path.
                path = string.Format("{0}.{1}", absoluteAppPath, infos[0].Signature.OrgName);
            }
            // The result of the inner add is not checked, so true is returned even when the view
            // was full.
            HelperMethods.AddToWatch(path, view, true);
            return true;
        }

        /// <summary>
        /// Uses the first trace watch view in the frame that is currently shown. Otherwise it opens
        /// a new view from the global watch list factory, and returns null if the opened view is
        /// not a TraceWatchView.
        /// </summary>
        internal static TraceWatchView FindTargetTraceWatchListView()
        {
            var frame = SystemInstances.Engine.Frame as IFrame9;
            if (frame != null)
            {
                foreach (var view in frame.GetViews())
                {
                    var traceWatchListView = view as TraceWatchView;
                    if (traceWatchListView != null && frame.GetVisibility(traceWatchListView) == ViewVisibility.Shown)
                    {
                        return traceWatchListView;
                    }
                }
            }
            return SystemInstances.Engine.Frame.OpenView(Guids.GlobalWatchListViewFactory1, null) as TraceWatchView;
        }

        /// <summary>
        /// Returns each distinct "device.application" pair across all devices. Devices or
        /// applications that come back null or empty are skipped, which can leave the list empty.
        /// </summary>
        internal static IList<string> LookForAllDeviceAppPrefixes()
        {
            IList<string> actList = new LList<string>();
            string[] devices = ProjectHelper.GetAllDevices();
            if ((devices != null) && (devices.Length != 0))
            {
                foreach (string dev in devices)
                {
                    string[] apps = ProjectHelper.GetAllApplications(dev);
                    if ((apps != null) && (apps.Length != 0))
                    {
                        foreach (string app in apps)
                        {
                            string prefix = dev + "." + app;
                            if (!actList.Contains(prefix))
                            {
                                actList.Add(prefix);
                            }
                        }
                    }
                }
            }
            return actList;
        }
    }
}
