/*
 * Tests saving and reopening projects: the model is edited through the tabs, saved with
 * Plane.SaveRcdFile into a temp folder, reset with App.NewProject, then read back through Open,
 * and the values are compared. Plane, Fuselage, Equipment and MainWing are static and shared by
 * every test, so each test starts from App.NewProject, and most end with it to leave defaults
 * behind. The "App" collection runs these tests one at a time alongside the other tab and export
 * tests.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RcCADcs.Modules;
using Xunit;

namespace RcCADcs.Tests
{
    /// <summary>
    /// Save, and open (behind the licence: from Plane.OpenRcdFile on), as the toolbar does them.
    /// </summary>
    [Collection("App")]
    public class ProjectFileTests
    {
        /// <summary>
        /// The program assembly's version, passed to each save and VRML export below.
        /// </summary>
        static readonly Version version = typeof(Program).Assembly.GetName().Version;

        /// <summary>
        /// What the toolbar's Open does with a project once the licence lets it through.
        /// </summary>
        static void Open(string file)
        {
            // The order is init, read, then update the object list, whose ListView rows the
            // round-trip test reads as Hidden or Shown; all three calls run on the UI thread.
            App.Ui(() =>
            {
                Plane.init();
                Plane.OpenRcdFile(file);
                Plane.objectListGetSet.update();
            });
        }

        [Fact]
        public void SaveWritesTheProjectIntoTheChosenFolder()
        {
            App.NewProject();
            string file = App.TempDir() + "plane.rcd";
            App.Ui(() => Plane.SaveRcdFile(version, file));
            string[] lines = File.ReadAllLines(file);
            // The first line is the format header; OlderLayoutsAreReadByTheirHeader rewrites just
            // this line to make files of older layouts.
            Assert.Equal("# RCCAD File Format V 3.0.0", lines[0]);
            Assert.Equal("1", lines[1]);
            Assert.Equal("Wing Type", lines[2]);
            Assert.Contains("Fuselage", lines);
            Assert.Contains("Rudder", lines);
            Assert.Contains("ObjectList", lines);
            Assert.Contains("Airfoil", lines);
        }

        [Fact]
        public void ASavedProjectOpensToTheSameValues()
        {
            App.NewProject();
            // Typing 1600 gives a half-span of 800, and 600 on the stab gives 300, so the saved
            // values differ from the defaults they are compared against.
            App.Type("SpanText", "1600");
            App.Type("PosBText", "170");
            App.Type("SpanStabText", "600");
            App.Type("LengthBRudderText", "140");
            App.Ui(() => App.Main.Parameters.SelectedIndex = 0);
            // The added fuselage becomes the selected one, so the two checkboxes set next act on
            // section 2.
            App.Call("IndexFusPlusButton_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            App.Ui(() => { App.Main.TransparentCheck.CheckState = CheckState.Checked; App.Main.UniqueCurvatureCheck.CheckState = CheckState.Unchecked; });
            App.Call("IndexServoPlusButton_Click", null, EventArgs.Empty);
            App.Ui(() =>
            {
                ObjectList list = Plane.objectListGetSet;
                list.ListView.Items[0].Selected = true;
                // HideCommand_Click is non-public, so it is called through reflection with the
                // first row selected.
                typeof(ObjectList).GetMethod("HideCommand_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { null, EventArgs.Empty });
                App.Main.prefs().InchesOption.Checked = true;
                // Closing the preferences window applies the inches choice, so it is part of what
                // gets saved.
                App.Main.prefs().CloseCommand_Click(null, EventArgs.Empty);
            });
            // Captured before the save, because NewProject resets them to defaults.
            double span = Plane.WingA[1].span, stab = Plane.Stab.span, rudder = Plane.Rudder.length1;
            string file = App.TempDir() + "plane.rcd";
            App.Ui(() => Plane.SaveRcdFile(version, file));

            App.NewProject();
            // Another program, an editor say, holds the project open while it is read.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                Open(file);

            Assert.Equal(span, Plane.WingA[1].span, 6);
            Assert.Equal(stab, Plane.Stab.span, 6);
            Assert.Equal(rudder, Plane.Rudder.length1, 6);
            Assert.Equal(Prefs.unitType.inches, App.Main.prefs().units);
            Assert.Equal(2, Fuselage.nb_fus);
            Assert.True(Fuselage.fuselageMeshSection[2].transparent);
            Assert.False(Fuselage.fuselageMeshSection[2].uniqueCurvature);
            Assert.True(Fuselage.fuselageMeshSection[2].linkedCurvatures);
            Assert.Equal(2, Equipment.nb_servos);
            // Only the selected first row was hidden; the second staying Shown shows the flags are
            // read per row.
            Assert.Equal("Hidden", Plane.objectListGetSet.ListView.Items[0].SubItems[1].Text);
            Assert.Equal("Shown", Plane.objectListGetSet.ListView.Items[1].SubItems[1].Text);
            App.NewProject();
        }

        [Fact]
        public void TexturesAreCopiedBesideTheProjectAndFoundWhenItOpens()
        {
            App.NewProject();
            string image = App.RedImage();
            // Kept so the save can be checked to copy the image without changing it.
            byte[] source = File.ReadAllBytes(image);
            // What Open's texture filter leaves on a wing panel, the stab, the rudder and a
            // fuselage once the licence lets it through: the image's path, and its name alone.
            App.Ui(() =>
            {
                Plane.WingA[1].texture_filename = Plane.Stab.texture_filename = Plane.Rudder.texture_filename = Fuselage.fuselageMeshSection[1].texture_filename = image;
                // Each part gets both the image's full path and its bare name, as Open's texture
                // filter leaves them.
                Plane.WingA[1].qualified_texture_filename = Plane.Stab.qualified_texture_filename = Plane.Rudder.qualified_texture_filename = Fuselage.fuselageMeshSection[1].qualified_texture_filename = "red.bmp";
            });
            string dir = App.TempDir();
            App.Dialog = f =>
            {
                // The handler picks the first filter and the target file name, then closes the
                // save dialog with OK.
                App.Main.CommonDialogSave.FilterIndex = 1;
                App.Main.CommonDialogSave.FileName = dir + "plane.rcd";
                f.DialogResult = DialogResult.OK;
                return true;
            };
            App.Call("Save_Click", null, EventArgs.Empty);
            Assert.Equal(source, File.ReadAllBytes(image));
            // The copy beside the project is named after the bare texture name.
            Assert.True(File.Exists(dir + "red.bmp"));

            App.NewProject();
            Open(dir + "plane.rcd");
            // After opening, every part's texture points at the copy in the project's folder
            // rather than at the original image.
            foreach (string part in new[] { Plane.WingA[1].texture_filename, Plane.Stab.texture_filename, Plane.Rudder.texture_filename, Fuselage.fuselageMeshSection[1].texture_filename })
                Assert.Equal(dir + "red.bmp", part);
            Assert.True(StartTests.Lit(App.Main, App.IsRed) > 1000);

            string export = App.TempDir();
            App.Ui(() => Plane.createFile(version, export + "plane.wrl"));
            // The VRML export writes its own JPEG beside the .wrl and refers to it by a relative
            // url.
            Assert.True(File.Exists(export + "red.jpg"));
            Assert.Contains("url \"red.jpg\"", File.ReadAllText(export + "plane.wrl"));
            App.NewProject();
        }

        [Fact]
        public void OlderLayoutsAreReadByTheirHeader()
        {
            App.NewProject();
            string dir = App.TempDir();
            string current = dir + "current.rcd";
            App.Ui(() => Plane.SaveRcdFile(version, current));
            string[] lines = File.ReadAllLines(current);

            // V1.7 wrote two wing blocks whatever the panel count, and the flags as WriteLine(bool)
            // did.
            string v17 = dir + "v17.rcd";
            System.Collections.Generic.List<string> old = new System.Collections.Generic.List<string>(lines);
            old[0] = "# RCCAD File Format V 1.7.0";
            old.InsertRange(17, old.GetRange(2, 15));
            // Index 39 of the current layout lies fifteen further on after the insert, at 54; the
            // assertion below expects True there to make fuselage section 1 transparent.
            old[15 + 39] = "True";
            File.WriteAllLines(v17, old.ToArray());
            // Set to 1 so that reading 250 afterwards can only come from the file.
            App.Ui(() => Plane.Stab.span = 1);
            Open(v17);
            Assert.Equal(250, Plane.Stab.span);
            Assert.True(Fuselage.fuselageMeshSection[1].transparent);

            string v01 = dir + "v01.rcd";
            File.WriteAllText(v01, "# RCCAD File Format V0.1\n");
            // Cleared so only the messages of this open are checked.
            App.Boxes.Clear();
            // Called without init, so a span still at 1 shows that nothing from the file was
            // applied.
            App.Ui(() => { Plane.Stab.span = 1; Plane.OpenRcdFile(v01); });
            Assert.Equal(1, Plane.Stab.span);
            Assert.Contains(App.Boxes, b => b.Contains("0.1.x is not any more supported"));
            App.NewProject();
        }

        [Fact]
        public void AnAirfoilFileGivesTheSelectedPanelItsProfile()
        {
            App.NewProject();
            string file = App.TempDir() + "naca.xy";
            File.WriteAllText(file, "NACA 0012\n1 0\n0.5 -0.06\n0 0\n0.5 0.06\n1 0\n");
            // The file's dots are decimal points also where the culture writes a comma, and it
            // loads while another program holds it open.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                App.InCulture("de-DE", () => Plane.OpenAirfoilFile(file));
            SymWingSections wing = Plane.WingA[1];
            Assert.Equal(5, wing.nb);
            Assert.Equal(5, wing.LeftGetSet.nb);
            // The points run from 0.06 above to 0.06 below the chord line, which gives 0.12 as a
            // fraction of the chord.
            Assert.Equal(0.12, wing.thickness1, 6);
            // The root's middle point lies half a chord behind the leading edge, 6 % of the chord
            // below the panel's elevation.
            Vector p = wing.LeftGetSet.airfoil1Get(2);
            Assert.Equal(wing.pos1 + wing.length1 / 2, p.x, 6);
            Assert.Equal(wing.elevation1 - 0.06 * wing.length1, p.z, 6);
            App.NewProject();
        }
    }
}
