/*
 * Supplies the resource-backed text and description of the command category that groups the
 * getting-started guide command.
 */
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using System;


using ElreVia = global::_3S.ElreVia;

namespace FenveZa.Elrevia.Customisation.Commands
{
    [TypeGuidAttribute("{5742E05F-F1DF-4F5C-93E7-6D734B4EFEA0}")]
    internal class GettingStartedCommandCategory : ICommandCategory
    {
        #region ICommandCategory Members

        public string Description
        {
            get { return global::FenveZa.Elrevia.Customisation.Properties.Resources.GettingStartedCommandCategory_Description; }
        }

        public static Guid Guid
        {
            get
            {
                // Reads the GUID from this type's own TypeGuidAttribute on every call, so it
                // always equals the attribute value declared above.
                return ((TypeGuidAttribute)typeof(GettingStartedCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        public string Text
        {
            get { return global::FenveZa.Elrevia.Customisation.Properties.Resources.GettingStartedCommandCategory_Text; }
        }

        #endregion ICommandCategory Members
    }
}
