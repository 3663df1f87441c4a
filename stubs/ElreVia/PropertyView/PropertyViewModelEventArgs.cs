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
            Values = values;
        }

        public IPropertyViewNode[] Nodes { get; }

        public object[] Values { get; }
    }
}
