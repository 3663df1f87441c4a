/*
 * Factory the project uses to offer and build LinkNetwork objects. It lets a network be added only
 * at top level and only while the primary project holds fewer than MaxNetworkObjects networks. It
 * also supplies names, icons and a wizard page for the new-object UI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Properties;

namespace FenveZa.OfflineCyclicData.Networks
{
    [TypeGuid("{05EECE60-E7A6-478B-B238-9D5F6F8C080C}")]
    [StorageVersion("1.3.90.4")]
    class LinkNetworkFactory : IObjectFactory
    {
        /// <summary>
        /// At most one link network per project.
        /// </summary>
        private const int MaxNetworkObjects = 1;
        NewNetworkWizardControl _wizard = new NewNetworkWizardControl();

        public LinkNetworkFactory()
        {
            // The wizard's name label is set to the factory name at construction.
            _wizard.NameLabel.Text = this.Name;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Both conditions must hold: top level, and room for another network in the primary
            // project.
            return parentObject == null && CanAddNewNetwork();
        }

        /// <summary>
        /// Counts every object in the primary project whose type implements ILinkNetwork. With none
        /// present, 0 &lt; 1 allows one; with one present, adding is refused. No primary project
        /// also refuses.
        /// </summary>
        private static bool CanAddNewNetwork()
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                var guids = SystemInstances.ObjectMgr.GetAllObjects(project.Handle);
                int count = 0;
                foreach (var g in guids)
                {
                    var meta = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, g);
                    if (typeof(ILinkNetwork).IsAssignableFrom(meta.ObjectType))
                        count++;
                }
                return count < MaxNetworkObjects;
            }
            return false;
        }

        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored; batch creation builds the same empty network.
            return Create();
        }

        public IObject Create()
        {
            return new LinkNetwork();
        }

        public string Description
        {
            get { return CommonResources.RealtimeNetworkDescription; }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            // A new Icon is built from the resource on every get.
            get { return new Icon(CommonResources.Synchronise, 32, 32); }
        }

        public string Name
        {
            get { return CommonResources.RealtimeNetworkName; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string ObjectBaseName
        {
            get { return CommonResources.RealtimeNetworkName; }
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public Control ObjectNameControl
        {
            get { return _wizard.NameLabel; }
        }

        public Type ObjectType
        {
            get { return typeof(LinkNetwork); }
        }

        public Icon SmallIcon
        {
            get { return new Icon(CommonResources.Synchronise, 16, 16); }
        }

        public Control WizardPage
        {
            get { return _wizard; }
        }
    }
}
