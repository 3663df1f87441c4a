/*
 * Offers the alarm template wizard page only when the primary project's top-level library manager
 * lists an item named "#AC_ModuleBase"; otherwise the page is null.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal abstract class AlarmConfigurationTemplateObjectFactory : AlarmConfigurationChildObjectFactory
    {
        public override System.Windows.Forms.Control WizardPage
        {
            get
            {
                int iPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                List<IObject> objs = APEnvironment.ObjectMgrUtilities.GetAllObjects(iPrimaryProject, typeof(ILibManObject), Guid.Empty);

                ILibManObject libMan = null;
                // The first library manager whose parent GUID is empty, one at the top of the
                // project tree, is used; library managers nested under other objects are ignored.
                if (null != objs)
                {
                    foreach (IObject obj in objs)
                    {
                        if (obj.MetaObject.ParentObjectGuid.Equals(Guid.Empty))
                        {
                            libMan = (ILibManObject)obj;
                            break;
                        }
                    }
                }

                bool bModuleBaseFound = false;
                if (null != libMan)
                {
                    int iLength = libMan.Count;
                    // Stops at the first item whose name equals the text exactly, case included.
                    for (int nIndex = 0; nIndex < iLength && !bModuleBaseFound; nIndex++)
                    {
                        ILibManItem item = libMan[nIndex];
                        if ("#AC_ModuleBase".Equals(item.Name))
                        {
                            bModuleBaseFound = true;
                        }
                    }
                }

                // Evaluated on every read, so adding or removing that library item changes the
                // result the next time the page is requested.
                return bModuleBaseFound ? base.WizardPage : null;
            }
        }
    }
}
