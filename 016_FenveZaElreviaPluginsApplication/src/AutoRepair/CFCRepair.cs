/*
 * Removes CFC connections that lack a source or destination pin from every POU with a CFC
 * implementation in the project. When asked, the set is narrowed to POUs that have error or fatal
 * error messages in the precompile message category, matched by object GUID. For each POU with
 * broken connections, the object is opened for modification, the connections are removed from the
 * editable copy, and the object is written back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ElreVia
using _3S.ElreVia;
using _3S.ElreVia.CFCObject;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Application.Views; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.POUObject;
using System.Windows.Forms;

using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.AutoRepair
{
    public static class CFCRepair
    {
        /// <summary>
        /// Repairs/fixes broken CFC PIN connections
        /// </summary>
        /// <param name="chkPousWithPrecompileErrorsOnly">If true, then will only operate on CFCs have errors after precompile</param>
        public static void RepairCFCPinConnections(bool chkPousWithPrecompileErrorsOnly = false)
        {
            // A deferred query: the Count call and each later enumeration run the project-wide
            // search again.
            var allCFCs = ProjectHelper.FindAllObjects<IPOUObject>().Where(p => p.Implementation is ICFCImplementationObject);
            if (allCFCs != null && allCFCs.Count() > 0)
            {
                if (chkPousWithPrecompileErrorsOnly)
                {
                    var curCompilationMsgs = APEnvironment.MessageStorage.GetMessages(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.PreCompileMessageCategory));
                    List<Guid> errIds = new List<Guid>();
                    if (curCompilationMsgs != null)
                    {
                        foreach (IMessage msg in curCompilationMsgs)
                        {
                            // Warnings and lower severities are ignored, so only POUs with errors
                            // or fatal errors stay in the set.
                            if (msg.Severity == Severity.Error || msg.Severity == Severity.FatalError)
                            {
                                if (!errIds.Contains(msg.ObjectGuid))
                                    errIds.Add(msg.ObjectGuid);
                            }
                        }
                    }
                    //re-assign collection, limited to POUs with errors after precompile only
                    allCFCs = allCFCs.Where( p => errIds.Contains(p.MetaObject.ObjectGuid));
                }
                foreach (IPOUObject curCFCPou in allCFCs)
                {
                    var cfcPouImp = (curCFCPou.Implementation as ICFCImplementationObject);
                    // A null Items collection yields null here, and that POU is skipped.
                    IEnumerable<ICFCConnection> conns = cfcPouImp.Items?.OfType<ICFCConnection>();
                    if (conns != null && conns.Count() > 0)
                    {
                        // Broken connections are collected into a separate list first, so Items is
                        // not changed while it is being enumerated.
                        List<ICFCConnection> brokenConns = new List<ICFCConnection>();
                        foreach (ICFCConnection curConn in conns)
                        {
                            // A connection counts as broken when either of its two endpoint pins
                            // is null.
                            if (curConn.SourcePin == null || curConn.DestinationPin == null)
                            {
                                brokenConns.Add(curConn);
                            }
                        }
                        if (brokenConns.Count() > 0)
                        {
                            IMetaObject wmo = null;
                            try
                            {
                                // Removal happens on the object returned for modification; the POU
                                // enumerated above is only read.
                                wmo = APEnvironment.ObjectMgr.GetObjectToModify(curCFCPou.MetaObject);
                                if (wmo?.Object is IPOUObject objectBeingModified)
                                {
                                    if (objectBeingModified.Implementation is ICFCImplementationObject implObjBeingModified)
                                    {
                                        foreach (var curConnToDel in brokenConns)
                                        {
                                            implObjBeingModified.Items.Remove(curConnToDel);
                                        }
                                    }
                                }

                            }
                            finally
                            {
                                // Running in finally writes back the modified object even if a
                                // removal throws, but only while it is still checked out for
                                // modification.
                                if (wmo != null && wmo.IsToModify)
                                    APEnvironment.ObjectMgr.SetObject(wmo, true, null);
                            }
                        }
                    }
                }
            }
        }
    }
}
