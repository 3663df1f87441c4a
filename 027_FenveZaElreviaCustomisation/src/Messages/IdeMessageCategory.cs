/*
 * Supplies a message category whose display text comes from the IdeMessageCategory resource string
 * and which has no icon.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using FenveZa.Elrevia.Customisation.Properties;
using System.Drawing;

namespace FenveZa.Elrevia.Customisation.Messages
{
    [TypeGuid("{B0ACDE07-CD41-48EC-9A96-6C1D1302B936}")]
    public class IdeMessageCategory : IMessageCategory
    {
        #region constants and members

        public string Text => Resources.IdeMessageCategory;

        public Icon Icon => null;
        #endregion constants and members
    }
}
