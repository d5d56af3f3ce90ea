using System;
using System.Windows.Forms;
using RcCADcs.Modules;
using Xunit;

namespace RcCADcs.Tests
{
    /// <summary>
    /// The Wing, Stab, Rudder, Fuselage and Servos tabs, and the 3D geometry they give.
    /// </summary>
    [Collection("App")]
    public class PartTabTests
    {
        /// <summary>
        /// The lowest and highest z of the root (or tip) airfoil of a wing half.
        /// </summary>
        static double[] ZRange(WingSection half, bool tip)
        {
            double[] range = { double.MaxValue, double.MinValue };
            for (int i = 1; i <= half.nb; i++)
            {
                double z = (tip ? half.airfoil2Get(i) : half.airfoil1Get(i)).z;
                range[0] = Math.Min(range[0], z);
                range[1] = Math.Max(range[1], z);
            }
            return range;
        }

        [Fact]
        public void WingTabEditsMoveBothWingHalvesIn3D()
        {
            App.NewProject();
            App.Type("SpanText", "1600");
            App.Type("PosBText", "200");
            App.Type("LengthEText", "120");
            App.Type("ElevationBText", "60");
            SymWingSections wing = Plane.WingA[1];
            WingSection left = wing.LeftGetSet, right = wing.RightGetSet;
            Assert.Equal(800, wing.span);
            // The root's trailing edge sits at the root, the tip's a tip chord behind pos1 + pos2.
            Assert.Equal(new[] { 200 + 230.0, 0, 60 }, Xyz(left.airfoil1Get(1)));
            Assert.Equal(new[] { 200 + 10 + 120.0, 800, 60 }, Xyz(left.airfoil2Get(1)));
            Assert.Equal(new[] { 200 + 10 + 120.0, -800, 60 }, Xyz(right.airfoil2Get(1)));
            for (int i = 1; i <= left.nb; i++)
            {
                Assert.Equal(left.airfoil1Get(i).x, right.airfoil1Get(i).x);
                Assert.Equal(-left.airfoil2Get(i).y, right.airfoil2Get(i).y);
            }
            // As thick as the front view draws it: thickness times chord, about the elevation.
            double[] root = ZRange(left, false), tip = ZRange(left, true);
            Assert.Equal(wing.thickness1 * 230, root[1] - root[0], 6);
            Assert.Equal(wing.thickness2 * 120, tip[1] - tip[0], 6);
            Assert.Equal(60, (root[1] + root[0]) / 2, 6);
            App.Type("ThicknessBText", "0.2");
            root = ZRange(left, false);
            Assert.Equal(0.2 * 230, root[1] - root[0], 6);
            // A box emptied, or holding only the sign of a number being typed, changes nothing.
            foreach (string box in new[] { "PosBText", "SpanText", "ShiftText" })
                foreach (string text in new[] { "", "-" })
                    App.Type(box, text);
            Assert.Equal(800, wing.span);
            Assert.Equal(200, wing.pos1);
            App.NewProject();
        }

        static double[] Xyz(Vector v)
        {
            return new[] { Math.Round(v.x, 6), Math.Round(v.y, 6), Math.Round(v.z, 6) };
        }

        [Fact]
        public void WingPanelsAreAddedOutboardAndRemovedDownToOne()
        {
            App.NewProject();
            App.Call("IndexWingPlusButton_Click", null, EventArgs.Empty);
            Assert.Equal(2, MainWing.nb_pan);
            Assert.Equal(2, MainWing.sel_part);
            // The new panel starts where the first one ends, and has its own 3D halves.
            Assert.Equal(700, Plane.WingA[2].LeftGetSet.airfoil1Get(1).y, 6);
            Assert.Equal(-700, Plane.WingA[2].RightGetSet.airfoil1Get(1).y, 6);
            App.Type("SpanText", "2000");
            Assert.Equal(300, Plane.WingA[2].span, 6);
            Assert.Equal(700, Plane.WingA[1].span, 6);
            App.Call("IndexWingsScroll_Scroll", null, new ScrollEventArgs(ScrollEventType.ThumbPosition, 1));
            Assert.Equal("1400", App.Ui(() => App.Main.SpanText.Text));
            App.Call("IndexWingMinusButton_Click", null, EventArgs.Empty);
            App.Call("IndexWingMinusButton_Click", null, EventArgs.Empty);
            Assert.Equal(1, MainWing.nb_pan);
            // New, with the second panel selected, shows the first one and its number.
            App.Call("IndexWingPlusButton_Click", null, EventArgs.Empty);
            Assert.Equal("2", App.Ui(() => App.Main.IdWingLabel.Text));
            App.NewProject();
            Assert.Equal("1", App.Ui(() => App.Main.IdWingLabel.Text));
        }

        [Fact]
        public void StabTabTakesOnlyNumbers()
        {
            App.NewProject();
            App.Type("SpanStabText", "600");
            Assert.Equal(300, Plane.Stab.span);
            Assert.Equal(300, Plane.Stab.LeftGetSet.airfoil2Get(1).y, 6);
            App.Type("SpanStabText", "6OO");
            Assert.Equal(300, Plane.Stab.span);
            App.Type("ElevationBStabText", "80");
            Assert.Equal(80, Plane.Stab.RightGetSet.airfoil1Get(1).z, 6);
            // The total span counts the shift on both sides.
            App.Type("SpanStabText", "700");
            App.Type("ShiftStabText", "40");
            Assert.Equal("780", App.Ui(() => App.Main.SpanStabText.Text));
            App.NewProject();
        }

        [Fact]
        public void RudderTabShapesTheFin()
        {
            App.NewProject();
            App.Type("SpanRudderText", "200");
            App.Type("Offset1RudderText", "25");
            Assert.Equal(30 + 200, Plane.Rudder.airfoil2Get(1, false).z, 6);
            // An offset fin is drawn twice, mirrored across the centre line.
            Assert.Equal(25, Plane.Rudder.airfoil1Get(1, false).y, 6);
            Assert.Equal(-25, Plane.Rudder.airfoil1Get(1, true).y, 6);
            App.NewProject();
        }

        [Fact]
        public void FuselageTabEditsTheSelectedSection()
        {
            App.NewProject();
            App.Ui(() => App.Main.Parameters.SelectedIndex = 0);
            App.Call("FuselageScroll_Scroll", null, new ScrollEventArgs(ScrollEventType.ThumbPosition, 2));
            App.Type("WidthFuselageText", "120");
            Assert.Equal(120, Fuselage.widthGet());
            Assert.Equal(100, Fuselage.heightGet());
            App.Ui(() => App.Main.NbCrossFuselageText.Text = "12");
            Assert.Equal(12, Fuselage.nb_cross);
            // Emptied boxes, on the way to a new value, change nothing.
            App.Type("WidthFuselageText", "");
            App.Ui(() => App.Main.NbCrossFuselageText.Text = "");
            Assert.Equal(120, Fuselage.widthGet());
            Assert.Equal(12, Fuselage.nb_cross);
            App.Ui(() => App.Main.CurvatureSlider.Value = 50);
            App.Call("CurvatureSlider_Scroll", null, EventArgs.Empty);
            Assert.Equal(0.5, Fuselage.curvatureGet(), 6);
            Assert.Equal(0.5, Fuselage.curvature2Get(), 6);
            App.Ui(() => App.Main.BiasSlider.Value = 30);
            App.Call("BiasSlider_Scroll", null, EventArgs.Empty);
            Assert.Equal(0.3, Fuselage.bias_curveGet(), 6);
            // Smoothing the width between a 20 and a 10 wide neighbour narrows the middle section.
            App.Call("SmoothWidthCommand_Click", null, EventArgs.Empty);
            Assert.True(Fuselage.widthGet() < 120);
            // Smoothing the bottom line keeps the top where it was, also above an elevation
            // offset: the bottoms at 30, 30 and 50 give 31.25, 20 above the section's own 11.25.
            App.Type("ElevOffsetText", "20");
            App.Call("SmoothDownCommand_Click", null, EventArgs.Empty);
            Assert.Equal(11.25, Fuselage.elevationGet(), 6);
            Assert.Equal(10 + 100 - 11.25, Fuselage.heightGet(), 6);
            App.Ui(() => App.Main.TransparentCheck.CheckState = CheckState.Checked);
            Assert.True(Fuselage.transparent);
            App.NewProject();
        }

        [Fact]
        public void ASecondFuselageIsFreeAThirdNeedsTheLicence()
        {
            App.NewProject();
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            App.Call("IndexFusPlusButton_MouseDown", null, click);
            Assert.Equal(2, Fuselage.nb_fus);
            Assert.Equal(2, Fuselage.sel_fus);
            App.Boxes.Clear();
            App.Call("IndexFusPlusButton_MouseDown", null, click);
            Assert.Equal(2, Fuselage.nb_fus);
            Assert.Contains("DemoMessage", App.Boxes);
            Assert.True(App.Answers());
            App.Answer = DialogResult.No;
            App.Call("IndexFusMinusButton_Click", null, EventArgs.Empty);
            Assert.Equal(2, Fuselage.nb_fus);
            App.Answer = DialogResult.Yes;
            App.Call("IndexFusMinusButton_Click", null, EventArgs.Empty);
            Assert.Equal(1, Fuselage.nb_fus);
            App.NewProject();
        }

        [Fact]
        public void ServosTabAddsAndShapesEquipment()
        {
            App.NewProject();
            App.Call("IndexServoPlusButton_Click", null, EventArgs.Empty);
            Assert.Equal(2, Equipment.nb_servos);
            App.Ui(() => App.Main.ReceiverOption.Checked = true);
            App.Call("ReceiverOption_Click", null, EventArgs.Empty);
            Assert.Equal(ElectroBox.boxType.receiver, Plane.electro[Equipment.sel_servo].box);
            App.Type("ShiftServoText", "15");
            Assert.Equal(15, Plane.electro[Equipment.sel_servo].shift);
            App.Type("ShiftServoText", "-");
            Assert.Equal(15, Plane.electro[Equipment.sel_servo].shift);
            // Removing a third item leaves the second as it was.
            App.Call("IndexServoPlusButton_Click", null, EventArgs.Empty);
            App.Call("IndexServoMinusButton_Click", null, EventArgs.Empty);
            Assert.Equal(2, Equipment.nb_servos);
            Assert.Equal(ElectroBox.boxType.receiver, Plane.electro[2].box);
            Assert.Equal(15, Plane.electro[2].shift);
            App.Call("IndexServoMinusButton_Click", null, EventArgs.Empty);
            Assert.Equal(1, Equipment.nb_servos);
            // A servo turned horizontal shows so again when it is selected after another one.
            App.Ui(() => App.Main.HorizontalServoOption.Checked = true);
            Assert.Equal(ElectroBox.orientationType.turned, Plane.electro[1].orientation);
            App.Call("IndexServoPlusButton_Click", null, EventArgs.Empty);
            Assert.True(App.Ui(() => App.Main.VerticalServoOption.Checked));
            App.Call("IndexServosScroll_Scroll", null, new ScrollEventArgs(ScrollEventType.ThumbPosition, 1));
            Assert.True(App.Ui(() => App.Main.HorizontalServoOption.Checked));
            Assert.Equal(ElectroBox.orientationType.turned, Plane.electro[1].orientation);
            App.NewProject();
        }
    }
}
