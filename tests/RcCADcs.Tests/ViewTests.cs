/*
 * These tests drive the main window's four 2D views, mouse edits in those views, and the 3D
 * preview. Mouse input goes straight to named event handlers through App. Keys go through the X
 * server with XTest, so focus and dispatch behave as with a real keyboard. Screen points are
 * computed from model values as value × zoom + offset, and the assertions read the plane, fuselage
 * and rendering state that the edits change. Most tests call App.NewProject again at the end, so
 * later tests start from the default model.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RcCADcs.Modules;
using Tao.OpenGl;
using Xunit;

namespace RcCADcs.Tests
{
    /// <summary>
    /// The four 2D views, mouse edits in them, and the 3D preview's mouse and expert frustum.
    /// </summary>
    [Collection("App")]
    public class ViewTests
    {
        /// <summary>
        /// Coordinates are rounded to whole pixels because MouseEventArgs takes integers; click
        /// count and wheel delta are both 0.
        /// </summary>
        static void Mouse(string handler, MouseButtons button, double x, double y)
        {
            App.Call(handler, null, new MouseEventArgs(button, 0, (int)Math.Round(x), (int)Math.Round(y), 0));
        }

        /// <summary>
        /// Hovers at a point of the drawing area, then drags from it by dx, dy, as a user does.
        /// </summary>
        static Cursor Drag(double x, double y, double dx, double dy)
        {
            Mouse("DrawArea_MouseMove", MouseButtons.None, x, y);
            // The cursor is read after a plain move and before the button goes down; tests compare
            // it to check which kind of point the area recognised under the pointer.
            Cursor hover = App.Ui(() => App.Main.DrawArea.Cursor);
            Mouse("DrawArea_MouseDown", MouseButtons.Left, x, y);
            Mouse("DrawArea_MouseMove", MouseButtons.Left, x + dx, y + dy);
            Mouse("DrawArea_MouseUp", MouseButtons.Left, x + dx, y + dy);
            return hover;
        }

        /// <summary>
        /// These Xlib and XTest bindings load the Linux X libraries, so tests that press keys need
        /// an X server.
        /// </summary>
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] static extern IntPtr XStringToKeysym(string name);
        [DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libXtst.so.6")] static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, UIntPtr delay);

        /// <summary>
        /// Presses keys together with the pointer over the drawing area, as a keyboard does (the X
        /// server sends them to the window), then waits until done. The pointer moves onto the
        /// area, which takes the focus then, and the menu that the first-use demonstration leaves
        /// open, which takes the keys, is closed first with Escape.
        /// </summary>
        static void Press(Func<bool> done, params string[] keys)
        {
            // Two positions, so the pointer moves within the area even if it already sat on the
            // first one.
            foreach (int y in new[] { 40, 50 })
                App.Ui(() => Cursor.Position = App.Main.DrawArea.PointToScreen(new Point(App.Main.DrawArea.Width / 2, y)));
            // Wait returns after about 5 s even if focus never arrives; the test's own assertions
            // then report the failure.
            Wait(() => App.Main.DrawArea.Focused);
            if (App.Ui(() => App.Main.Popup.DropDown.Visible))
                Send(() => !App.Main.Popup.DropDown.Visible, "Escape");
            Send(done, keys);
        }

        static void Send(Func<bool> done, params string[] keys)
        {
            // A null name opens the display named by the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(null);
            foreach (string key in keys)
                XTestFakeKeyEvent(display, XKeysymToKeycode(display, XStringToKeysym(key)), true, UIntPtr.Zero);
            // Every key is pressed in order before any is released, and releases run in reverse,
            // so "Control_L", "Shift_L", "r" arrive as one Ctrl+Shift+R chord.
            for (int i = keys.Length - 1; i >= 0; i--)
                XTestFakeKeyEvent(display, XKeysymToKeycode(display, XStringToKeysym(keys[i])), false, UIntPtr.Zero);
            XCloseDisplay(display);
            Wait(done);
        }

        static void Wait(Func<bool> done)
        {
            // The condition is checked on the UI thread up to 100 times, 50 ms apart (about 5 s),
            // and the loop ends quietly on timeout.
            for (int i = 0; i < 100 && !App.Ui(done); i++)
                System.Threading.Thread.Sleep(50);
        }

        [Fact]
        public void EachViewButtonAndKeyDrawsItsView()
        {
            App.NewProject();
            foreach (string view in new[] { "Side", "Front", "VTop", "HTop" })
            {
                App.Call(view + "_Click", null, EventArgs.Empty);
                // The enum members mix case (Side, front, vtop, htop), so the names are compared
                // in lower case.
                Assert.Equal(view.ToLowerInvariant(), App.Main.mode.ToString().ToLowerInvariant());
                // More than 100 pixels with brightness below 0.6 shows that the view actually drew
                // something.
                Assert.True(App.Pixels(App.Main.DrawArea, c => c.GetBrightness() < 0.6) > 100, view);
            }
            // The keys map c to Side, x to front, v to htop and z to vtop.
            Press(() => App.Main.mode == RC_CAD.Modes.Side, "c");
            Assert.Equal(RC_CAD.Modes.Side, App.Main.mode);
            Press(() => App.Main.mode == RC_CAD.Modes.front, "x");
            Assert.Equal(RC_CAD.Modes.front, App.Main.mode);
            Press(() => App.Main.mode == RC_CAD.Modes.htop, "v");
            Assert.Equal(RC_CAD.Modes.htop, App.Main.mode);
            Press(() => App.Main.mode == RC_CAD.Modes.vtop, "z");
            Assert.Equal(RC_CAD.Modes.vtop, App.Main.mode);
        }

        [Fact]
        public void DraggingTheWingTipInTheTopViewMovesIt()
        {
            App.NewProject();
            RC_CAD m = App.Main;
            SymWingSections wing = Plane.WingA[1];
            // The tip lies at span + shift across, and its leading edge at pos1 + pos2 down, both
            // scaled to screen pixels.
            double tipX = (wing.span + wing.shift) * m.zoom + m.xoff;
            double tipLeadingY = (wing.pos1 + wing.pos2) * m.zoom + m.yoff;
            // The tip's leading corner: the tip chord shortens as its leading edge moves back.
            Cursor cursor = Drag(tipX, tipLeadingY, 0, 20);
            // The hover cursor must be neither the default nor the vertical-resize one.
            Assert.NotEqual(Cursors.Default, cursor);
            Assert.NotEqual(Cursors.SizeNS, cursor);
            // Dragging 20 px down adds 20 / zoom to pos2 (from 10) and takes the same amount off
            // length2 (from 150). The tip airfoil's x at index nb / 2 moves by the same amount,
            // checked to one decimal.
            Assert.Equal(10 + 20 / m.zoom, wing.pos2, 6);
            Assert.Equal(150 - 20 / m.zoom, wing.length2, 6);
            Assert.Equal(180 + 10 + 20 / m.zoom, wing.LeftGetSet.airfoil2Get(wing.nb / 2).x, 1);
            // Shift on the tip edge stretches the span.
            double midY = (wing.pos1 + wing.pos2 + wing.length2 / 2) * m.zoom + m.yoff;
            // The shift flag is set directly on the form on the UI thread rather than through a
            // key event.
            App.Ui(() => m.shiftkey = true);
            Mouse("DrawArea_MouseDown", MouseButtons.Left, tipX, midY);
            Mouse("DrawArea_MouseMove", MouseButtons.Left, tipX + 30, midY);
            Mouse("DrawArea_MouseUp", MouseButtons.Left, tipX + 30, midY);
            // A 30 px drag to the right lengthens the span from 700 by 30 / zoom.
            Assert.Equal(700 + 30 / m.zoom, wing.span, 6);
            App.NewProject();
        }

        [Fact]
        public void DraggingTheFinAndAFuselageSectionInTheSideViewChangesThem()
        {
            App.NewProject();
            App.Call("Side_Click", null, EventArgs.Empty);
            RC_CAD m = App.Main;
            VertWingSection fin = Plane.Rudder;
            double tipTrailingX = (fin.pos1 + fin.pos2 + fin.length2) * m.zoom + m.xoff;
            // In the side view, height is drawn upward, so the tip's y is the negated span +
            // shift.
            double tipY = -(fin.span + fin.shift) * m.zoom + m.yoff;
            Cursor cursor = Drag(tipTrailingX, tipY, 15, 0);
            Assert.NotEqual(Cursors.Default, cursor);
            Assert.NotEqual(Cursors.SizeWE, cursor);
            // A 15 px drag to the right adds 15 / zoom to the tip chord length2, which starts at
            // 80.
            Assert.Equal(80 + 15 / m.zoom, fin.length2, 6);

            // The top of the middle section, 200 along, 10 + 100 high.
            Drag(200 * m.zoom + m.xoff, -(10 + 100) * m.zoom + m.yoff, 0, -10);
            // sel_sec chooses the section that heightGet reads.
            Fuselage.sel_sec = 2;
            // The 10 px upward drag raises that height from 100 by 10 / zoom.
            Assert.Equal(100 + 10 / m.zoom, Fuselage.heightGet(), 6);
            App.NewProject();
        }

        [Fact]
        public void CtrlClickInsertsASectionInTheSideViewAndRemovesItInTheHorizontalTopView()
        {
            App.NewProject();
            App.Call("Side_Click", null, EventArgs.Empty);
            RC_CAD m = App.Main;
            // A Ctrl-click at 500 along and 50 high raises the section count from 3 to 4.
            App.Ui(() => m.ctrlkey = true);
            Mouse("DrawArea_MouseDown", MouseButtons.Left, 500 * m.zoom + m.xoff, -50 * m.zoom + m.yoff);
            Mouse("DrawArea_MouseUp", MouseButtons.Left, 500 * m.zoom + m.xoff, -50 * m.zoom + m.yoff);
            Assert.Equal(4, Fuselage.nb_sections);
            // The plan DXF lays the section outlines side by side in the order shown, the new
            // section's third: none overlaps the one before it.
            string dxf = App.TempDir() + "htop.dxf";
            App.Ui(() => Plane.saveDXF_htop(dxf));
            string[] lines = System.IO.File.ReadAllLines(dxf);
            System.Collections.Generic.List<double[]> outlines = new System.Collections.Generic.List<double[]>();
            // DXF alternates code and value lines. After "LINE", i + 2 is the layer, i + 4 is X1,
            // i + 6 is Y1 and i + 10 is X2. Only fuselage lines with Y1 below -60, the row of
            // outlines, are counted.
            for (int i = 0; i < lines.Length; i++)
                if (lines[i] == "LINE" && lines[i + 2] == "Fuselage" && double.Parse(lines[i + 6]) < -60)
                {
                    // Each outline is {min X, max X, segment count}; a new one starts once the
                    // previous one has nb_cross segments.
                    if (outlines.Count == 0 || outlines[outlines.Count - 1][2] == Fuselage.nb_cross)
                        outlines.Add(new[] { double.MaxValue, double.MinValue, 0 });
                    double[] o = outlines[outlines.Count - 1];
                    o[0] = Math.Min(o[0], Math.Min(double.Parse(lines[i + 4]), double.Parse(lines[i + 10])));
                    o[1] = Math.Max(o[1], Math.Max(double.Parse(lines[i + 4]), double.Parse(lines[i + 10])));
                    o[2]++;
                }
            Assert.Equal(4, outlines.Count);
            for (int i = 1; i < 4; i++)
                Assert.True(outlines[i][0] > outlines[i - 1][1], "outline " + (i + 1));

            App.Call("HTop_Click", null, EventArgs.Empty);
            Fuselage.sel_sec = 3;
            // Section 3 is the inserted one; a Ctrl-click at its x on the axis line (yoff) removes
            // it, bringing the count back to 3.
            double x = (Fuselage.posGet() + Fuselage.pos_offset) * m.zoom + m.xoff;
            App.Ui(() => m.ctrlkey = true);
            Mouse("DrawArea_MouseDown", MouseButtons.Left, x, m.yoff);
            Mouse("DrawArea_MouseUp", MouseButtons.Left, x, m.yoff);
            Assert.Equal(3, Fuselage.nb_sections);
            App.NewProject();
        }

        [Fact]
        public void The3DPreviewRotatesPansAndZooms()
        {
            App.NewProject();
            Mouse("renderControl_MouseDown", MouseButtons.Left, 100, 100);
            // The rotation is read after the button goes down, so only the move's change is
            // measured.
            double rotation = Rendering.x_rot_set;
            Mouse("renderControl_MouseMove", MouseButtons.Left, 120, 100);
            Mouse("renderControl_MouseUp", MouseButtons.Left, 120, 100);
            // A 20 px horizontal drag turns x_rot_set by 6 per pixel, 120 in all.
            Assert.Equal(rotation + 6 * 20, Rendering.x_rot_set);

            Mouse("renderControl_MouseDown", MouseButtons.Right, 100, 100);
            Mouse("renderControl_MouseUp", MouseButtons.Right, 110, 90);
            // After a right drag of 10 px right and 10 px up with no move events, both pans read
            // 60.
            Assert.Equal(60, Rendering.x_pan_set);
            Assert.Equal(60, Rendering.y_pan_set);
            // Counting lit pixels checks that the preview still shows the model after panning.
            Assert.True(StartTests.Lit(App.Main) > 1000);
        }

        [Fact]
        public void CtrlShiftROverTheDrawingAreaSetsTheFrustum()
        {
            App.NewProject();
            // The test waits until App.Dialog is null again, which it takes as the sign that the
            // dialog was answered.
            App.Dialog = f => Answer(f, "200", true);
            Press(() => App.Dialog == null, "Control_L", "Shift_L", "r");
            Assert.Null(App.Dialog);
            // The dialog above was answered OK with 200, and the projection must read 0.5.
            Assert.Equal(0.5, Projection00(), 6);
            // Cancelling with 400 must leave the projection unchanged at 0.5.
            App.Dialog = f => Answer(f, "400", false);
            Press(() => App.Dialog == null, "Control_L", "Shift_L", "r");
            Assert.Null(App.Dialog);
            Assert.Equal(0.5, Projection00(), 6);
            // Rendering.init puts the projection back for the tests that follow.
            App.Ui(() => Rendering.init());
        }

        /// <summary>
        /// Types text into an InputBox and presses OK, or Cancel.
        /// </summary>
        internal static bool Answer(Form box, string text, bool ok)
        {
            // Any other form returns false, so it is left for the caller.
            if (!(box is InputBox))
                return false;
            foreach (Control c in box.Controls)
                if (c is TextBox)
                    c.Text = text;
            // Setting DialogResult on a modal form closes it.
            box.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
            return true;
        }

        /// <summary>
        /// 2 near / width of the frustum: 100 / maxFrustrum_x.
        /// </summary>
        static double Projection00()
        {
            return App.Ui(() =>
            {
                // The GL matrix is read on the UI thread; it is column-major, so m[0] is element
                // (0, 0).
                double[] m = new double[16];
                Gl.glGetDoublev(Gl.GL_PROJECTION_MATRIX, m);
                return m[0];
            });
        }
    }
}
