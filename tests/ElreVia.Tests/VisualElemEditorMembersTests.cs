/*
 * Covers element members that the editor and renderers call beyond plain geometry: collecting
 * nested sub-elements, applying several property changes at once, temporary texts, and the
 * rotation transformation. Lamps() compiles one shared signature and initialises one element for
 * each name given.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>What the visual editor and its renderers ask of an element (070's GenericVisualElem).</summary>
    [Collection("Host")]
    public class VisualElemEditorMembersTests
    {
        private static GenericVisualElem[] Lamps(params string[] names)
        {
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_iX : INT;");
            return names.Select(name =>
            {
                var element = new GenericVisualElem();
                element.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = name, OwningObjectGuid = Guid.NewGuid() });
                return element;
            }).ToArray();
        }

        [Fact]
        public void AllSubElementsOfAGroupReachIntoTheGroupsItHolds()
        {
            GenericVisualElem[] e = Lamps("Outer", "A", "Inner", "B", "C");
            e[2].NestedElements = new IVisualElem[] { e[3], e[4] };
            e[0].NestedElements = new IVisualElem[] { e[1], e[2] };

            // Sub-elements are collected depth first: Outer's A and Inner come before Inner's B
            // and C. A leaf such as B yields nothing.
            Assert.Equal(new[] { "A", "Inner", "B", "C" }, e[0].GetAllSubElements().Select(s => s.InstanceName));
            Assert.Equal(new[] { "B", "C" }, e[2].GetAllSubElements().Select(s => s.InstanceName));
            Assert.Empty(e[3].GetAllSubElements());
        }

        [Fact]
        public void ChangedPropertiesGiveTheValuesShownBeforeAndATemporaryTextStaysUntilForcedAway()
        {
            GenericVisualElem lamp = Lamps("Lamp1")[0];
            IPropertyViewNode tree = lamp.PropertyTree;
            // Children 0 and 1 are the name and m_iX; the returned list holds their values from
            // before the change, Lamp1 and 0.
            ArrayList old = lamp.PropertiesChanged(new[] { tree.Children[0], tree.Children[1] }, new ArrayList { "Lamp2", 42 });
            Assert.Equal(new object[] { "Lamp1", 0 }, old.Cast<object>());
            Assert.Equal(new object[] { "Lamp2", 42 }, new[] { lamp.InstanceName, lamp.GetVisualElemMember("m_iX").Value });

            // Gives the lamp the text Go, the value that comes back below once the temporary text
            // is forced away.
            lamp.GetVisualElemMember(VisualElemMember.TEXT, true, "Go");
            lamp.SetTemporaryText("$URL$Go$a$b$", false);
            Assert.Equal("$URL$Go$a$b$", lamp.Text);
            // An empty temporary text without force keeps the temporary text; only the forced call
            // restores Go.
            lamp.SetTemporaryText("", false);
            Assert.Equal("$URL$Go$a$b$", lamp.Text);
            lamp.SetTemporaryText("", true);
            Assert.Equal("Go", lamp.Text);

            // Turned by 90° about its centre (60, 45), the top left corner comes to the top right.
            lamp.SetRect(10, 20, 100, 50);
            lamp.UpdateCenter();
            // A fresh transformation after UpdateCenter is not yet a rotation.
            Assert.False(lamp.Transformation.IsRotation);
            lamp.ModifyPoint(0, 90, 0, Point.Empty, ModifyPointAction.Rotate);
            var corner = new Point(10, 20);
            // The corner (10, 20) lies at (-50, -25) from the centre; turned by 90° it lies at
            // (25, -50), which is (85, -5).
            lamp.Transformation.RotatePoint(ref corner);
            Assert.True(lamp.Transformation.IsRotation);
            Assert.Equal(new Point(85, -5), corner);
        }
    }
}
