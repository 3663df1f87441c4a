// Stand-in for the host platform: a field of an IP address entry was changed.
using System;

namespace _3S.ElreVia.Controls.Controls
{
    public class FieldChangedEventArgs : EventArgs
    {
    }
}
