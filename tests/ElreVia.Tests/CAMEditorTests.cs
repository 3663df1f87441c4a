/*
 * Tests the cam editor as the host runner joins it, driving it only through host verbs, editor
 * selection, the property view, standard commands, printing, import and export commands and object
 * comparison, then checking the cam object's points, tappets and written files. AddCam creates a
 * project only when none is primary, so later tests reuse the open project and each test gives its
 * cam a distinct name. CamFile builds input files as fixed-width ASCII fields. Editors are closed
 * in finally blocks so a failed assertion leaves no editor in the frame's open views for the next
 * test in the shared "Host" collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.CAMObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Printing;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using _3S.ElreVia.PropertyView;
using HostRunner;
using PELTELOR.ElreVia.CAMEditor;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The cam editor part, joined to the host stand-in as the host runner joins it.</summary>
    [Collection("Host")]
    public class CAMEditorTests
    {
        /// <summary>
        /// Type guid the create verb uses to make a cam object; the guids after it select commands,
        /// run either through HostVerbs.RunCommand or as the editor's standard commands.
        /// </summary>
        static readonly Guid CamObject = new Guid("{fb8cb023-fd21-491a-b56e-6a4c431d7b06}");
        static readonly Guid ReadCam = new Guid("{894AA1F7-7E5B-4a72-BB74-93E5BB829D06}");
        static readonly Guid WriteCam = new Guid("{85E190B2-8534-4041-A719-185616504303}");
        static readonly Guid WriteAscii = new Guid("{18917806-7809-4176-9840-9170C61C4DB5}");
        static readonly Guid Undo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        static readonly Guid Delete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        /// <summary>
        /// Cast to the host's Frame class, which gives access to OpenViews and Close.
        /// </summary>
        static Frame Frame => (Frame)SystemInstances.Engine.Frame;

        /// <summary>A new cam in the project, its metaobject's object.</summary>
        static ICAMObject3 AddCam(string name)
        {
            // An open project is reused as it is, so only the first cam created in a session makes
            // a new project.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                Program.Run("new-project", "Cams");
            Program.Run("create", CamObject.ToString(), "-", name);
            // The created object is found by name and read through the object manager; tests check
            // the editor's changes on this returned cam, so edits must reach the same object.
            return (ICAMObject3)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, HostVerbs.FindObject(name).ObjectGuid).Object;
        }

        /// <summary>
        /// The view factory returned alongside the editor is discarded; the cast assumes a cam
        /// opens in a CAMEditor.
        /// </summary>
        static CAMEditor Open(string name) => (CAMEditor)HostVerbs.OpenEditor(name, out IEditorViewFactory _);

        /// <summary>A cam file of the given fields, each a 20 byte text.</summary>
        static string CamFile(params string[] fields)
        {
            string path = Path.GetTempFileName();
            // Each field is padded with NUL bytes to 20, so "ULINT#2" becomes 7 text bytes plus 13
            // zeros; PadRight never truncates, so a field longer than 20 would shift every field
            // after it.
            File.WriteAllBytes(path, fields.SelectMany(f => Encoding.ASCII.GetBytes(f.PadRight(20, '\0'))).ToArray());
            return path;
        }

        /// <summary>Four points (three segments), a tappet switching on in both directions and one switching off forward only.</summary>
        static string FourPointCam() => CamFile("ULINT#2", "ULINT#3", "ULINT#0", "ULINT#4", "LREAL#0.0", "LREAL#360.0", "ULINT#2",
            "LREAL#0.0", "LREAL#0.0", "LREAL#0.0", "LREAL#0.0", "LREAL#90.0", "LREAL#50.0", "LREAL#1.0", "LREAL#0.0",
            "LREAL#270.0", "LREAL#300.0", "LREAL#1.0", "LREAL#0.0", "LREAL#360.0", "LREAL#360.0", "LREAL#0.0", "LREAL#0.0",
            "DINT#1", "ULINT#0", "ULINT#0", "DINT#1", "LREAL#45.0", "DINT#0",
            "DINT#0", "ULINT#0", "ULINT#0", "DINT#2", "LREAL#180.0", "DINT#1");

        /// <summary>
        /// Returns the command's result code; the tests expect 0 even when an import fails and only
        /// reports on standard error.
        /// </summary>
        static int Run(Guid command, params string[] args) => HostVerbs.RunCommand(command, args);

        [Fact]
        public void EditorShowsTheCamAndEditsItThroughThePropertyViewWithUndo()
        {
            ICAMObject3 cam = AddCam("EditCam");
            CAMEditor editor = Open("EditCam");
            try
            {
                // Four tab pages and exactly the pointer and point toolbox items are expected for
                // a cam editor.
                Assert.Equal(4, editor.Controls.OfType<System.Windows.Forms.TabControl>().Single().TabPages.Count);
                Assert.Equal(new[] { CAMEditor.s_pointerToolBoxItem, CAMEditor.s_pointToolBoxItem }, editor.ToolBoxItems);
                var propertyView = Frame.OpenViews.OfType<_3S.ElreVia.Host.PropertyView>().Single();

                // Selecting point 1 makes the property view show that point, so its child named
                // "Y" can be set from the text "100.5".
                editor.Selection = cam.GetPoint(1);
                IPropertyViewNode y = propertyView.RootNodes.Single().Children.Single(n => n.Item.Name == "Y");
                propertyView.ChangeValues(new[] { y }, new object[] { "100.5" });
                Assert.Equal(100.5, cam.GetPoint(1).Y);

                // One property change is one undo step: after undoing it, point 1 is back at the
                // new cam's Y of 360 and nothing is left to undo.
                Assert.True(editor.CanExecuteStandardCommand(Undo));
                editor.ExecuteStandardCommand(Undo);
                Assert.Equal(360, cam.GetPoint(1).Y);
                Assert.False(editor.CanExecuteStandardCommand(Undo));
            }
            finally
            {
                Frame.Close(editor);
            }
        }

        [Fact]
        public void DeletingNeedsAPointOrTappetSelectedAndIsUndone()
        {
            ICAMObject3 cam = AddCam("DeleteCam");
            CAMEditor editor = Open("DeleteCam");
            try
            {
                // The new cam's points are X 0 and 360, so this gives 0, 180, 360; with a segment
                // selected Delete is unavailable, and deleting point 1 removes the point at 180.
                cam.InsertPoint(180, 100, 0, 0, 0);
                editor.Selection = cam.GetSegment(0);
                Assert.False(editor.CanExecuteStandardCommand(Delete));
                editor.Selection = cam.GetPoint(1);
                editor.ExecuteStandardCommand(Delete);
                Assert.Equal(2, cam.NumberOfPoints);
                // Undo must put the deleted point back at its old index, restoring the X order 0,
                // 180, 360.
                editor.ExecuteStandardCommand(Undo);
                Assert.Equal(new[] { 0.0, 180, 360 }, Enumerable.Range(0, cam.NumberOfPoints).Select(i => cam.GetPoint(i).X));
            }
            finally
            {
                Frame.Close(editor);
            }
        }

        [Fact]
        public void TheTappetDisplayGivenNoCamDropsTheTrackNumberBoxes()
        {
            ICAMObject3 cam = AddCam("TrackBoxCam");
            // One tappet track gives the tappet control two child controls; updating it with no
            // cam removes all of them.
            cam.AppendTappetTrack(1);
            CAMEditor editor = Open("TrackBoxCam");
            try
            {
                // The tappet control is found by searching every tab page for the single tappet
                // window, then taking its single tappet control.
                CAMTappetControl tappets = editor.Controls.OfType<System.Windows.Forms.TabControl>().Single().TabPages.Cast<System.Windows.Forms.TabPage>()
                    .SelectMany(p => p.Controls.OfType<CAMTappetWindow>()).Single().Controls.OfType<CAMTappetControl>().Single();
                tappets.UpdateObject(cam);
                Assert.Equal(2, tappets.Controls.Count);
                tappets.UpdateObject(null);
                Assert.Empty(tappets.Controls);
            }
            finally
            {
                Frame.Close(editor);
            }
        }

        [Fact]
        public void PrintingGivesOnePlotAPage()
        {
            AddCam("PrintCam");
            CAMEditor editor = Open("PrintCam");
            try
            {
                // Each PrintPage call draws one plot onto the 400 by 600 bitmap and returns
                // whether another page follows; the cap of 10 stops the loop if it never returns
                // false.
                IPrintPainterEx painter = ((IPrintableEx)editor).CreatePrintPainter(0, 0);
                int pages = 0;
                bool more = true;
                using (var page = new Bitmap(400, 600))
                using (Graphics g = Graphics.FromImage(page))
                    while (more && pages < 10)
                    {
                        g.Clear(Color.White);
                        more = painter.PrintPage(new PrintContext(g, new Rectangle(0, 0, 400, 600)), out int height);
                        pages++;
                        Assert.Equal(600, height);
                        // Row 60 must hold a non-white pixel on every page, showing each page drew
                        // something; a new cam prints as four pages.
                        Assert.Contains(Enumerable.Range(0, 400), x => page.GetPixel(x, 60).ToArgb() != Color.White.ToArgb());
                    }
                Assert.Equal(4, pages);
            }
            finally
            {
                Frame.Close(editor);
            }
        }

        [Fact]
        public void ImportReadsPointsAndTappetsAndRejectsAFileThatIsNoCam()
        {
            ICAMObject3 cam = AddCam("ImportCam");
            CAMEditor editor = Open("ImportCam");
            var error = new StringWriter();
            TextWriter stderr = Console.Error;
            try
            {
                // The four-point file yields X 0, 90, 270, 360, velocity 1.0 at point 2, a tappet
                // at 45 switching on in both directions on track 1 and one at 180 switching off
                // forward only on track 2.
                Assert.Equal(0, Run(ReadCam, FourPointCam()));
                Assert.Equal(new[] { 0.0, 90, 270, 360 }, Enumerable.Range(0, cam.NumberOfPoints).Select(i => cam.GetPoint(i).X));
                Assert.Equal(1.0, cam.GetPoint(2).V);
                ICAMTappet on = cam.GetTappetTrackByID(1).GetTappet(0), off = cam.GetTappetTrackByID(2).GetTappet(0);
                Assert.Equal((45.0, CAMTappetActionType.TAPPET_OVERRIDE_ON, CAMTappetActionType.TAPPET_OVERRIDE_ON), (on.X, on.PositivePass.ActionType, on.NegativePass.ActionType));
                Assert.Equal((180.0, CAMTappetActionType.TAPPET_OVERRIDE_OFF, CAMTappetActionType.NONE), (off.X, off.PositivePass.ActionType, off.NegativePass.ActionType));
                // The slave value at master 270 is the imported point's Y of 300.
                Assert.Equal(300, cam.CalcSlaveValue(270));

                // Standard error is captured so the failed import's message can be checked; the
                // finally block restores it before closing the editor.
                Console.SetError(error);
                string text = Path.GetTempFileName();
                File.WriteAllText(text, "0;0\n360;360\n");
                // A semicolon text file is no cam file: the command still returns 0, reports the
                // failure and leaves the four imported points untouched.
                Assert.Equal(0, Run(ReadCam, text));
                Assert.Contains("Import not successful", error.ToString());
                Assert.Equal(4, cam.NumberOfPoints);
                Assert.Throws<BatchTooManyArgumentsException>(() => new ReadCamFileCommand().ExecuteBatch(new[] { text, text }));
            }
            finally
            {
                Console.SetError(stderr);
                Frame.Close(editor);
            }
        }

        [Fact]
        public void ReadingChecksTheCurveAndPointCountsAndSkipsNoFieldInAVersion1Header()
        {
            var helper = new ASCIICAMhelper();
            ICAMObject3 cam = AddCam("HeaderCam");
            // The first two headers are rejected while the third, whose first field is 1, is
            // accepted; its header is one field shorter, and reading it without skipping a field
            // puts master start 10, end 100 and point 1 at Y 50.
            Assert.False(helper.ReadCamFile(cam, CamFile("ULINT#2", "ULINT#2", "ULINT#0", "ULINT#2", "LREAL#0.0", "LREAL#100.0", "ULINT#0")));
            Assert.False(helper.ReadCamFile(cam, CamFile("ULINT#2", "ULINT#3", "ULINT#0", "ULINT#0", "LREAL#0.0", "LREAL#100.0", "ULINT#0")));
            Assert.True(helper.ReadCamFile(cam, CamFile("ULINT#1", "ULINT#3", "ULINT#2", "LREAL#10.0", "LREAL#100.0", "ULINT#0",
                "LREAL#10.0", "LREAL#5.0", "LREAL#0.0", "LREAL#0.0", "LREAL#100.0", "LREAL#50.0", "LREAL#0.0", "LREAL#0.0")));
            Assert.Equal((10.0, 100.0, 50.0), (cam.Dimension.dMasterStart, cam.Dimension.dMasterEnd, cam.GetPoint(1).Y));
        }

        [Fact]
        public void ATappetSwitchingEachWayDifferentlyReadsBackAsOneTappet()
        {
            var helper = new ASCIICAMhelper();
            ICAMObject3 source = AddCam("TappetSourceCam"), target = AddCam("TappetTargetCam");
            source.AppendTappetTrack(1);
            source.GetTappetTrackByID(1).InsertTappet(45);
            // The tappet switches on forward and off backward; writing and reading must keep it as
            // one tappet on track 1 with both actions.
            ICAMTappet tappet = source.GetTappetTrackByID(1).GetTappet(0);
            tappet.PositivePass.ActionType = CAMTappetActionType.TAPPET_OVERRIDE_ON;
            tappet.NegativePass.ActionType = CAMTappetActionType.TAPPET_OVERRIDE_OFF;
            string file = Path.GetTempFileName();
            Assert.True(helper.WriteCamFile(source, file));

            Assert.True(helper.ReadCamFile(target, file));
            ICAMTappetTrack track = target.GetTappetTrackByID(1);
            Assert.Equal(1, track.NumberOfTappets);
            Assert.Equal((CAMTappetActionType.TAPPET_OVERRIDE_ON, CAMTappetActionType.TAPPET_OVERRIDE_OFF),
                (track.GetTappet(0).PositivePass.ActionType, track.GetTappet(0).NegativePass.ActionType));
        }

        [Fact]
        public void ExportWritesACamFileThatReadsBackAndSamplesTheCamAsText()
        {
            ICAMObject3 cam = AddCam("ExportCam");
            CAMEditor editor = Open("ExportCam");
            try
            {
                string source = FourPointCam(), target = Path.GetTempFileName(), text = Path.GetTempFileName();
                Run(ReadCam, source);
                // Writing right after reading must reproduce the source file byte for byte, so
                // every field survives the round trip.
                Assert.Equal(0, Run(WriteCam, target));
                Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(target));

                // Five samples over 0 to 360 fall every 90; the value at 180 is 175, halfway
                // between 50 at 90 and 300 at 270, and each line is written as "LREAL#x; LREAL#y".
                Assert.Equal(0, Run(WriteAscii, text, "5"));
                Assert.Equal(new[] { "LREAL#0.0; LREAL#0.0", "LREAL#90.0; LREAL#50.0", "LREAL#180.0; LREAL#175.0", "LREAL#270.0; LREAL#300.0", "LREAL#360.0; LREAL#360.0" },
                    File.ReadAllLines(text));

                // Min and Max are inclusive bounds, so 1 and 100001 both throw when set.
                var dialog = new NumberPointsDialog { Min = 2, Max = 100000 };
                Assert.Throws<ArgumentOutOfRangeException>(() => dialog.Value = 1);
                Assert.Throws<ArgumentOutOfRangeException>(() => dialog.Value = 100001);
                Assert.Throws<BatchTooManyArgumentsException>(() => new WriteASCIICamCommand().ExecuteBatch(new[] { text, "5", "x" }));
            }
            finally
            {
                Frame.Close(editor);
            }
        }

        [Fact]
        public void CompareShowsTheDifferencesAndAcceptingMakesTheLeftCamLikeTheRight()
        {
            ICAMObject3 left = AddCam("LeftCam"), right = AddCam("RightCam");
            // The two cams differ in slave end (400 against 360), a point at 180 and track 3 with
            // a tappet at 90.
            left.Dimension.dSlaveEnd = 400;
            right.InsertPoint(180, 100, 1, 0, 0);
            right.AppendTappetTrack(3);
            right.GetTappetTrackByID(3).InsertTappet(90);

            var viewer = HostVerbs.Compare("LeftCam", "RightCam");
            Assert.True(viewer.Differences.Count() > 3);
            // Accepting everything takes 7 differences; Finish(true) applies them to the left cam,
            // after which a fresh comparison finds none.
            Assert.Equal(7, viewer.AcceptAll());
            viewer.Finish(true);

            Assert.Empty(HostVerbs.Compare("LeftCam", "RightCam").Differences);
            Assert.Equal((3, 360.0, 90.0), (left.NumberOfPoints, left.Dimension.dSlaveEnd, left.GetTappetTrackByID(3).GetTappet(0).X));
        }

        [Fact]
        public void OneAcceptTakesChangedAndRemovedSegmentsAndARenumberedTappetTrack()
        {
            ICAMObject3 left = AddCam("LeftCam2"), right = AddCam("RightCam2");
            // Left has points at 90, 180 and 270 plus track 1 with tappets at 10 and 20; right has
            // different Y values at 90 and 270, no point at 180, and track 2 with tappets at 10
            // and 40.
            left.InsertPoint(90, 100, 1, 0, 0);
            left.InsertPoint(180, 200, 1, 0, 0);
            left.InsertPoint(270, 300, 1, 0, 0);
            left.AppendTappetTrack(1);
            left.GetTappetTrackByID(1).InsertTappet(10);
            left.GetTappetTrackByID(1).InsertTappet(20);
            right.InsertPoint(90, 120, 1, 0, 0);
            right.InsertPoint(270, 280, 1, 0, 0);
            right.AppendTappetTrack(2);
            right.GetTappetTrackByID(2).InsertTappet(10);
            right.GetTappetTrackByID(2).InsertTappet(40);

            var viewer = HostVerbs.Compare("LeftCam2", "RightCam2");
            viewer.AcceptAll();
            viewer.Finish(true);

            Assert.Empty(HostVerbs.Compare("LeftCam2", "RightCam2").Differences);
            // After the one accept the left cam's tappets are found under track ID 2, at X 10 and
            // 40.
            Assert.Equal(new[] { 10.0, 40.0 }, new[] { 0, 1 }.Select(i => left.GetTappetTrackByID(2).GetTappet(i).X));
        }

        [Fact]
        public void AxisLabelsOfValuesBelowZeroStayBesideTheAxis()
        {
            ICAMObject3 cam = AddCam("FallingCam");
            // A point at 240 with Y -300 and velocity -1 makes the velocity plot drop below zero.
            cam.InsertPoint(240, -300, -1, 0, 0);
            CAMEditor editor = Open("FallingCam");
            try
            {
                IPrintPainterEx painter = ((IPrintableEx)editor).CreatePrintPainter(0, 0);
                using (var page = new Bitmap(400, 600))
                using (Graphics g = Graphics.FromImage(page))
                {
                    // The second page is the velocity, which falls below zero.
                    for (int i = 0; i < 2; i++)
                    {
                        g.Clear(Color.White);
                        painter.PrintPage(new PrintContext(g, new Rectangle(0, 0, 400, 600)), out int _);
                    }
                    // A pixel counts as dark below brightness 0.3, which separates axis lines from
                    // white background and light curve colors.
                    Func<int, int, bool> dark = (x, y) => page.GetPixel(x, y).GetBrightness() < 0.3;
                    // The Y axis is the darkest column; its tick marks reach to its left.
                    int axis = Enumerable.Range(0, 400).OrderByDescending(x => Enumerable.Range(0, 600).Count(y => dark(x, y))).First();
                    // More than three dark pixels two columns left of the axis means marks were
                    // drawn beside it, to its left.
                    Assert.True(Enumerable.Range(0, 600).Count(y => dark(axis - 2, y)) > 3);
                }
            }
            finally
            {
                Frame.Close(editor);
            }
        }
    }
}
