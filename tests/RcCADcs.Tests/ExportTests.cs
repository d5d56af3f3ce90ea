using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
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
            string file = App.TempDir() + "red.bmp";
            using (System.Drawing.Bitmap red = new System.Drawing.Bitmap(64, 32))
            {
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                red.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            Func<Color, bool> isRed = c => c.R > 40 && c.R > 2 * c.G && c.R > 2 * c.B;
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
            App.Ui(() => Plane.createFile(version, file));
            string text = File.ReadAllText(file);
            Assert.StartsWith("#VRML V2.0 utf8", text);
            foreach (string part in new[] { "WingLeft", "WingRight", "StabLeft", "StabRight", "Fuselage", "Rudder", "Equipment" })
                Assert.Contains("# " + part, text);
            // The trailing edge of each wing tip: 180 + 10 + 150 along, 700 out, at elevation 50.
            Assert.Contains("340 700 50,", text);
            Assert.Contains("340 -700 50,", text);
            Assert.Equal(text.Split('[').Length, text.Split(']').Length);
        }

        [Fact]
        public void DxfExportWritesTheViewShown()
        {
            App.NewProject();
            string dir = App.TempDir();
            App.Ui(() =>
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
            }
        }

        [Fact]
        public void PrintingDrawsEachSelectedViewAtFullScale()
        {
            App.NewProject();
            PrintSelect select = App.Ui(() => new PrintSelect());
            select.Side = select.frontSections = select.vtop = select.front = select.htop = true;
            typeof(RC_CAD).GetField("printSelect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(App.Main, select);
            typeof(RC_CAD).GetField("imaxSide", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
            typeof(RC_CAD).GetField("i_sectionsPrint", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
            typeof(RC_CAD).GetField("i_maxPrint", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
            PageSettings a4 = new PageSettings();
            a4.PaperSize = new PaperSize("A4", 827, 1169);
            int pages = 0;
            while (select.Side || select.frontSections || select.vtop || select.front || select.htop)
            {
                // An A4 page at one pixel a millimetre.
                using (System.Drawing.Bitmap page = new System.Drawing.Bitmap(210, 297))
                {
                    page.SetResolution(25.4f, 25.4f);
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(0, 0, 827, 1169), new Rectangle(0, 0, 827, 1169), a4);
                        App.Call("doc_PrintPage", null, e);
                    }
                    pages++;
                    Assert.True(Inked(page) > 0, "page " + pages);
                }
                Assert.True(pages < 50);
            }
            // 800 mm of fuselage on 210 mm wide pages takes 4 pages in the side and horizontal top
            // views; each of the 3 sections has a page, and the top and front views one each.
            Assert.Equal(4 + 3 + 1 + 1 + 4, pages);
            App.Call("doc_EndPrint", null, null);
        }

        static int Inked(System.Drawing.Bitmap page)
        {
            int n = 0;
            for (int y = 0; y < page.Height; y++)
                for (int x = 0; x < page.Width; x++)
                    if (page.GetPixel(x, y).R < 128)
                        n++;
            return n;
        }
    }
}
