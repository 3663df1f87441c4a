// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IElementIdsAutomaticallyCorrected
    {
        bool ElementIdsAutomaticallyCorrected { get; set; }
    }
}
