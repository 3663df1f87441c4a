/*
 * Reusable WinForms controls are built in code and driven directly through their public members
 * and inner TextBoxes. The controls covered are a clock task item validated against a task
 * definition, a four-part IP box, a sampling scope, a rotating label, an image button, a search
 * box, a spinner, a colour scheme and a control-tree helper. Paint renders a control into a
 * bitmap, and the label and scope tests rely on that to run the code that resizes the label and
 * rescales the scope. The IP box test shows a form so that focus changes actually happen;
 * Application.DoEvents then lets the resulting events run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Common.CustomControls;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.DralaTia;
using FenveZa.ElreVia.DralaTia.WinForms;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>
    /// The reusable controls of 020, made and used the way the parts that hold them do (under Xvfb).
    /// Its WPF pieces (TrapezoidDiagram, WindowHelper, Win32WindowAdapter, FocusAttacher) only compile here.
    /// </summary>
    [Collection("Host")]
    public class DralaTiaControlsTests
    {
        /// <summary>
        /// One object serves both as the task definition and as its interval definition, which is
        /// why Task() points IntervalDefinition back at the object itself.
        /// </summary>
        class TaskDefinition : ICTTaskDefinition, ICTTaskIntervalDefinition
        {
            public KindOfTask KindOfTask { get; set; }
            public CTKindOfTask CTKindOfTask { get; set; }
            public ICTTaskIntervalDefinition IntervalDefinition { get; set; }
            public string InternalName { get; set; }
            public string DefaultName { get; set; }
            public string Description { get; set; }
            public int MaximumNumberOfPous { get; set; }
            public string Priority { get; set; }
            public string MemoryAreaName { get; set; }
            public string DefaultMemoryAreaName { get; set; }
            public List<string> PositionIntervalList { get; set; }
            public string Minimum { get; set; }
            public string Maximum { get; set; }
            public string Default { get; set; }
            public string Resolution { get; set; }
        }

        static TaskDefinition Task(CTKindOfTask kind, string name, params string[] positions)
        {
            // Every task gets a default of 2 ms, limits of 1 to 8 ms, and a resolution of 250 µs.
            // The listed positions only matter for position tasks.
            var t = new TaskDefinition { CTKindOfTask = kind, DefaultName = name, Default = "t#2ms", Minimum = "t#1ms", Maximum = "t#8ms", Resolution = "t#250us", PositionIntervalList = positions.ToList() };
            t.IntervalDefinition = t;
            return t;
        }

        static Bitmap Paint(Control control)
        {
            // Math.Max keeps each side at least 1 pixel, because a Bitmap cannot have a zero width
            // or height.
            var bitmap = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return bitmap;
        }

        [Fact]
        public void ClockTaskItemChecksTheIntervalAgainstTheTaskLimits()
        {
            var item = new ClockTaskItem(Task(CTKindOfTask.Clock, "Clock2"));
            TextBox box = item.Controls.OfType<TextBox>().Single();
            int changes = 0;
            item.IsValidChanged += (s, e) => changes++;
            Assert.True(item.IsValid);
            // The expected value 2 matches the trailing digit of "Clock2"; the "Cyclic3" item
            // below gives 3.
            Assert.Equal(2, item.ListPosition);

            // "t#1100us" is 4.4 steps of 250 µs. "t#9ms" is above the 8 ms maximum. "t#500us" is
            // below the 1 ms minimum. "20ms" has no t# prefix and would also exceed the maximum.
            foreach (string bad in new[] { "t#1100us", "t#9ms", "t#500us", "20ms" })
            {
                box.Text = bad;
                Assert.False(item.IsValid, bad);
            }
            Assert.Null(item.Interval);
            // 1 s is far above the 8 ms maximum, so this value is rejected whatever the case of
            // its prefix.
            box.Text = "T#1s";
            Assert.False(item.IsValid);

            // 7 ms 750 µs is 7750 µs, which is inside the limits and exactly 31 steps of 250 µs.
            box.Text = "t#7ms750us";
            Assert.True(item.IsValid);
            Assert.Equal(7750, item.Interval.TotalMicroseconds());
            // There were six text assignments in all: four bad values, T#1s and the valid value.
            // Six events show the event fires on every edit, not only when IsValid flips.
            Assert.Equal(6, changes);

            // A limit the definition cannot give stops the item.
            var broken = Task(CTKindOfTask.Clock, "Clock1");
            // "8" has no t# form, so the limit cannot be read, and the constructor refuses the
            // definition.
            broken.Maximum = "8";
            Assert.Throws<ArgumentException>(() => new ClockTaskItem(broken));
        }

        [Fact]
        public void ClockTaskItemTakesOnlyListedPositionIntervalsAndUserTasksStartAt20ms()
        {
            var position = new ClockTaskItem(Task(CTKindOfTask.Position, "Position1", "1000", "2000"));
            TextBox box = position.Controls.OfType<TextBox>().Single();
            // 1500 µs lies inside the limits and is a multiple of the resolution, but it is not
            // one of the listed positions 1000 and 2000.
            box.Text = "t#1500us";
            Assert.False(position.IsValid);
            box.Text = "t#1ms";
            Assert.True(position.IsValid);

            // An event task has no limits: any time goes.
            var other = new ClockTaskItem(Task(CTKindOfTask.Event, "Event1"));
            other.Controls.OfType<TextBox>().Single().Text = "t#1us";
            Assert.True(other.IsValid);

            // A user task is built from its name alone. It has no definition, and its interval
            // starts at 20 ms.
            var user = new ClockTaskItem("Cyclic3");
            Assert.Equal("t#20ms", user.Interval.ToString());
            Assert.Equal(3, user.ListPosition);
            Assert.Null(user.TaskDefinition);
            box = user.Controls.OfType<TextBox>().Single();
            box.Text = "t#52us";
            Assert.False(user.IsValid);
            box.Text = "t#45us";
            Assert.False(user.IsValid);
            box.Text = "t#55us";
            Assert.True(user.IsValid);
            Assert.Throws<ArgumentNullException>(() => new ClockTaskItem(""));
        }

        [Fact]
        public void IpInputBoxReadsAndWritesTheAddressAndClampsAPartWhenItLosesFocus()
        {
            // The form is shown so that Focus works and a part loses focus the way it does for a
            // user.
            using (var form = new Form())
            {
                var box = new IpInputBox();
                form.Controls.Add(box);
                form.Show();
                // 3232235777 = 192·16777216 + 168·65536 + 1·256 + 1, which is the address
                // 192.168.1.1.
                box.SetCtrlIpFromDecimal(3232235777m);
                Assert.Equal("192.168.1.1", box.InputIPAddress.ToString());
                Assert.Equal(3232235777m, box.GetDecimalAddress);

                // Sorting by TabIndex puts the four part boxes in octet order, most significant
                // first.
                TextBox[] parts = box.Controls.OfType<TextBox>().OrderBy(t => t.TabIndex).ToArray();
                parts[3].Focus();
                Application.DoEvents();
                int changes = 0;
                box.IPChanged += (s, e) => changes++;
                // 300 is out of range and stays as typed until focus moves. Then it is clamped to
                // 255, and IPChanged is raised once.
                parts[3].Text = "300";
                parts[2].Focus();
                Application.DoEvents();
                Assert.Equal("192.168.1.255", box.InputIPAddress.ToString());
                Assert.Equal(1, changes);

                // While a part is empty, the address is null and its decimal value is 0. When
                // focus leaves, the empty part becomes 0.
                parts[2].Text = "";
                Assert.Null(box.InputIPAddress);
                Assert.Equal(0m, box.GetDecimalAddress);
                parts[1].Focus();
                Application.DoEvents();
                Assert.Equal("192.168.0.255", box.InputIPAddress.ToString());
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void IpInputBoxReadsAZeroPaddedPartAsADecimalNumber()
        {
            using (var box = new IpInputBox())
            {
                TextBox[] parts = box.Controls.OfType<TextBox>().OrderBy(t => t.TabIndex).ToArray();
                parts[0].Text = "192";
                parts[1].Text = "168";
                // Leading zeros do not make the parts octal: "001" reads as 1 and "010" as 10.
                parts[2].Text = "001";
                parts[3].Text = "010";
                Assert.Equal("192.168.1.10", box.InputIPAddress.ToString());
            }
        }

        [Fact]
        public void ScopeSamplesTheValueAndScalesByItsMode()
        {
            // The scope samples Value every 10 ms. In Latch mode the bounds only widen to the
            // values seen, so a maximum set by hand is ignored and stays 0.
            using (var scope = new Scope { Width = 200, Height = 80, SampleInterval = 10, ScaleMode = ScopeScaleMode.Latch })
            {
                scope.MaximumValue = 100;
                Assert.Equal(0, scope.MaximumValue);
                scope.Start();
                scope.Value = 7;
                // Each 150 ms pause spans several sampling intervals, so both 7 and -3 get sampled
                // before Stop.
                Thread.Sleep(150);
                scope.Value = -3;
                Thread.Sleep(150);
                scope.Stop();
                Assert.Equal(7, scope.MaximumValue);
                Assert.Equal(-3, scope.MinimumValue);

                // Fixed scale keeps what is set; ScaleFromZero follows the visible values and keeps zero.
                scope.ScaleMode = ScopeScaleMode.None;
                scope.MaximumValue = 50;
                scope.MinimumValue = -20;
                Assert.Equal(50, scope.MaximumValue);
                scope.ScaleMode = ScopeScaleMode.ScaleFromZero;
                // In ScaleFromZero mode the bounds are recomputed while painting. That replaces
                // the 50 and -20 set by hand with the sampled 7 and -3.
                Paint(scope).Dispose();
                Assert.Equal(7, scope.MaximumValue);
                Assert.Equal(-3, scope.MinimumValue);

                // Clear drops the samples and resets both bounds to 0.
                scope.Clear();
                Assert.Equal(0, scope.MaximumValue);
                Assert.Equal(0, scope.MinimumValue);
            }
        }

        [Fact]
        public void RotatableLabelSizesItselfToItsRotatedText()
        {
            using (var panel = new Panel { Width = 300, Height = 300 })
            {
                // AutoSize is off, yet painting still resizes the label to fit its text.
                var label = new RotatableLabel { Text = "Velocity", AutoSize = false };
                panel.Controls.Add(label);
                Paint(label).Dispose();
                Size flat = label.Size;
                Assert.True(flat.Width > flat.Height);

                label.RotateAngle = -90;
                Paint(label).Dispose();
                Size upright = label.Size;
                // At -90 degrees the width and height swap, allowing one pixel of rounding.
                Assert.InRange(upright.Width, flat.Height - 1, flat.Height);
                Assert.InRange(upright.Height, flat.Width - 1, flat.Width);

                // 630 degrees is 360 + 270, which is the same turn as -90, so the size must match
                // the upright one exactly.
                label.RotateAngle = 630;
                Paint(label).Dispose();
                Assert.Equal(upright, label.Size);
            }
        }

        [Fact]
        public void MetroImageButtonDrawsItsIconInItsColoursAndKeepsTheBuiltInIcons()
        {
            var icon = new Bitmap(4, 4);
            using (var g = Graphics.FromImage(icon))
            {
                g.Clear(Color.White);
                // The icon's left half (columns 0 and 1) is black and its right half is white.
                // That lets one pixel from each half be checked after painting.
                g.FillRectangle(Brushes.Black, 0, 0, 2, 4);
            }
            using (var button = new MetroImageButton { Width = 4, Height = 4, BackColor = Color.Blue, ForeColor = Color.Red, Image = icon })
            using (Bitmap painted = Paint(button))
            {
                // Black takes ForeColor (within the last of 256 steps), white BackColor.
                Color black = painted.GetPixel(0, 1);
                Assert.True(black.R >= 254 && black.G == 0 && black.B <= 1, black.ToString());
                Assert.Equal(Color.Blue.ToArgb(), painted.GetPixel(3, 1).ToArgb());

                // A built-in style replaces the custom image, so Image reads null.
                button.Style = MetroImageButtonStyle.Close;
                Assert.Null(button.Image);
                button.Image = icon;
                button.Style = MetroImageButtonStyle.Custom;
                // Under the Custom style the button keeps a new 16×16 image of its own instead of
                // the 4×4 bitmap it was given.
                Assert.NotSame(icon, button.Image);
                Assert.Equal(new Size(16, 16), button.Image.Size);
            }
        }

        class HoverButton : MetroImageButton
        {
            /// <summary>
            /// This exposes the protected OnMouseEnter, so the hover state can be entered without a
            /// real mouse.
            /// </summary>
            public void Enter() => OnMouseEnter(EventArgs.Empty);
        }

        [Fact]
        public void MetroImageButtonTakesItsDefaultHoverColoursWhenTheMouseIsOverIt()
        {
            var icon = new Bitmap(4, 4);
            using (var g = Graphics.FromImage(icon))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 2, 4);
            }
            using (var button = new HoverButton { Width = 4, Height = 4, Image = icon })
            {
                button.Enter();
                using (Bitmap painted = Paint(button))
                {
                    // White takes the hover background (white), black the hover foreground (orange).
                    Assert.Equal(Color.White.ToArgb(), painted.GetPixel(3, 1).ToArgb());
                    Assert.Equal(Color.FromArgb(241, 143, 49).ToArgb(), painted.GetPixel(0, 1).ToArgb());
                }
            }
        }

        [Fact]
        public void SearchBoxShowsItsPlaceholderUntilASearchBegins()
        {
            // DefaultText is the placeholder. It is shown in the inner box while Text stays "".
            using (var search = new SearchBox { DefaultText = "Search components" })
            {
                TextBox inner = search.Controls.OfType<TextBox>().Single();
                var seen = new List<string>();
                int left = 0;
                search.TextChanged += (s, e) => seen.Add(search.Text);
                search.Leave += (s, e) => left++;
                Assert.Equal("Search components", inner.Text);
                Assert.Equal("", search.Text);

                search.Text = "axis";
                Assert.Equal("axis", search.Text);
                Assert.Equal(new[] { "axis" }, seen);

                // EndSearch(false) clears the text, brings the placeholder back and raises Leave
                // once. It raises no TextChanged, which is why seen still holds one entry.
                search.EndSearch(false);
                Assert.Equal("", search.Text);
                Assert.Equal("Search components", inner.Text);
                Assert.Equal(1, left);
                Assert.Single(seen);

                // A disabled box shows no placeholder.
                search.Enabled = false;
                Assert.Equal("", inner.Text);
            }
        }

        [Fact]
        public void MetroProgressSpinnerTurnsItsRingsUntilStoppedAndResetPointsThemUp()
        {
            using (var spinner = new MetroProgressSpinner())
            {
                // The backward ring leaves Speed unset. The assertions expect it to stand at minus
                // half the forward ring's angle, so it turns half as fast as the Speed 2 ring and
                // in the other direction.
                var forward = new MetroProgressSpinnerRing { Angle = 0, Speed = 2 };
                var backward = new MetroProgressSpinnerRing { Angle = 0, Backwards = true, Value = 30 };
                spinner.Rings.Add(forward);
                spinner.Rings.Add(backward);
                // Pumping messages for 300 ms lets the spinner's ticks run on this thread. The
                // forward angle is expected to be a positive multiple of 12.
                var until = DateTime.Now.AddMilliseconds(300);
                while (DateTime.Now < until)
                    Application.DoEvents();
                spinner.Stop();
                Assert.True(forward.Angle > 0 && forward.Angle % 12 == 0, forward.Angle.ToString());
                Assert.Equal(-forward.Angle / 2, backward.Angle);
                Paint(spinner).Dispose();

                // Reset points every ring at 270 degrees and sets its Value back to 0.
                spinner.Reset();
                Assert.Equal(270, backward.Angle);
                Assert.Equal(0, backward.Value);
            }
        }

        [Fact]
        public void ColorSchemeWrapsItsColourListsAndNegativeIndicesAreTransparent()
        {
            // The chart colours repeat every 13 indices, so 2 and 15 match while 2 and 14 differ.
            // The graph colours repeat every 5, so 2 and 7 match. Any negative index gives
            // Transparent.
            Assert.Equal(ColorScheme.GetChartColor(2), ColorScheme.GetChartColor(15));
            Assert.NotEqual(ColorScheme.GetChartColor(2), ColorScheme.GetChartColor(14));
            Assert.Equal(ColorScheme.GetGraphColor(2), ColorScheme.GetGraphColor(7));
            Assert.Equal(Color.Transparent, ColorScheme.GetChartColor(-1));
            Assert.Equal(Color.Transparent, ColorScheme.GetGraphColor(-5));
        }

        [Fact]
        public void ControlHelperCollectsControlsOfATypeParentFirst()
        {
            using (var form = new Form { Name = "root" })
            {
                var outer = new Panel { Name = "outer" };
                var inner = new Panel { Name = "inner" };
                outer.Controls.Add(inner);
                inner.Controls.Add(new TextBox());
                form.Controls.Add(outer);
                form.Controls.Add(new Panel { Name = "second" });
                // Controls come back depth first, each parent before its children. The TextBox is
                // skipped because it is not a Panel.
                Assert.Equal(new[] { "outer", "inner", "second" }, ControlHelper.GetChildControls<Panel>(form).Select(p => p.Name));
                // A Form is a ScrollableControl, so the root itself comes first. The TextBox is
                // still left out because it is not one.
                Assert.Equal(new[] { "root", "outer", "inner", "second" }, ControlHelper.GetChildControls<ScrollableControl>(form).Select(p => p.Name));
            }
        }
    }
}
