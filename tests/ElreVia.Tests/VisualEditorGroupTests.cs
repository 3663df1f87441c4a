/*
 * Checks, with real GenericVisualElem objects, that replacing a group's nested elements releases
 * the ones dropped, and that the editor's group test tells a strict group apart from any element
 * with children. Element builds each element from an init data object that carries only a type
 * name. IsGroupElement reaches the editor assembly's non-public static helper by reflection, so
 * the test stops with a null reference if that helper's name or parameter list changes.
 */
using System;
using System.Reflection;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The group membership that the visual editor's group actions rest on: 070's element holding nested
    /// elements, and 069's test of which elements count as groups.</summary>
    [Collection("Host")]
    public class VisualEditorGroupTests
    {
        /// <summary>
        /// Every member but TypeName returns null, empty or false, so each element is set up from
        /// its type name alone, which also serves as its identifier.
        /// </summary>
        private class InitData : IVisualElemInitData2
        {
            public string TypeName { get; set; }
            public ISignature Signature => null;
            public string Identifier => TypeName;
            public Guid OwningObjectGuid => Guid.Empty;
            public bool InitByDefault => false;
            public ISubElementType SubElementType => null;
        }

        private static GenericVisualElem Element(string stTypeName)
        {
            var element = new GenericVisualElem();
            element.Init(new InitData { TypeName = stTypeName });
            return element;
        }

        private static bool IsGroupElement(IVisualElem elem, bool bGroupCommandOnly)
        {
            // The lookup needs the exact parameter types (IVisualElem, bool) to select the
            // overload.
            MethodInfo method = typeof(PELTELOR.ElreVia.VisualEditor.VisuState).Assembly.GetType("PELTELOR.ElreVia.VisualEditor.Utilities")
                .GetMethod("IsGroupElement", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IVisualElem), typeof(bool) }, null);
            return (bool)method.Invoke(null, new object[] { elem, bGroupCommandOnly });
        }

        [Fact]
        public void AnElementTakenOutOfAGroupNoLongerNamesItAndOnlyTheGroupCommandsGroupCountsStrictly()
        {
            GenericVisualElem group = Element("VisuFbGroup"), box = Element("VisuFbGroupBox");
            GenericVisualElem a = Element("VisuFbRectangle"), b = Element("VisuFbEllipse");

            group.SetNestedElements(new IVisualElem[] { a, b });
            Assert.Same(group, a.NestedElementParent);
            // Replacing the list with only b must clear a's parent link and keep b's.
            group.SetNestedElements(new IVisualElem[] { b });
            Assert.Null(a.NestedElementParent);
            Assert.Same(group, b.NestedElementParent);

            // Box now holds a, so the asserts below expect box to count as a group only in the
            // loose test. Element a has no children of its own, so it fails even the loose test.
            box.SetNestedElements(new IVisualElem[] { a });
            Assert.True(IsGroupElement(group, true));
            Assert.False(IsGroupElement(box, true));
            Assert.True(IsGroupElement(box, false));
            Assert.False(IsGroupElement(a, false));
        }
    }
}
