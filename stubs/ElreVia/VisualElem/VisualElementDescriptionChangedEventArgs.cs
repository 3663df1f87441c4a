// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElementDescriptionChangedEventArgs : EventArgs
    {
        public VisualElementDescriptionChangedEventArgs()
        {
        }

        public VisualElementDescriptionChangedEventArgs(bool bOnlyValuesChanged)
        {
            OnlyValuesChanged = bOnlyValuesChanged;
        }

        public bool OnlyValuesChanged { get; }
    }
}
