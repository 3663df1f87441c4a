using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Base of the factories of the objects below an alarm configuration: a wizard page with the
    /// object's name, and creation in batch mode like in the dialog.
    /// </summary>
    internal abstract class AlarmConfigurationChildObjectFactory
    {
        private AlarmConfigurationWizardPage _wizard;

        public virtual Control WizardPage => _wizard ?? (_wizard = new AlarmConfigurationWizardPage());

        public virtual Control ObjectNameControl => _wizard?.ObjectNameControl;

        public virtual Icon SmallIcon => null;

        public Icon LargeIcon => SmallIcon;

        public Type[] EmbeddedObjectTypes => null;

        public abstract IObject Create();

        /// <summary>As in the dialog: the page is made first (the factory reads it), then the object.</summary>
        public IObject Create(string[] stBatchArguments)
        {
            _ = WizardPage;
            return Create();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public bool AcceptsParentObject(IObject parentObject) => AlarmCommon.AcceptsParentObject(parentObject);
    }
}
