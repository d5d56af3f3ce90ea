/*
 * Tests the program's start, the first-use demonstration, New and quitting, and holds Lit, which
 * other test classes use to check the 3D preview. Lit draws a fixed view on the UI thread and
 * counts the pixels of renderControl that match a colour test. QuitTests sits in its own "Quit"
 * collection, apart from the "App" tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RcCADcs.Modules;
using Xunit;

namespace RcCADcs.Tests
{
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public void TheMainWindowComesUpWithTheDefaultPlaneDrawnIn3D()
        {
            RC_CAD main = App.Start();
            Assert.True(App.Ui(() => main.Visible));
            Assert.Equal(1, MainWing.nb_pan);
            Assert.Equal(1, Fuselage.nb_fus);
            Assert.Equal(1, Equipment.nb_servos);
            Assert.Equal(250, Plane.Stab.span);
            Assert.Equal(150, Plane.Rudder.span);
            // The failure message appends every message box shown, so an error raised at start
            // appears in the test output.
            int lit = Lit(main); Assert.True(lit > 1000, "the 3D preview shows the plane " + lit + string.Join("|", App.Boxes));
        }

        [Fact]
        public void TheFirstStartRunsTheDemonstration()
        {
            App.Start();
            Assert.Contains(App.StartBoxes, b => b.StartsWith("First use Help: The following demonstration"));
            Assert.Contains("First use Help: MOUSE edits ...", App.StartBoxes);
            Assert.Contains("First use Help: SHIFT button for horizontal moves ...", App.StartBoxes);
            Assert.Contains("First use Help: CTRL key for insert/remove sections ...", App.StartBoxes);
        }

        [Fact]
        public void NewResetsTheProjectOnlyWhenConfirmed()
        {
            App.NewProject();
            App.Call("IndexWingPlusButton_Click", null, EventArgs.Empty);
            App.Type("SpanStabText", "600");
            // Answering No keeps the project, so the second panel stays.
            App.Answer = DialogResult.No;
            App.Call("New_Click", null, EventArgs.Empty);
            Assert.Equal(2, MainWing.nb_pan);
            App.Answer = DialogResult.Yes;
            App.Call("New_Click", null, EventArgs.Empty);
            Assert.Equal(1, MainWing.nb_pan);
            Assert.Equal(250, Plane.Stab.span);
            // The stab box shows the total span, twice the 250 default.
            Assert.Equal("500", App.Ui(() => App.Main.SpanStabText.Text));
            Assert.Equal(RC_CAD.Modes.vtop, App.Main.mode);
        }

        /// <summary>
        /// Counts the pixels of the 3D preview, as the screen shows it, that are not black after a
        /// fresh frame.
        /// </summary>
        internal static int Lit(RC_CAD main)
        {
            // A channel sum above 30 counts as lit, so near-black pixels are not counted.
            return Lit(main, c => c.R + c.G + c.B > 30);
        }

        internal static int Lit(RC_CAD main, System.Func<Color, bool> counts)
        {
            App.Ui(() =>
            {
                // The same view every call, so counts taken before and after a change compare.
                Rendering.setUpView(0, 0, 0, 900, 200);
                Rendering.renderPlane(true);
            });
            return App.Pixels(main.renderControl, counts);
        }
    }

    /// <summary>
    /// Runs after every other test, as it ends the program.
    /// </summary>
    [Collection("Quit")]
    public class QuitTests
    {
        [Fact]
        public void QuittingAsksThenWritesThePreferences()
        {
            RC_CAD main = App.Start();
            // Refusing the close question leaves the window visible.
            App.Answer = DialogResult.No;
            App.Ui(() => main.Close());
            Assert.True(App.Ui(() => main.Visible));
            // Deleted so that the file read afterwards must have been written while quitting.
            File.Delete(App.Prefs);
            App.Quit();
            Assert.True(main.IsDisposed);
            string[] prefs = File.ReadAllLines(App.Prefs);
            Assert.Equal(4, prefs.Length);
            Assert.Equal(new[] { "Done", "False", "True" }, new[] { prefs[0], prefs[1], prefs[2] });
        }
    }
}
