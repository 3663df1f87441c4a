// Stand-in for the host platform: an additional check of an element's values, which the element's description names
// ("<check>;<path 1>;<path 2>[;<check type>]") and the visualization's checks run.
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualElemAdditionalCheck
    {
        void Initialize(string CheckInformation, IVisualElem elem, IVisualObject visObj);

        /// <summary>The message the check found; null where all is well.</summary>
        IMessage Check();
    }
}
