/*
 * Exercises a compiled generic element as the visual editor handles it. The tests cover geometry
 * through SetRect, Offset, modify points, rotation and stretching; the property tree and property
 * setting; input events; and the application its data comes from. Most tests build a standalone
 * lamp through Lamp(), which compiles a three-member signature and initialises a new element. One
 * test instead opens the editor on two boxes and drags a corner with the host runner's mouse
 * commands to check that the resize undoes as one step.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>An element (070's GenericVisualElem) as the visual editor edits it: moved, resized, turned, its property tree, its input configuration.</summary>
    [Collection("Host")]
    public class VisualElemEditingTests
    {
        private static GenericVisualElem Lamp()
        {
            // The members are declared in this order, and the property tree test expects the same
            // order after the element name.
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_bIsotropic : BOOL; m_iX : INT;");
            var element = new GenericVisualElem();
            // A new owning GUID is enough here, because these elements never belong to a stored
            // visualization.
            element.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = Guid.NewGuid() });
            return element;
        }

        private static Rectangle Rect(GenericVisualElem element)
        {
            Rectangle rect = Rectangle.Empty;
            // Starting from Empty satisfies the ref argument's definite assignment.
            element.GetRect(ref rect, true, true);
            return rect;
        }

        [Fact]
        public void AnElementIsMovedResizedAndTurnedByItsModifyPoints()
        {
            GenericVisualElem element = Lamp();
            element.SetRect(10, 20, 100, 50);
            // Offset(5, 5) moves the corner (10, 20) to (15, 25) and keeps the size 100 by 50.
            element.Offset(5, 5);
            Assert.Equal(new Rectangle(15, 25, 100, 50), Rect(element));
            // (60, 40) lies inside x 15 to 115 and y 25 to 75; (200, 40) lies to the right of it.
            Assert.True(element.IsClicked(60, 40));
            Assert.False(element.IsClicked(200, 40));

            // Only a selected element is modified at its points: the bottom right corner is point 4.
            Assert.False(element.IsClickedToModify(115, 75));
            element.Selected = true;
            // (115, 75) is exactly the bottom right corner: 15 + 100 and 25 + 50.
            Assert.True(element.IsClickedToModify(115, 75));
            // Read after the hit test, this gives the point that test found and its location.
            element.GetModifyPoint(out int nPoint, out Point pt);
            Assert.Equal(4, nPoint);
            // Size at point 4 grows the rectangle by 20 and 10, from 100 by 50 to 120 by 60, with
            // the top left corner kept; UpdateEnd then ends the drag.
            element.ModifyPoint(nPoint, 20, 10, pt, ModifyPointAction.Size);
            element.ModifyPoint(nPoint, 0, 0, pt, ModifyPointAction.UpdateEnd);
            Assert.Equal(new Rectangle(15, 25, 120, 60), Rect(element));

            // Turned by 90° about its centre (75, 55) it stands upright.
            element.ModifyPoint(0, 90, 0, Point.Empty, ModifyPointAction.Rotate);
            // The bounds after the turn: the centre stays at (75, 55) and the size swaps to 60 by
            // 120, so x = 75 - 30 = 45 and y = 55 - 60 = -5.
            element.GetSurroundingRect(out Rectangle around);
            Assert.Equal(new Rectangle(45, -5, 60, 120), around);
            // Hit tests follow the turn: (75, 0) lies only inside the upright shape, and (20, 30)
            // only inside the unturned one.
            Assert.True(element.IsClicked(75, 0));
            Assert.False(element.IsClicked(20, 30));

            // A null constraint set is refused with an exception.
            Assert.Throws<ArgumentNullException>(() => element.SetTargetConstraints(null));
        }

        [Fact]
        public void AModifyPointDraggedInTheEditorResizesTheElementAsOneUndoStep()
        {
            var view = VisualEditorEditingTests.OpenTwoBoxes("ResizeTest", 2, out var source, out IVisualElem e1, out IVisualElem e2);
            try
            {
                ((PELTELOR.ElreVia.VisualEditor.VisualEditor)view.VisualEditor).SelectVisualElem(e2);
                // Box2 (150, 90, 60, 30): its bottom right corner dragged to 250, 150.
                Run.Run("mouse", "VisualEditor", "210", "120", "down");
                // The move in between leaves the drag open. Only the release at (250, 150) ends
                // it, so the box becomes 100 by 60 from its unchanged corner (150, 90).
                Run.Run("mouse", "VisualEditor", "230", "140");
                Run.Run("mouse", "VisualEditor", "250", "150", "up");
                Assert.Equal(new Rectangle(150, 90, 100, 60), Rect((GenericVisualElem)e2));
                // One undo returns the box to 60 by 30, so the down, move and up made a single
                // undo step.
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                Assert.Equal(new Rectangle(150, 90, 60, 30), Rect((GenericVisualElem)e2));
            }
            finally
            {
                // The editor closes with its frame, so no later frame reaches it.
                var frame = (_3S.ElreVia.Host.Frame)SystemInstances.Engine.Frame;
                // Every open view is closed before the frame is cleared.
                foreach (_3S.ElreVia.Core.Views.IView open in frame.GetViews())
                    frame.CloseView(open);
                SystemInstances.Engine.Frame = null;
                VisualEditorEditingTests.RemoveSource(source);
            }
        }

        [Fact]
        public void AnElementStretchedFromAPointHasItsPositionAndSizeScaledOnce()
        {
            GenericVisualElem element = Lamp();
            element.SetRect(40, 30, 80, 60);
            // The scaling is taken from the origin, 2 across and 0.5 down: x 40 becomes 80, width
            // 80 becomes 160, y 30 becomes 15 and height 60 becomes 30.
            element.StretchElement(Point.Empty, 2, 0.5);
            Assert.Equal(new Rectangle(80, 15, 160, 30), Rect(element));
        }

        [Fact]
        public void ThePropertyTreeShowsTheNameAndMembersAndSetsAMembersValue()
        {
            var element = new GenericVisualElem();
            // A tree asked for before the element is made is made again for its type.
            Assert.Equal(0, ((IPropertyViewNode2)element.PropertyTree).ChildCount);
            GenericVisualElem lamp = Lamp();
            IPropertyViewNode tree = lamp.PropertyTree;
            // The element name comes first, then the members in declaration order; the name's
            // value is the identifier Lamp1.
            Assert.Equal(new[] { "Element name", "m_sApplication", "m_bIsotropic", "m_iX" }, tree.Children.Select(n => n.Item.Name));
            Assert.Equal("Lamp1", tree.Children[0].Item.DataObject);

            // Children[3] is m_iX. Setting it updates both the member and the description tree's
            // third type node, index 2.
            lamp.SetPropertyValue(tree.Children[3], 42);
            Assert.Equal(42, lamp.GetVisualElemMember("m_iX").Value);
            Assert.Equal(42, ((IBasicTypeNode)lamp.DescriptionTree.TypeNodes[2]).Value);
            // Setting the name child renames the instance.
            lamp.SetPropertyValue(tree.Children[0], "Lamp2");
            Assert.Equal("Lamp2", lamp.InstanceName);
            // A node that is neither the name nor a member is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => lamp.SetPropertyValue(new _3S.ElreVia.Host.PropertyViewNode { Item = new _3S.ElreVia.Host.PropertyViewItem() }, 1));
        }

        [Fact]
        public void AnEventsInputActionsAreKeptAsCopiesAndShownInTheInputConfiguration()
        {
            GenericVisualElem lamp = Lamp();
            var action = new ExecuteCommandInputAction();
            action.CommandList.Add(new ExecuteCommandItem { Command = "NavigateURL", Parameter1 = "'https://example.org'" });
            // As the input configuration's editor hands the element an event's actions (internal to the part).
            var setInputActions = typeof(GenericVisualElem).GetMethod("SetInputActions", BindingFlags.Instance | BindingFlags.NonPublic);
            // SetInputActions and the InputEvent constructor are not public, so both are reached
            // by reflection; the constructor takes the actions and the event name.
            IInputEvent onClick = (IInputEvent)Activator.CreateInstance(typeof(GenericVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.InputEvent"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { new IInputAction[0], "OnMouseClick" }, null);
            setInputActions.Invoke(lamp, new object[] { onClick, new IInputAction[] { action } });
            // Clearing the original command list afterwards shows that the element stored its own
            // copy, because the command still reads NavigateURL below.
            action.CommandList.Clear();

            IInputEvent ev = lamp.InputConfiguration.InputEvents.Single();
            Assert.Equal("OnMouseClick", ev.EventName);
            Assert.Equal("NavigateURL", ((ExecuteCommandInputAction)ev.Actions.Single()).CommandList.Single().Command);
            // The configured input events appear as the last child of the property tree.
            IPropertyViewNode inputs = lamp.PropertyTree.Children.Last();
            Assert.Equal(new[] { "OnMouseClick" }, inputs.Children.Select(n => n.Item.Name));

            // No action left: the event is no longer configured.
            setInputActions.Invoke(lamp, new object[] { ev, new IInputAction[0] });
            // Once it has been handed an empty action list, the element lists no input events at
            // all.
            Assert.Empty(lamp.InputEvents);
        }

        [Fact]
        public void TheApplicationHoldingAnElementsDataIsTheConfiguredOneElseTheVisualizationsOwn()
        {
            GenericVisualElem lamp = Lamp();
            // Adds a second device, PLC2, with the arguments as given, and then its application
            // Other.
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC2", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC2", "Other");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            var visu = SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("PLC/App/Visu").ProjectHandle, Run.Find("PLC/App/Visu").ObjectGuid);
            var evaluator = (IApplicationConfigurationEvaluator)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("A5C89243-982C-48A0-A732-871B6E664B87"));

            // With no application configured, the evaluator returns the application that holds the
            // visualization, PLC/App.
            Assert.Equal(Run.Find("PLC/App").ObjectGuid, evaluator.GetDataContainingApplication(visu, lamp).ObjectGuid);
            var app = new NameGuidObject("Other", Guid.NewGuid());
            // The new GUID matches no object, so finding PLC2/Other below shows that the
            // application is resolved by its name.
            lamp.GetVisualElemMember("m_sApplication").Value = app;
            // The overload without the visualization returns only the configured name.
            Assert.Equal("Other", evaluator.GetDataContainingApplication(lamp));
            Assert.Equal(Run.Find("PLC2/Other").ObjectGuid, evaluator.GetDataContainingApplication(visu, lamp).ObjectGuid);
            app.Name = "Missing";
            // A name that no application has gives null.
            Assert.Null(evaluator.GetDataContainingApplication(visu, lamp));
        }
    }
}
