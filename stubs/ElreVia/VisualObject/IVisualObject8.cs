// Stand-in for the host platform: a visualization object interface.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualObject8
    {
        void BeforeSetObject(bool bCommit);

        /// <summary>The algorithm the visualization's size is taken with (0: the original, without line widths; 1: with
        /// line widths; 2: with the scroll bars' place).</summary>
        int EffectiveVisuSizeAlgorithmVersion { get; }

        /// <summary>The algorithm chosen for the visualization's size (0, 1, 2 as above).</summary>
        int VisuSizeAlgorithmVersion { get; set; }
    }
}
