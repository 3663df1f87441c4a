// Stand-in for the host platform: the properties the user changed and their new values (text for a
// REAL, the index of the choice for an ENUM).
using System;

namespace _3S.ElreVia.PropertyView
{
    public class PropertyViewModelEventArgs : EventArgs
    {
        public PropertyViewModelEventArgs(IPropertyViewNode[] nodes, object[] values)
        {
            Nodes = nodes;
            Values = new System.Collections.ArrayList(values ?? new object[0]);
        }

        public IPropertyViewNode[] Nodes { get; }

        public System.Collections.ArrayList Values { get; }

        public PropertyViewModelEventArgs(IPropertyViewNode[] nodes, System.Collections.ArrayList values)
        {
            Nodes = nodes;
            Values = values ?? new System.Collections.ArrayList();
        }

        /// <summary>The change is one of many in a row (e.g. while a value is dragged): the editor skips its slow updates.</summary>
        public bool ImmediateUpdate { get; set; }
    }
}
