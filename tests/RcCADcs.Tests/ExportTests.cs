using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RcCADcs.Modules;
using Xunit;

namespace RcCADcs.Tests
{
    /// <summary>
    /// Textures in the 3D preview, the VRML and DXF exports and the printed templates.
    /// </summary>
    [Collection("App")]
    public class ExportTests
    {
        static readonly Version version = typeof(Program).Assembly.GetName().Version;

        [Fact]
        public void ATextureShowsOnEachPartItIsLoadedOn()
        {
            App.NewProject();
            string file = App.RedImage();
            Func<Color, bool> isRed = App.IsRed;
            int before = StartTests.Lit(App.Main, isRed);
            // What the toolbar's Open does with a texture image, tab by tab, once the licence lets
            // it through.
            App.Ui(() =>
            {
                Plane.WingA[1].LeftGetSet.texture_loaded = false;
                Plane.WingA[1].RightGetSet.texture_loaded = false;
                Plane.WingA[1].texture_filename = file;
            });
            int wing = StartTests.Lit(App.Main, isRed);
            App.Ui(() => { Plane.Stab.texture_loaded = false; Plane.Stab.texture_filename = file; });
            int stab = StartTests.Lit(App.Main, isRed);
            App.Ui(() => { Plane.Rudder.texture_loaded = false; Plane.Rudder.texture_filename = file; });
            int rudder = StartTests.Lit(App.Main, isRed);
            App.Ui(() => { Fuselage.fuselageMeshSection[1].texture_loaded = false; Fuselage.fuselageMeshSection[1].texture_filename = file; });
            int fuselage = StartTests.Lit(App.Main, isRed);

            Assert.Equal(0, before);
            Assert.True(wing > 1000, "wing " + wing);
            Assert.True(stab > wing, "stab " + stab);
            Assert.True(rudder > stab, "rudder " + rudder);
            Assert.True(fuselage > rudder, "fuselage " + fuselage);
            Assert.Equal(64, Plane.WingA[1].RightGetSet.xtex);
            App.NewProject();
        }

        [Fact]
        public void VrmlExportHoldsEveryPart()
        {
            App.NewProject();
            string file = App.TempDir() + "plane.wrl";
            // VRML numbers take a dot, also where the culture writes a comma, which stays the
            // culture afterwards.
            string culture = null;
            App.InCulture("de-DE", () => { Plane.createFile(version, file); culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name; });
            string text = File.ReadAllText(file);
            Assert.StartsWith("#VRML V2.0 utf8", text);
            Assert.Matches(@"\n-?\d+\.\d+ ", text);
            Assert.DoesNotMatch(@"\d,\d+ -?\d", text);
            Assert.Equal("de-DE", culture);
            foreach (string part in new[] { "WingLeft", "WingRight", "StabLeft", "StabRight", "Fuselage", "Rudder", "Equipment" })
                Assert.Contains("# " + part, text);
            // The trailing edge of each wing tip: 180 + 10 + 150 along, 700 out, at elevation 50.
            Assert.Contains("340 700 50,", text);
            Assert.Contains("340 -700 50,", text);
            Assert.Equal(text.Split('[').Length, text.Split(']').Length);

            // A transparent, textured fuselage has a texture corner for each corner of its faces.
            App.Ui(() =>
            {
                Fuselage.fuselageMeshSection[1].transparent = true;
                Fuselage.fuselageMeshSection[1].texture_filename = App.RedImage();
                Fuselage.fuselageMeshSection[1].qualified_texture_filename = "red.bmp";
                Plane.createFile(version, file);
            });
            string mesh = File.ReadAllText(file).Split(new[] { "# Fuselage" }, StringSplitOptions.None)[1];
            Func<string, int> faces = index => mesh.Contains(index) ? Regex.Matches(mesh.Substring(mesh.IndexOf(index)).Split(']')[0], "-1").Count : -1;
            Assert.True(faces("coordIndex") > 0);
            Assert.Contains(faces("texCoordIndex"), new[] { -1, faces("coordIndex") });
            App.NewProject();
        }

        [Fact]
        public void DxfExportWritesTheViewShown()
        {
            App.NewProject();
            string dir = App.TempDir();
            // DXF numbers take a dot, also where the culture writes a comma.
            App.InCulture("de-DE", () =>
            {
                Plane.saveDXF_vtop(dir + "vtop.dxf");
                Plane.saveDXF_front(dir + "front.dxf");
                Plane.saveDXF_side(dir + "side.dxf");
                Plane.saveDXF_htop(dir + "htop.dxf");
            });
            foreach (string view in new[] { "vtop", "front", "side", "htop" })
            {
                string[] lines = File.ReadAllLines(dir + view + ".dxf");
                Assert.Equal("ENTITIES", lines[3]);
                Assert.Equal("EOF", lines[lines.Length - 1]);
                Assert.Contains("LINE", lines);
                Assert.Contains(view == "htop" ? "Fuselage" : "Wing", lines);
                Assert.DoesNotContain(lines, l => l.Contains(","));
            }
        }

        [Fact]
        public void PrintGoesAheadOnlyWhenBothDialogsSayPrint()
        {
            App.NewProject();
            // The top view is chosen, then the choice is closed with its close box, or printed
            // and the printer dialog closed with Cancel or OK. Printing the top view sets r.
            foreach (string way in new[] { "close box", "Cancel", "OK" })
            {
                App.Main.r = 0;
                App.Dialog = f =>
                {
                    PrintSelect select = f as PrintSelect;
                    if (select != null)
                    {
                        select.CheckVtop.Checked = true;
                        if (way == "close box")
                            select.Close();
                        else
                            select.PrintCommand.PerformClick();
                        return false;
                    }
                    ((Button)(way == "OK" ? f.AcceptButton : f.CancelButton)).PerformClick();
                    return true;
                };
                App.Call("Print_Click", null, EventArgs.Empty);
                Assert.True(App.Dialog == null, way);
                Assert.True((App.Main.r > 0) == (way == "OK"), way);
                Assert.True(App.Answers());
            }
        }

        [Fact]
        public void PrintingDrawsEachSelectedViewAtFullScale()
        {
            App.NewProject();
            PrintSelect select = App.Ui(() => new PrintSelect());
            select.Side = select.frontSections = select.vtop = select.front = select.htop = true;
            typeof(RC_CAD).GetField("printSelect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(App.Main, select);
            List<int> pages = new List<int>();
            // As Print_Click does: a document to the default printer (A4) for each view, from
            // its first page, until every selected view is printed.
            App.Ui(() =>
            {
                while ((select.Side || select.frontSections || select.vtop || select.front || select.htop) && pages.Count < 10)
                {
                    foreach (string counter in new[] { "imaxSide", "i_sectionsPrint", "i_maxPrint" })
                        typeof(RC_CAD).GetField(counter, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
                    PrintDocument doc = new PrintDocument();
                    int printed = 0;
                    doc.PrintPage += (s, e) => { App.Call("doc_PrintPage", s, e); printed++; };
                    doc.EndPrint += (s, e) => App.Call("doc_EndPrint", s, e);
                    doc.Print();
                    pages.Add(printed);
                }
            });
            // 800 mm of fuselage on pages 210 mm wide takes 4 pages in the side and horizontal top
            // views; each of the 3 sections has a page, and the top and front views one each,
            // scaled to the page's width.
            Assert.Equal(new[] { 4, 3, 1, 1, 4 }, pages);
            Assert.Equal(210, App.Main.r * App.Main.DrawArea.ClientRectangle.Width, 0);
        }
    }
}
