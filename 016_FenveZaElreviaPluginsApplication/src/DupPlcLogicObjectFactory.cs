/*
 * Factory for the PLC logic wrapper, with descriptive members forwarded to the standard PLC logic
 * factory. AcceptsParentObject returns false for every parent, but Create still builds
 * DupPlcLogicObject instances. After an object is created, ObjectCreated adds one application
 * child to it.
 */
using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PlcLogicObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;

using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [TypeGuidAttribute("{9EEC40A7-AA6E-4be0-80D5-6FC872F1CD84}")]
    public class DupPlcLogicObjectFactory : IObjectFactory
    {
        #region Backup Object

        private static IObjectFactory BaseObjectFactory => SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.PlcLogicObjectFactory);

        #endregion

        #region IObjectFactory
        public Guid Namespace => BaseObjectFactory.Namespace;

        public string Name => BaseObjectFactory.Name;

        public string Description => BaseObjectFactory.Description;

        public Icon SmallIcon => BaseObjectFactory.SmallIcon;

        public Icon LargeIcon => BaseObjectFactory.LargeIcon;

        public Control WizardPage => BaseObjectFactory.WizardPage;

        public Control ObjectNameControl => BaseObjectFactory.ObjectNameControl;

        public string ObjectBaseName => BaseObjectFactory.ObjectBaseName;

        public IObject Create()
        {
            return new DupPlcLogicObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // Returns early if the new object already has a child of an IApplicationObject type,
            // so repeated calls for the same object do not add a second application.
            IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
            if (metaObject != null)
            {
                foreach (Guid childGuid in metaObject.SubObjectGuids)
                {
                    IMetaObjectStub childObject = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
                    if (childObject != null)
                    {
                        if (typeof(IApplicationObject).IsAssignableFrom(childObject.ObjectType))
                            return;
                    }
                }
            }            
            // The application is created through the component manager from its registered GUID
            // rather than with new. It is then added under the new object with a fresh GUID and
            // the name Application.
            IApplicationObject appObject =
                ComponentManager.Singleton.CreateInstance<IApplicationObject>(ObjectGuids.Mcs.DupApplicationObject);
            SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), appObject, "Application", -1);
            return;
        }

        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public Type ObjectType => typeof(DupPlcLogicObject);

        public Type[] EmbeddedObjectTypes => BaseObjectFactory.EmbeddedObjectTypes;

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Returns false for every parent.
            return false;
        }

        #endregion
    }
}
