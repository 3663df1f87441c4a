/*
 * Walks a control tree depth-first and collects each control of type T, the root included, listing
 * a parent before its children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    public static class ControlHelper
    {
        public static IEnumerable<T> GetChildControls<T>(ContainerControl rootParent)
            where T : Control
        {
            var retVal = new List<T>();
            EnumerateChildren(rootParent, retVal);
            return retVal;
        }

        public static void EnumerateChildren<T>(Control parent, IList<T> children)
            where T : Control
        {
            if (parent != null && parent.Controls != null)
            {
                // A matching control is still descended into, so a T nested inside another T is
                // collected too.
                if (parent is T targetChild)
                {
                    children.Add(targetChild);
                }

                foreach (var child in parent.Controls)
                {
                    EnumerateChildren((Control)child, children);
                }
            }
        }
    }
}
