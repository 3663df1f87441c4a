/*
 * Declares diff contracts for input actions and XY charts. They are an override that can take over
 * single and block acceptance in a diff snippet provider, a node that exposes such an override,
 * and a provider of an XY chart properties packet. That provider also exposes the packet's left
 * and right node pair and its generic content provider.
 */
using System.Collections.Generic;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    internal interface IInputActionDiffBehaviourOverride
    {
        bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);

        bool AcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);

        bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);

        /// <summary>
        /// Unlike AcceptSingle, this yields one bool for each affected node pair instead of a
        /// single result.
        /// </summary>
        IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);
    }

    internal interface IInputActionDiffBehaviourOverrideNode
    {
        IInputActionDiffBehaviourOverride BehaviourOverride { get; }
    }

    public interface IXYChartPacketDiffContentProvider
    {
        IXYChartPropertiesPacket Packet { get; }

        IDiffGenericNodePair LeftRightNodes { get; }

        IXYChartPacketDiffGenericContentProvider DiffGenericContentProvider { get; }
    }
}
