/*
 * Supplies the message category registered for the ICTMessageCategory system interface. It takes
 * its display text from the MessageCategoryName resource and gives no icon, so the category is
 * shown by name only.
 */
using _3S.ElreVia.Core.Components;
using System.Drawing;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Messages
{
    [TypeGuid("{30CFCE97-8CA8-430e-AD23-B56E0955BC2C}")]
    [SystemInterface("FenveZa.MachineControlStudio.Common.ElreviaTypes.ICTMessageCategory")]
    public class CTMessageCategory : ICTMessageCategory
    {
        #region IMessageCategory Members

        public string Text
        {
            get { return Resources.MessageCategoryName; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }
}
