/*
 * Responds to changes of a bar's orientation. An int value of 0 means horizontal. The handler then
 * shows the running-direction node for that orientation and hides the other one by removing or
 * adding Visible=false on the first node found under m_Bar's type node for each attribute. It
 * reports the change as handled only when the value is an int and m_Bar holds a type node. Replace
 * does nothing.
 */
using System;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Bardisplay
{
	[TypeGuid("{7642D8F5-A03B-449b-B584-4B4713EF82B6}")]
	internal sealed class OrientationComplexPropertyChangeListener : IComplexPropertyChangeListener
	{
		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
		{
			bool bHandled = false;
			if (currentValue is int)
			{
				// Any value other than 0 counts as vertical.
				bool bHorizontal = (int)currentValue == 0;
				IVisualElemMember barMember = visualElemMemberProvider.GetVisualElemMember("m_Bar", false, null);
				if (barMember != null && barMember.Value is ITypeNode)
				{
					ITypeNode barNode = (ITypeNode)barMember.Value;
					TypeNodeAttributes attributes;

					ITypeNode[] nodes = Utilities.FindTypeNodesByAttribute(barNode, "RunningDirectionHorizontal");
					if (nodes != null && nodes.Length != 0)
					{
						attributes = nodes[0].Attributes as TypeNodeAttributes;
						if (bHorizontal)
							attributes.RemoveAttribute("Visible");
						else
							attributes.AddAttribute("Visible", "false");
					}

					nodes = Utilities.FindTypeNodesByAttribute(barNode, "RunningDirectionVertical");
					if (nodes != null && nodes.Length != 0)
					{
						attributes = nodes[0].Attributes as TypeNodeAttributes;
						if (bHorizontal)
							attributes.AddAttribute("Visible", "false");
						else
							attributes.RemoveAttribute("Visible");
					}
					// Reported as handled even when neither running-direction node was found.
					bHandled = true;
				}
			}
			return bHandled;
		}

		public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
		}
	}
}
