using System.Drawing;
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
            int lit = Lit(main); Assert.True(lit > 1000, "the 3D preview shows the plane " + lit + string.Join("|", App.Boxes));
        }

        /// <summary>
        /// Counts the pixels of the 3D preview, as the screen shows it, that are not black after a
        /// fresh frame.
        /// </summary>
        internal static int Lit(RC_CAD main)
        {
            return Lit(main, c => c.R + c.G + c.B > 30);
        }

        internal static int Lit(RC_CAD main, System.Func<Color, bool> counts)
        {
            return App.Ui(() =>
            {
                Rendering.renderPlane(true);
                Rectangle r = Rectangle.Intersect(main.renderControl.RectangleToScreen(main.renderControl.ClientRectangle), System.Windows.Forms.Screen.PrimaryScreen.Bounds);
                int lit = 0;
                using (System.Drawing.Bitmap shot = new System.Drawing.Bitmap(r.Width, r.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                        g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                    for (int y = 0; y < r.Height; y += 2)
                        for (int x = 0; x < r.Width; x += 2)
                            if (counts(shot.GetPixel(x, y)))
                                lit++;
                }
                return lit;
            });
        }
    }
}
