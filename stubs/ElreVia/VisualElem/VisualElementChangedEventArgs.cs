// Stand-in for the host platform: an element changed.
using System;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElementChangedEventArgs : EventArgs
    {
    }
}
