// Stand-in for the host platform: one version of the ObjectFactory interface: a wizard page for the parent chosen.
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectFactory3 : IObjectFactory
    {
        Control GetWizardPage(int nProjectHandle, Guid parentObjectGuid);
    }
}
