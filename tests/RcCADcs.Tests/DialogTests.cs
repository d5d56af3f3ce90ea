/*
 * Drives the main window's toolbar dialogs through App. Each test sets App.Dialog to act on the
 * next modal form, calls the toolbar handler on the UI thread, and then checks several things: the
 * Plane model, the window's private fields (read and written by reflection through Get and Set)
 * and the message boxes App recorded. All tests share one running program, so most start with
 * App.NewProject and several end with it, handing later tests the default plane. App.Answers after
 * a dialog checks that the main window takes input again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RcCADcs.Class_Modules;
using RcCADcs.Modules;
using Xunit;

namespace RcCADcs.Tests
{
    /// <summary>
    /// The toolbar's dialogs: colour, preferences, fuselage manager, flying preview, help, the
    /// activation dialog, the background picture, and New.
    /// </summary>
    [Collection("App")]
    public class DialogTests
    {
        /// <summary>
        /// Clicks a button of a dialog, as a user does: only one that can be clicked responds.
        /// </summary>
        static bool Click(Form f, string button)
        {
            // Searches only the form's direct controls, by Name, and returns true once a matching
            // button has been sent PerformClick.
            foreach (Control c in f.Controls)
                if (c.Name == button)
                {
                    ((Button)c).PerformClick();
                    return true;
                }
            // False keeps App's handler set, so it is offered the next modal form instead.
            return false;
        }

        [Fact]
        public void PaletteColoursTheSelectedPart()
        {
            App.NewProject();
            // The asserts below show that index 3 selects Plane.Stab, while WingA[1] keeps red
            // 200.
            App.Ui(() => App.Main.Parameters.SelectedIndex = 3);
            // The colour is placed in the main window's colour component before OK, so
            // Palette_Click takes it as the user's choice. Returning true clears App.Dialog after
            // one use.
            App.Dialog = f =>
            {
                App.Main.CommonDialogColor.Color = Color.FromArgb(10, 20, 30);
                f.DialogResult = DialogResult.OK;
                return true;
            };
            App.Call("Palette_Click", null, EventArgs.Empty);
            Assert.Equal(10, Plane.Stab.color.r);
            Assert.Equal(30, Plane.Stab.color.b);
            Assert.Equal(200, Plane.WingA[1].color.r);

            // A colour clicked, then Cancel.
            App.Dialog = f =>
            {
                // Cancel must leave Stab at red 10, even though a new colour was put in the
                // component first.
                App.Main.CommonDialogColor.Color = Color.FromArgb(250, 0, 0);
                ((Button)f.CancelButton).PerformClick();
                return true;
            };
            App.Call("Palette_Click", null, EventArgs.Empty);
            Assert.Equal(10, Plane.Stab.color.r);
            Assert.True(App.Answers());
            // Leaves the default plane for the tests that follow in the same program.
            App.NewProject();
        }

        [Fact]
        public void PreferencesSwitchUnitsAndScaleOnCloseNotOnCancel()
        {
            App.NewProject();
            // The single | evaluates both sides: Cancel is clicked, then the dialog's inches
            // option is unchecked. The && still skips both for a form that is not Prefs.
            App.Dialog = f => f is Prefs && Click(f, "CancelCommand") | (((Prefs)f).InchesOption.Checked = false);
            // Inches is checked before opening, so a Cancel that applied it would move the span
            // away from 700.
            App.Ui(() => App.Main.prefs().InchesOption.Checked = true);
            App.Call("PrefsButton_Click", null, EventArgs.Empty);
            Assert.Equal(700, Plane.WingA[1].span, 6);
            Assert.True(App.Answers());

            App.Dialog = f =>
            {
                Prefs p = f as Prefs;
                if (p == null)
                    return false;
                p.InchesOption.Checked = true;
                p.ScaleText.Text = "200";
                // ScaleText_KeyUp is private and is run through reflection, as a key release
                // would, before Close applies units and scale together.
                p.GetType().GetMethod("ScaleText_KeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p, new object[] { null, null });
                return Click(f, "CloseCommand");
            };
            App.Call("PrefsButton_Click", null, EventArgs.Empty);
            Assert.Equal(Prefs.unitType.inches, App.Main.prefs().units);
            // Worked: scale 200 doubles 700 mm to 1400 mm, and 1400 / 25.4 ≈ 55.12 inches. The
            // span box shows 110.24, twice the stored span, to two decimals.
            Assert.Equal(2 * 700 / 25.4, Plane.WingA[1].span, 6);
            Assert.Equal("110.24", App.Ui(() => App.Main.SpanText.Text.Trim()));
            Assert.True(App.Answers());
            // A fuselage added now has the default size in inches, and the equipment stays.
            double servo = Plane.electro[1].pos;
            // A left mouse down on the plus button adds a fuselage, and sel_sec = 3 then picks the
            // section whose position is read.
            App.Call("IndexFusPlusButton_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Fuselage.sel_sec = 3;
            // 800 / 25.4 ≈ 31.50: the new fuselage takes the inch units but is not doubled by the
            // scale.
            Assert.Equal(800 / 25.4, Fuselage.posGet(), 6);
            Assert.Equal(servo, Plane.electro[1].pos, 6);
            App.NewProject();
        }

        [Fact]
        public void TheFuselageManagerHidesAFuselageIn3D()
        {
            App.NewProject();
            // The count with every fuselage shown is the baseline that hiding one must lower.
            int shown = StartTests.Lit(App.Main);
            App.Dialog = f =>
            {
                ObjectList list = f as ObjectList;
                if (list == null)
                    return false;
                // Selects the first fuselage, hides it and closes. Click's result decides whether
                // the handler stays set.
                list.ListView.Items[0].Selected = true;
                Click(f, "HideCommand");
                return Click(f, "CloseCommand");
            };
            App.Call("Manager_Click", null, EventArgs.Empty);
            // The hidden state is kept in the item's Tag as the text of false.
            Assert.Equal(false.ToString(), Plane.objectListGetSet.ListView.Items[0].Tag.ToString());
            int hidden = StartTests.Lit(App.Main);
            Assert.True(hidden < shown, hidden + " < " + shown);
            Assert.True(App.Answers());
            // The && stops at the first click that finds no button.
            App.Dialog = f => f is ObjectList && Click(f, "ShowCommand") && Click(f, "CloseCommand");
            App.Call("Manager_Click", null, EventArgs.Empty);
            Assert.Equal(shown, StartTests.Lit(App.Main));
        }

        [Fact]
        public void TheFlyingPreviewRunsAHundredFramesThenAsksForTheKey()
        {
            // Runs once in millimetres and once after switching to inches.
            foreach (bool inches in new[] { false, true })
            {
                App.NewProject();
                if (inches)
                    App.Ui(() => { App.Main.prefs().InchesOption.Checked = true; App.Main.prefs().CloseCommand_Click(null, EventArgs.Empty); });
                double span = Plane.WingA[1].span, flown = 0;
                // The span the plane flies with, read while the preview runs.
                System.Windows.Forms.Timer sample = App.Ui(() => new System.Windows.Forms.Timer());
                // The timer was made on the UI thread, so its ticks run there between preview
                // frames and keep the largest span seen.
                sample.Interval = 10;
                sample.Tick += (s, e) => flown = Math.Max(flown, Plane.WingA[1].span);
                App.Ui(sample.Start);
                App.Boxes.Clear();
                App.Call("FlyingPreview_Click", null, EventArgs.Empty);
                App.Ui(sample.Dispose);
                // 1400 in both runs, twice the 700 mm default, so the preview flies the plane in
                // millimetres even after the switch to inches.
                Assert.Equal(2 * 700, flown, 6);
                Assert.False(Flying.enabled);
                Assert.False(Flying.Joystick);
                // App records "DemoMessage" when it clicks that dialog's Ok, so this shows the key
                // was asked for.
                Assert.Contains("DemoMessage", App.Boxes);
                Assert.True(App.Answers());
                // The span returns to its value from before the preview.
                Assert.Equal(span, Plane.WingA[1].span, 6);
                // The render control is back beside the Parameters list, with its left edge at the
                // list's width.
                Assert.Equal(App.Main.Parameters.Width, App.Ui(() => App.Main.renderControl.Left));
            }
            App.NewProject();
        }

        [Fact]
        public void TheHelpFileLiesBesideTheProgram()
        {
            // The file must lie beside the program's assembly, and its first four bytes must read
            // ITSF.
            string chm = Path.Combine(Path.GetDirectoryName(typeof(RC_CAD).Assembly.Location), "RCCAD.chm");
            byte[] head = new byte[4];
            using (FileStream f = File.OpenRead(chm))
                f.Read(head, 0, 4);
            Assert.Equal("ITSF", System.Text.Encoding.ASCII.GetString(head));
        }

        [Fact]
        public void TheActivationDialogShowsTheSerialAndRefusesAWrongKey()
        {
            App.Start();
            // The private instance the main window shows, so the handler can read and fill its
            // text boxes.
            DemoMessage demo = (DemoMessage)typeof(RC_CAD).GetField("demoMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App.Main);
            string serial = null;
            App.Dialog = f =>
            {
                if (!(f is DemoMessage))
                    return false;
                serial = demo.IdText.Text;
                // A key of 12345 must be refused: No's Tag stays empty, DSDD stays false and no
                // box mentions a correct key.
                demo.KeyText.Text = "12345";
                return Click(f, "OkCommand");
            };
            App.Boxes.Clear();
            App.Call("No_Click", null, EventArgs.Empty);
            Assert.Equal("-1V3", serial);
            Assert.Equal("", App.Main.No.Tag.ToString());
            Assert.False(App.Main.prefs().DSDD);
            Assert.DoesNotContain(App.Boxes, b => b.Contains("correct key"));
            Assert.True(App.Answers());
            // Clears the wrong key so the dialog opens empty for later tests.
            App.Ui(() => demo.KeyText.Text = "");
        }

        [Fact]
        public void AfterTheDxfExportsGateOpensGateCanBeClicked()
        {
            App.NewProject();
            string file = App.TempDir() + "plane.dxf";
            App.Dialog = f =>
            {
                // Picks the third filter of the save dialog, with a .dxf file name.
                App.Main.CommonDialogSave.FilterIndex = 3;
                App.Main.CommonDialogSave.FileName = file;
                f.DialogResult = DialogResult.OK;
                return true;
            };
            App.Boxes.Clear();
            App.Call("Save_Click", null, EventArgs.Empty);
            App.Call("No_Click", null, EventArgs.Empty);
            // Save and then No each bring up the activation dialog, and each time App clicks its
            // Ok.
            Assert.Equal(new[] { "DemoMessage", "DemoMessage" }, App.Boxes.FindAll(b => b.StartsWith("DemoMessage")));
            // The export is not written while the activation dialog blocks it.
            Assert.False(File.Exists(file));
            Assert.True(App.Answers());
        }

        [Fact]
        public void ABackgroundPictureNeedsTheLicenceAndIsSizedAndCleared()
        {
            App.NewProject();
            App.Boxes.Clear();
            App.Call("LoadBitmap_Click", null, EventArgs.Empty);
            Assert.Contains("DemoMessage", App.Boxes);
            // Before a picture is loaded, the menu's Size has nothing to size.
            App.Dialog = f => ViewTests.Answer(f, "50", true);
            // With no picture loaded, Size opens no dialog, so App.Dialog is still set afterwards
            // and is cleared by hand.
            App.Call("menuItem5_Click", null, EventArgs.Empty);
            Assert.NotNull(App.Dialog);
            App.Dialog = null;

            // What loading leaves once the licence lets it through: a 100 x 50 picture in the
            // top view.
            string file = App.TempDir() + "picture.bmp";
            using (System.Drawing.Bitmap picture = new System.Drawing.Bitmap(100, 50))
                picture.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            // The per-view arrays are indexed by the view mode as an int and are filled as a load
            // would leave them.
            int view = (int)RC_CAD.Modes.vtop;
            Set("pictureName", view, file);
            Set("pictureLoaded", view, true);
            Set("pictureSizeFactor", view, 100.0);
            App.Ui(() => Cursor.Position = App.Main.DrawArea.PointToScreen(new Point(App.Main.DrawArea.Width / 2, 50)));
            App.Dialog = f => ViewTests.Answer(f, "50", true);
            App.Call("RC_CAD_KeyDown", null, new KeyEventArgs(Keys.I));
            // Worked: with 50 entered, the 100 x 50 picture becomes 50 x 25, both sides scaled by
            // 50 / 100.
            Pixel size = ((Pixel[])Get("pictureSize"))[view];
            Assert.Equal(50, size.x);
            Assert.Equal(25, size.y);
            // Text that is not a number leaves the width at 50.
            App.Dialog = f => ViewTests.Answer(f, "abc", true);
            App.Call("RC_CAD_KeyDown", null, new KeyEventArgs(Keys.I));
            Assert.Equal(50, ((Pixel[])Get("pictureSize"))[view].x);
            // With false passed to ViewTests.Answer, the menu's Size also leaves the width at 50.
            App.Dialog = f => ViewTests.Answer(f, "80", false);
            App.Call("menuItem5_Click", null, EventArgs.Empty);
            Assert.Equal(50, ((Pixel[])Get("pictureSize"))[view].x);

            // menuItem6 turns LockZoom on, and menuItem7 clears this view's picture and turns
            // LockZoom off again.
            App.Call("menuItem6_Click", null, EventArgs.Empty);
            Assert.True(App.Main.LockZoom.Checked);
            App.Call("menuItem7_Click", null, EventArgs.Empty);
            Assert.False(((bool[])Get("pictureLoaded"))[view]);
            Assert.False(App.Main.LockZoom.Checked);
        }

        static object Get(string field)
        {
            // Arrays come back as the window's own objects, so Set changes them in place.
            return typeof(RC_CAD).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(App.Main);
        }

        static void Set(string field, int view, object value)
        {
            ((Array)Get(field)).SetValue(value, view);
        }
    }
}
