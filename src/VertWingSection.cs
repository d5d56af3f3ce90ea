using System;
using System.Drawing;
using Tao.OpenGl;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using RcCADcs.Modules;
namespace RcCADcs
{
    /// <summary>
    /// A vertical fin section: the rudder.
    /// </summary>
    public class VertWingSection
    {
        /// <summary>
        /// Initial value for a vertical fin section
        /// </summary>
        public double initval;
        /// <summary>
        /// Initial value 2 ob a vertical fin section
        /// </summary>
        public double initval2;

        /// <summary>
        /// Initial value 3 on a vertical fin section
        /// </summary>
        public double initval3;
        /// <summary>
        /// How many airfoil coordinates on a vertical fin section
        /// </summary>
        public int nb;
        /// <summary>
        /// Span for a vertical fin section
        /// </summary>
        public double span;
        /// <summary>
        /// Length on root for a vertical fin section
        /// </summary>
        public double length1;
        /// <summary>
        /// Length on tip for a vertical fin section
        /// </summary>
        public double length2;
        /// <summary>
        /// Thickness factor on root for a vertical fin section
        /// </summary>
        public double thickness1;
        /// <summary>
        /// Thickness factor on tip for a vertical fin section
        /// </summary>
        public double thickness2;
        /// <summary>
        /// Shift for root for a vertical fin section
        /// </summary>
        public double pos1;
        /// <summary>
        /// Shift for tip for a vertical fin section
        /// </summary>
        public double pos2;
        /// <summary>
        ///  Shift for father vertical fin section
        /// </summary>
        public double shift;
        /// <summary>
        /// Tilt for root for a vertical fin section
        /// </summary>
        public double offset1;
        /// <summary>
        /// Tilt for tip for a vertical fin section
        /// </summary>
        public double offset2;

        /// <summary>
        /// Colo rvariable for a vertical fin section
        /// </summary>
        private RGB col;
        /// <summary>
        /// paint on scren when dragginf fo vertial fin section
        /// </summary>
        public SymWingSections.WingSelect paint;

        /// <summary>
        /// Airfoil coordinates for root for a vertical fin section
        /// </summary>
        private Vector[] airfoil1;

        /// <summary>
        /// Airfoil coordiantes for tip for a vertical fin section
        /// </summary>
        private Vector[] airfoil2;

        /// <summary>
        /// Raw airfoil
        /// </summary>
        private double[] raw_airfoil;

        /// <summary>
        /// General position of a vertical fin section
        /// </summary>
        private Vector pos;

        /// <summary>
        /// Boolens variable to watch if a vertical fin section is seelcted
        /// </summary>
        public bool selected;

       
        public RudderSelect selected_part;

       
        //texturing vars
        public string texture_filename;
        public string qualified_texture_filename;
        public bool texture_loaded;
        private byte[] texture;

        public enum RudderSelect
        {
            airfoilE, airfoilB, lengthE, lengthB, whole, @out, blue,
            lengthE_front, lengthB_front, cleanup
        }
        public int xtex; //size of texture image in file
        public int ytex; //size of texture image in file

        private double[] tex1; //current tex coords on root
        private double[] tex2; //current tex coords on tip
                               //    coordinate system for texture is normalized : uses percent of chord and span

        /// <summary>
        /// Preferences for a vertical fin section
        /// </summary>
        public static Prefs prefs;

        /// <summary>
        /// Address of main program
        /// </summary>
        public static RC_CAD main;

        /// <summary>
        /// Bitmap for image
        /// </summary>
        public static Bitmap bitmap;

        /// <summary>
        /// Image in memory
        /// </summary>
        private BitmapData bitmapData;

        private Pixel[] Side_point = new Pixel[6];
        private Pixel[] front_point = new Pixel[6];
        private Pixel[] VTop_point = new Pixel[6];

        ///<summary>
        /// property BitMap
        /// </summary>
        public static Bitmap BitMap
        {
            get { return bitmap; }
            set { bitmap = value; }
        }
        /// <summary>
        /// Get main program
        /// </summary>
        public static RC_CAD Main
        {
            get { return main; }
            set { main = value; }
        }

        /// <summary>
        /// Get preferences
        /// </summary>
        public static Prefs Preferences
        {
            get { return prefs; }
            set { prefs = value; }
        }

        /// <summary>
        /// Init vertical fin section
        /// </summary>
        public void init()
        {
            span = 150;

            length1 = 150;
            thickness1 = 0.10;
            pos1 = 650;

            length2 = 80;
            thickness2 = 0.10;
            pos2 = 100;
            offset1 = 0.0;
            offset2 = 0.0;
            shift = 30;
            nb = 16;
            paint = SymWingSections.WingSelect.@out;

            texture_filename = "";
            qualified_texture_filename = "";
            texture_loaded = false;

            col = Plane.defaultcol;
        }

        /// <summary>
        /// Provides vertical fin section tex1[i]  from index
        /// </summary>
        /// <param name="i">index</param>
        /// <returns></returns>
        public double tex1get(int i) { return tex1[i]; }

        /// <summary>
        ///  Provides vertical fin section tex2[i]  from index
        /// </summary>
        /// <param name="i">index</param>
        /// <returns></returns>
        public double tex2get(int i) { return tex2[i]; }

        ///<summary>
        /// Provides airfoil1 from i
        /// </summary>
        /// <param name="i">index</param>
        /// <param name="s">parameter</param>
        /// <returns></returns>
        public Vector airfoil1Get(int i, bool s)
        {
            // Vector is copied here, so changing t leaves airfoil1 unchanged. If Vector were a
            // class, this would modify the stored point.
            Vector t = airfoil1[i];
            if (s == true)
            {
                // With s set, the root y moves by -2*offset1, which mirrors the root about y = 0,
                // because y = offset1 + local y. The local y changes sign only through the offset;
                // the profile is symmetric anyway.
                t.y = t.y - 2.0 * offset1;
            }
            return t;
        }

        /// <summary>
        ///  Provides airfoil2 from i
        /// </summary>
        /// <param name="i">index</param>
        /// <param name="s">parameter</param>
        /// <returns></returns>
        public Vector airfoil2Get(int i, bool s)
        {
            Vector t = airfoil2[i];
            if (s == true)
            {
                // Same mirroring for the tip, whose lateral placement is offset1 + offset2.
                t.y = t.y - 2.0 * (offset1 + offset2);
            }
            return t;
        }

        ///<summary>
        /// Provides raw_airfoil from i
        /// </summary>
        /// <param name="i">index</param>
        /// <returns></returns>
        public double raw_airfoilGet(int i)
        {
            return raw_airfoil[i];
        }

        /// <summary>
        /// Provides actual color of vertical fin section
        /// </summary>
        public RGB color
        {
            get { return col; }
            set { col = value; }
        }

        /// <summary>
        ///  Save all parameters of vertical fin section to sw 
        /// </summary>
        /// <param name="sw">variable to read and write file</param>
        public void save(StreamWriter sw)
        {
            sw.WriteLine("Rudder");
            sw.WriteLine(nb);
            sw.WriteLine(span);
            sw.WriteLine(length1);
            sw.WriteLine(length2);
            sw.WriteLine(thickness1);
            sw.WriteLine(thickness2);
            sw.WriteLine(pos1);
            sw.WriteLine(pos2);
            sw.WriteLine(offset1);
            sw.WriteLine(offset2);
            sw.WriteLine(shift);
            sw.WriteLine(col.r);
            sw.WriteLine(col.g);
            sw.WriteLine(col.b);
        }
        /// <summary>
        /// Read all parameters of vertical  fin section from sr 
        /// </summary>
        /// <param name="sr">variable to se for reading the file</param>
        public void read(StreamReader sr)
        {
            // Skips the "Rudder" tag line written first by save; the order of the fields below
            // must match save exactly.
            sr.ReadLine();
            nb = int.Parse(sr.ReadLine());
            span = double.Parse(sr.ReadLine());
            length1 = double.Parse(sr.ReadLine());
            length2 = double.Parse(sr.ReadLine());
            thickness1 = double.Parse(sr.ReadLine());
            thickness2 = double.Parse(sr.ReadLine());
            pos1 = double.Parse(sr.ReadLine());
            pos2 = double.Parse(sr.ReadLine());
            offset1 = double.Parse(sr.ReadLine());
            offset2 = double.Parse(sr.ReadLine());
            shift = double.Parse(sr.ReadLine());
            // col is assigned into field by field, so it must already hold an RGB instance, set by
            // init.
            col.r = double.Parse(sr.ReadLine());
            col.g = double.Parse(sr.ReadLine());
            col.b = double.Parse(sr.ReadLine());
        }

        ///<summary>
        /// Read all paramaters of vetical fin section from sr  with V1.01 version
        /// </summary>
        /// <param name="sr">variable to read file</param>
        public void readV101(StreamReader sr)
        {
            // V1.01 files end after shift and carry no colour, so col keeps whatever value it had
            // before.
            sr.ReadLine();
            nb = int.Parse(sr.ReadLine());
            span = double.Parse(sr.ReadLine());
            length1 = double.Parse(sr.ReadLine());
            length2 = double.Parse(sr.ReadLine());
            // corde
            thickness1 = double.Parse(sr.ReadLine());
            thickness2 = double.Parse(sr.ReadLine());
            pos1 = double.Parse(sr.ReadLine());
            pos2 = double.Parse(sr.ReadLine());
            offset1 = double.Parse(sr.ReadLine());
            offset2 = double.Parse(sr.ReadLine());
            shift = double.Parse(sr.ReadLine());
        }

        /// <summary>
        /// Read all paramaters of vetical fin section from sr  with V3.0 version
        /// </summary>
        /// <param name="sr">variable to read file</param>
        public void readV030(StreamReader sr)
        {
            sr.ReadLine();
            // compatibility V3.0, there are 13 params and we need 12
            span = double.Parse(sr.ReadLine());
            nb = int.Parse(sr.ReadLine());
            span = double.Parse(sr.ReadLine());
            length1 = double.Parse(sr.ReadLine());
            length2 = double.Parse(sr.ReadLine());
            // corde
            thickness1 = double.Parse(sr.ReadLine());
            thickness2 = double.Parse(sr.ReadLine());
            pos1 = double.Parse(sr.ReadLine());
            pos2 = double.Parse(sr.ReadLine());
            offset1 = double.Parse(sr.ReadLine());
            offset2 = double.Parse(sr.ReadLine());
            shift = double.Parse(sr.ReadLine());
        }

        /// <summary>
        /// Read all paramaters of vertical fin section from sr with V2.xx version
        /// </summary>
        /// <param name="sr"></param>
        public void readV0212(StreamReader sr)
        {
            sr.ReadLine();
            // compatibility V2.0, there are 13 params and we need 12
            span = double.Parse(sr.ReadLine());
            nb = int.Parse(sr.ReadLine());
            span = double.Parse(sr.ReadLine());
            length1 = double.Parse(sr.ReadLine());
            length2 = double.Parse(sr.ReadLine());
            // chord
            thickness1 = double.Parse(sr.ReadLine());
            thickness2 = double.Parse(sr.ReadLine());
            pos1 = double.Parse(sr.ReadLine());
            pos2 = double.Parse(sr.ReadLine());
            // These two values sit where offset1 and offset2 are and are discarded, so the offsets
            // keep their previous values.
            double.Parse(sr.ReadLine());
            double.Parse(sr.ReadLine());
            shift = double.Parse(sr.ReadLine());
        }

        /// <summary>
        ///  Switch all parameters of vertical fin section to inches unit
        /// </summary>
        public void switchToInches()
        {
            // Only length-type fields are converted. thickness1/2 are ratios of chord and nb is a
            // count, so they stay as they are.
            GeneralFunctions Gf = new GeneralFunctions();
            span = Gf.toInch(span);
            length1 = Gf.toInch(length1);
            length2 = Gf.toInch(length2);
            pos1 = Gf.toInch(pos1);
            pos2 = Gf.toInch(pos2);
            offset1 = Gf.toInch(offset1);
            offset2 = Gf.toInch(offset2);
            shift = Gf.toInch(shift);
        }

        /// <summary>
        /// Switch all parameters of vertical fin section to millimeters unit
        /// </summary>
        public void switchToMillimeters()
        {
            GeneralFunctions Gf = new GeneralFunctions();
            span = Gf.toMillimeter(span);
            length1 = Gf.toMillimeter(length1);
            length2 = Gf.toMillimeter(length2);
            pos1 = Gf.toMillimeter(pos1);
            pos2 = Gf.toMillimeter(pos2);
            offset1 = Gf.toMillimeter(offset1);
            offset2 = Gf.toMillimeter(offset2);
            shift = Gf.toMillimeter(shift);
        }

        /// <summary>
        ///  rescale all parameters of vertical fin section to k ratio
        /// </summary>
        /// <param name="k">ratio factor</param>
        public void rescale(double k)
        {
            // Thickness factors are relative to chord and scale implicitly with length1/length2.
            span = span * k;
            length1 = length1 * k;
            length2 = length2 * k;
            pos1 = pos1 * k;
            pos2 = pos2 * k;
            offset1 = offset1 * k;
            offset2 = offset2 * k;
            shift = shift * k;
        }

        /// <summary>
        /// Computes A vertical fin section position
        /// </summary>
        /// <param name="x">x parameter</param>
        /// <param name="y">y parameter </param>
        ///<returns></returns>
        public SymWingSections.WingSelect testPositionFront(float x, float y)
        {
            // This initial value is overwritten below; the effective default is @out.
            SymWingSections.WingSelect res = SymWingSections.WingSelect.airfoilE;

            //   4________________3
            //   |                |
            //   Out=1 _      _2 E=2
            //        \\Airfoilb=6
            //         \\Blue=5
            //          \\  WHOLE=3 
            //          _)
            //         Airfoil=7
            //           WHOLE=4


            res = SymWingSections.WingSelect.@out;

            //WHOLE return

            if (Math.Abs(y - front_point[1].y) < 3 && (x > front_point[1].x & x < front_point[2].x))
                res = SymWingSections.WingSelect.whole;


            //Airfoilb return
            if (Math.Abs(y - front_point[4].y) < 3 && (x > front_point[4].x & x < front_point[3].x))
                res = SymWingSections.WingSelect.airfoilE;

            return (res);
        }
        /// <summary>
        /// Inits MouseVal for a vertical fin section
        /// </summary>
        public void initMouseValFront()
        {
            if (paint == SymWingSections.WingSelect.whole)
            {
                // Shift drags vertically and alters shift; a plain drag moves sideways and alters
                // offset1. This initval is the base that selectsFront adds the mouse delta to.
                if (main.shiftkey == true) initval = shift;
                else initval = offset1;
            }
            if (paint == SymWingSections.WingSelect.airfoilE)
            {
                if (main.shiftkey == true) initval = span;
                else initval = offset2;
            }
        }

        /// <summary>
        /// Draws a vertical fin section form front view
        /// </summary>
        /// <param name="which">parameter to test </param>
        public void drawFront(RudderSelect which)
        {
            int couleur;
            couleur = Color.Black.ToArgb();

            Pen t;
            Graphics g;

            if (which == RudderSelect.@out) couleur = Color.Black.ToArgb();
            if (which == RudderSelect.blue) couleur = Plane.fixcol;
            if (which == RudderSelect.cleanup) couleur = Color.White.ToArgb();
            // Returns before drawing but after colour selection, so nothing is drawn during the
            // first refresh.
            if (main.firstPictureRefresh == true) return;
            g = main.DrawArea.CreateGraphics();

            main.currentX = front_point[1].x;
            main.currentY = front_point[1].y;

            for (int i = 2; i <= 5; i++)
            {
                t = new Pen(Color.FromArgb(couleur));
                g.DrawLine(t, (float)main.currentX, (float)main.currentY, (float)front_point[i].x, (float)front_point[i].y);
                t.Dispose();
                main.currentX = front_point[i].x;
                main.currentY = front_point[i].y;
            }
            // A mirrored copy about the centre line x = xoff is drawn only when the fin is off
            // centre; a centred fin would overlap itself.
            if (offset1 != 0 || offset2 != 0)
            {
                // Reflection about xoff: x' = 2*xoff - x, e.g. xoff 300, x 320 gives 280.
                main.currentX = 2 * main.xoff - front_point[1].x;
                main.currentY = front_point[1].y;

                for (int i = 2; i <= 5; i++)
                {
                    t = new Pen(Color.FromArgb(couleur));
                    g.DrawLine(t, (float)main.currentX, (float)main.currentY, (float)(2 * main.xoff - front_point[i].x), (float)front_point[i].y);
                    t.Dispose();
                    main.currentX = 2 * main.xoff - front_point[i].x;
                    main.currentY = front_point[i].y;
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// Computes vertical fin section front points
        /// </summary>
        /// <param name="zoom">zoom factor</param>
        /// <param name="xoff">delta for x</param>
        /// <param name="yoff">delta for y</param>
        public void computeFrontPoints(double zoom, double xoff, double yoff)
        {
            //   4________________3
            //   |                |
            //   Out=1 ______2

            front_point[1].x = (offset1 - thickness1 * length1 / 2) * zoom + xoff;
            // Screen y grows downward, so model heights are negated; the root sits at -shift and
            // the tip at -(shift+span).
            front_point[1].y = -(shift) * zoom + yoff;

            front_point[2].x = (offset1 + thickness1 * length1 / 2) * zoom + xoff;
            front_point[2].y = -(shift) * zoom + yoff;

            front_point[3].x = (offset1 + offset2 + thickness2 * length2 / 2) * zoom + xoff;
            front_point[3].y = -(shift + span) * zoom + yoff;

            front_point[4].x = (offset1 + offset2 - thickness2 * length2 / 2) * zoom + xoff;
            front_point[4].y = -(shift + span) * zoom + yoff;

            // Point 5 repeats point 1 so the 2..5 loop closes the outline.
            front_point[5].x = front_point[1].x;
            front_point[5].y = front_point[1].y;
        }

        /// <summary>
        ///  Prints a vertical fin section on front view
        /// </summary>
        /// <param name="e">variable to print</param>
        /// <param name="zoom">zoom factor</param>
        /// <param name="xoff">delta for x</param>
        /// <param name="yoff">delta for y</param>
        public void printFront(PrintPageEventArgs e, double zoom, double xoff, double yoff)
        {
            computeFrontPoints(zoom, xoff, yoff);
            main.currentX = front_point[1].x;
            main.currentY = front_point[1].y;

            for (int i = 2; i <= 5; i++)
            {
                e.Graphics.DrawLine(new Pen(Color.Black, 0.5f), (float)main.currentX, (float)main.currentY, (float)front_point[i].x, (float)front_point[i].y);
                main.currentX = front_point[i].x;
                main.currentY = front_point[i].y;
            }
            if (offset1 != 0 || offset2 != 0)
            {
                // The mirror uses the xoff parameter here rather than main.xoff, so printed
                // offsets stay consistent with this print layout.
                main.currentX = 2 * xoff - front_point[1].x;
                main.currentY = front_point[1].y;

                for (int i = 2; i <= 5; i++)
                {
                    e.Graphics.DrawLine(new Pen(Color.Black, 0.5f), (float)main.currentX, (float)main.currentY, (float)(2 * xoff - front_point[i].x), (float)front_point[i].y);
                    main.currentX = 2 * xoff - front_point[i].x;
                    main.currentY = front_point[i].y;
                }
            }

        }
        /// <summary>
        /// selects a vertical fin section position
        /// </summary>
        /// <param name="x">x parameter</param>
        /// <param name="y">y parameter</param>
        public void selectsFront(float x, float y)
        {

            // The WingSelect value is cast straight into RudderSelect, so this depends on the two
            // enums sharing numeric values for whole, airfoilE and @out.
            selected_part = (RudderSelect)testPositionFront((float)x, (float)y);

            //whole
            if (selected_part == RudderSelect.whole)
            {
                computeFrontPoints(main.zoom, main.xoff, main.yoff);
                drawFront(RudderSelect.@out);
                selected = true;
            }

            //airfoilb
            if (selected_part == RudderSelect.airfoilE)
            {
                computeFrontPoints(main.zoom, main.xoff, main.yoff);
                drawFront(RudderSelect.@out);
                selected = true;
            }

            //deselect
            if (selected_part == RudderSelect.@out)
            {
                computeFrontPoints(main.zoom, main.xoff, main.yoff);
                drawFront(RudderSelect.@out);
                selected = false;
            }

            if (paint == SymWingSections.WingSelect.whole)
            {
                if (main.shiftkey == true)
                {
                    // New value = base captured at drag start + mouse delta / zoom. For example, a
                    // 40-pixel upward move at zoom 2 adds 20. y is negated because screen y grows
                    // downward.
                    shift = ((-y + main.yloc) / main.zoom) + initval;
                }
                else
                {
                    offset1 = ((x - main.xloc) / main.zoom) + initval;
                }
                // The old outline is erased in white before points are recomputed, because
                // drawFront uses the stored points.
                drawFront(RudderSelect.cleanup);
                computeFrontPoints(main.zoom, main.xoff, main.yoff);
                drawFront(RudderSelect.@out);
            }

            //third handlebar===========================
            if (paint == SymWingSections.WingSelect.airfoilE)
            {
                if (main.shiftkey == true)
                {
                    span = ((-y + main.yloc) / main.zoom) + initval;
                }
                else
                {
                    offset2 = ((x - main.xloc) / main.zoom) + initval;
                }
                drawFront(RudderSelect.cleanup);
                computeFrontPoints(main.zoom, main.xoff, main.yoff);
                drawFront(RudderSelect.@out);
            }
        }
        /// <summary>
        /// Saves a vertical fin section in a dxf file
        /// </summary>
        /// <param name="sw">variable to read / write in file</param>
        public void saveDXF_front(StreamWriter sw)
        {

            // Computed at zoom 1 with no offset, so DXF values are model units. y is negated back
            // to upward-positive.
            computeFrontPoints(1, 0, 0);

            Plane.lineDXFto(sw, front_point[1].x, -(front_point[1].y), 0, false, "NoName");

            for (int i = 2; i <= 5; i++)
                Plane.lineDXFto(sw, front_point[i].x, -(front_point[i].y), 0, true, "Fin");

            if (offset1 != 0 || offset2 != 0)
            {
                // The mirror is about x = 0 in model space, which is equivalent to 2*xoff - x on
                // screen.
                Plane.lineDXFto(sw, -(front_point[1].x), -(front_point[1].y), 0, false, "NoName");

                for (int i = 2; i <= 5; i++)
                    Plane.lineDXFto(sw, -(front_point[i].x), -(front_point[i].y), 0, true, "Fin");
            }
        }

        /// <summary>
        ///  Inits MouseVal for a vertical fin section
        /// </summary>
        public void initMouseValSide()
        {
            //third handlebar=========================
            if (paint == SymWingSections.WingSelect.airfoilE)
            {
                if (main.shiftkey == true) initval = span;
                else initval = pos2;
            }

            if (paint == SymWingSections.WingSelect.whole)
            {
                if (main.shiftkey == true) initval = shift;
                else initval = pos1;
            }

            if (paint == SymWingSections.WingSelect.lengthE)
            {
                initval = length2;
            }

            if (paint == SymWingSections.WingSelect.lengthB)
            {
                initval = length1;
            }

            if (paint == SymWingSections.WingSelect.blue)
            {
                initval = length1;
                initval2 = pos1;
                initval3 = pos2;
            }

            // lengthB_top drags the tip's front corner: chord and tip shift change oppositely so
            // the trailing tip point stays fixed.
            if (paint == SymWingSections.WingSelect.lengthB_top)
            {
                initval = length2;
                initval2 = pos2;
            }
        }
        /// <summary>
        ///  Computes a vertical fin section position
        /// </summary>
        /// <param name="x">x parameter</param>
        /// <param name="y">y parameter</param>
        /// <returns></returns>
        public SymWingSections.WingSelect testPositionSide(float x, float y)
        {
            // This initial value is overwritten below; @out is the default.
            SymWingSections.WingSelect res = SymWingSections.WingSelect.airfoilE;

            //   4________________3
            //   |                |
            //   Out=1 _      _2 E=2
            //        \\Airfoilb=6
            //         \\Blue=5
            //          \\  WHOLE=3 
            //          _)
            //         Airfoil=7
            //           WHOLE=4
            res = SymWingSections.WingSelect.@out;

            //WHOLE return
            if (Math.Abs(y - Side_point[1].y) < 3 && (x > Side_point[1].x & x < Side_point[2].x))
                res = SymWingSections.WingSelect.whole;


            //Airfoilb return
            if (Math.Abs(y - Side_point[3].y) < 3 && (x < Side_point[3].x & x > Side_point[4].x))
                res = SymWingSections.WingSelect.airfoilE;

            //E return
            if (Math.Abs(y - Side_point[3].y) < 3 && Math.Abs(x - Side_point[3].x) < 3)
                res = SymWingSections.WingSelect.lengthE;

            //B return
            if (Math.Abs(y - Side_point[2].y) < 3 && Math.Abs(x - Side_point[2].x) < 3)
                res = SymWingSections.WingSelect.lengthB;

            //B top return
            if (Math.Abs(y - Side_point[4].y) < 3 && Math.Abs(x - Side_point[4].x) < 3)
                res = SymWingSections.WingSelect.lengthB_top;

            //blue return
            if (Math.Abs(y - Side_point[1].y) < 3 & Math.Abs(x - Side_point[1].x) < 3)
            {
                res = SymWingSections.WingSelect.blue;
            }

            return (res);
        }
        /// <summary>
        ///  Draws a vertical fin section from side view
        /// </summary>
        /// <param name="zoom">zoom factor</param>
        /// <param name="xoff">delta for x parameter</param>
        /// <param name="yoff">delta for y parameter</param>
        /// <param name="selected1">first value to select</param>
        /// <param name="selected2">second value to select</param>
        /// <param name="selected3">third value to select</param>
        /// <param name="selected4">fourth value to select</param>
        /// <param name="which">variable to test</param>
        public void drawSide(double zoom, double xoff, double yoff, int selected1, int selected2, int selected3, int selected4, RudderSelect which)
        {
            int couleur;
            Pen t;
            Graphics g;
            System.Drawing.Bitmap b;
            g = main.DrawArea.CreateGraphics();
            // A fresh blank bitmap per call is blitted over the whole area, so the white erase
            // below only affects this temporary image.
            b = new System.Drawing.Bitmap(main.DrawArea.Width, main.DrawArea.Height);
            Graphics myGraphics = Graphics.FromImage(b);	// Create in-memory image
            // Any highlighted edge marks the fin selected; -1 means no edge.
            if (selected1 != -1) selected = true;
            if (main.firstPictureRefresh == false)
            {
                //erase last draw
                main.currentX = Side_point[1].x;
                main.currentY = Side_point[1].y;
                for (int i = 2; i <= 5; i++)
                {
                    t = new Pen(Color.White);
                    myGraphics.DrawLine(t, (float)main.currentX, (float)main.currentY, (float)Side_point[i].x, (float)Side_point[i].y);
                    t.Dispose();
                    main.currentX = Side_point[i].x;
                    main.currentY = Side_point[i].y;
                }
            }
            Side_point[1].x = (pos1) * zoom + xoff;
            Side_point[1].y = -(shift) * zoom + yoff;

            Side_point[2].x = (pos1 + length1) * zoom + xoff;
            Side_point[2].y = -(shift) * zoom + yoff;

            Side_point[3].x = (pos1 + pos2 + length2) * zoom + xoff;
            Side_point[3].y = -(span + shift) * zoom + yoff;

            Side_point[4].x = (pos1 + pos2) * zoom + xoff;
            Side_point[4].y = -(span + shift) * zoom + yoff;

            Side_point[5].x = Side_point[1].x;
            Side_point[5].y = Side_point[1].y;

            //drawing
            main.currentX = Side_point[1].x;
            main.currentY = Side_point[1].y;

            for (int i = 2; i <= 5; i++)
            {
                // selectedN values are edge end indices 2..5, where edge i runs from point i-1 to
                // point i.
                if (i == selected1 || i == selected2 || i == selected3 || i == selected4)
                {
                    couleur = Plane.selcol;
                }
                else
                    couleur = Color.Black.ToArgb();

                // blue overrides every highlight colour.
                if (which == RudderSelect.blue)
                    couleur = Plane.fixcol;

                t = new Pen(Color.FromArgb(couleur));
                myGraphics.DrawLine(t, (float)main.currentX, (float)main.currentY, (float)Side_point[i].x, (float)Side_point[i].y);
                t.Dispose();
                main.currentX = Side_point[i].x;
                main.currentY = Side_point[i].y;
            }
            g.DrawImage(b, 0, 0);
            myGraphics.Dispose();
            g.Dispose();
            b.Dispose();
            GC.Collect();
        }
        /// <summary>
        ///  select a vertical fin section from side view
        /// </summary>
        /// <param name="x">x parameter</param>
        /// <param name="y">y parameter</param>
        public void selectsSide(float x, float y)
        {
            // Hit testing happens only when no drag is active; otherwise paint names the part
            // being dragged.
            if (paint == SymWingSections.WingSelect.@out)
            {
                selected_part = (RudderSelect)testPositionSide((float)x, (float)y);
                //airfoilE
                if (selected_part == RudderSelect.airfoilE)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, 4, -1, -1, -1, RudderSelect.whole);
                    selected = true;
                }

                //whole
                if (selected_part == RudderSelect.whole)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5, RudderSelect.whole);
                    selected = true;
                }

                //lengthE
                if (selected_part == RudderSelect.lengthE)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, 3, 4, -1, -1, RudderSelect.whole);
                    selected = true;
                }

                //lengthB
                if (selected_part == RudderSelect.lengthB)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, 2, 3, -1, -1, RudderSelect.whole);
                    selected = true;
                }

                //lengthE front
                if (selected_part == RudderSelect.lengthE_front)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, 5, 4, -1, -1, RudderSelect.whole);
                    selected = true;
                }

                //lengthB_front
                if (selected_part == RudderSelect.lengthB_front)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, 5, 2, -1, -1, RudderSelect.whole);
                    selected = true;
                }

                //deselect
                if (selected_part == RudderSelect.@out)
                {
                    drawSide(main.zoom, main.xoff, main.yoff, -1, -1, -1, -1, RudderSelect.whole);
                    selected = false;
                }
            }

            if (paint == SymWingSections.WingSelect.airfoilE)
            {
                if (main.shiftkey == true)
                {
                    span = ((-y + main.yloc) / main.zoom) + initval;
                    drawSide(main.zoom, main.xoff, main.yoff, 4, -1, -1, -1, RudderSelect.whole);
                }
                else
                {
                    pos2 = ((x - main.xloc) / main.zoom) + initval;
                    drawSide(main.zoom, main.xoff, main.yoff, 4, -1, -1, -1, RudderSelect.whole);
                }
            }

            if (paint == SymWingSections.WingSelect.whole)
            {
                if (main.shiftkey == true)
                {
                    shift = ((-y + main.yloc) / main.zoom) + initval;
                    drawSide(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5, RudderSelect.whole);
                }
                else
                {
                    pos1 = ((x - main.xloc) / main.zoom) + initval;
                    drawSide(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5, RudderSelect.whole);
                }
            }


            if (paint == SymWingSections.WingSelect.lengthE)
            {
                length2 = ((x - main.xloc) / main.zoom) + initval;
                drawSide(main.zoom, main.xoff, main.yoff, 3, 4, -1, -1, RudderSelect.whole);
            }

            if (paint == SymWingSections.WingSelect.lengthB)
            {
                length1 = ((x - main.xloc) / main.zoom) + initval;
                drawSide(main.zoom, main.xoff, main.yoff, 2, 3, -1, -1, RudderSelect.whole);
            }
            if (paint == SymWingSections.WingSelect.lengthB_top)
            {
                // Moving the tip front corner right shortens the tip chord and increases its shift
                // by the same amount, so the tip trailing point stays put.
                length2 = -((x - main.xloc) / main.zoom) + initval;
                pos2 = ((x - main.xloc) / main.zoom) + initval2;
                drawSide(main.zoom, main.xoff, main.yoff, 5, 4, -1, -1, RudderSelect.whole);
            }

            if (paint == SymWingSections.WingSelect.blue)
            {
                // Moving the root front corner: root chord shrinks, root pos grows, and tip pos
                // (relative to root) shrinks by the same delta, so both the root trailing point
                // and the whole tip stay fixed.
                length1 = -((x - main.xloc) / main.zoom) + initval;
                pos1 = ((x - main.xloc) / main.zoom) + initval2;
                pos2 = -((x - main.xloc) / main.zoom) + initval3;
                drawSide(main.zoom, main.xoff, main.yoff, 5, 2, -1, -1, RudderSelect.whole);
            }
        }
        /// <summary>
        ///  Prints a vertical fin section form side view
        /// </summary>
        /// <param name="e">variable to print</param>
        /// <param name="zoom">zoom factor</param>
        /// <param name="xoff">delta for x</param>
        /// <param name="yoff">delta for y</param>
        public void printSide(PrintPageEventArgs e, double zoom, double xoff, double yoff)
        {
            // Same geometry as drawSide, recomputed so printing does not depend on the last screen
            // draw.
            Side_point[1].x = (pos1) * zoom + xoff;
            Side_point[1].y = -(shift) * zoom + yoff;

            Side_point[2].x = (pos1 + length1) * zoom + xoff;
            Side_point[2].y = -(shift) * zoom + yoff;

            Side_point[3].x = (pos1 + pos2 + length2) * zoom + xoff;
            Side_point[3].y = -(span + shift) * zoom + yoff;

            Side_point[4].x = (pos1 + pos2) * zoom + xoff;
            Side_point[4].y = -(span + shift) * zoom + yoff;

            Side_point[5].x = Side_point[1].x;
            Side_point[5].y = Side_point[1].y;

            //drawing
            main.currentX = (float)Side_point[1].x;
            main.currentY = (float)Side_point[1].y;

            for (int i = 2; i <= 5; i++)
            {
                e.Graphics.DrawLine(new Pen(Color.Black, 0.5f), (float)main.currentX, (float)main.currentY, (float)Side_point[i].x, (float)Side_point[i].y);
                main.currentX = (float)Side_point[i].x;
                main.currentY = (float)Side_point[i].y;
            }
        }
        /// <summary>
        /// Saves a vertical fin section in a dxf file from side view
        /// </summary>
        /// <param name="sw">Variable to read write in a file</param>
        public void saveDXF_side(StreamWriter sw)
        {
            int i;
            double xoff, yoff;
            double zoom = 1;

            xoff = 0;
            yoff = 0;

            Side_point[1].x = (pos1) * zoom + xoff;
            Side_point[1].y = -(shift) * zoom + yoff;

            Side_point[2].x = (pos1 + length1) * zoom + xoff;
            Side_point[2].y = -(shift) * zoom + yoff;

            Side_point[3].x = (pos1 + pos2 + length2) * zoom + xoff;
            Side_point[3].y = -(span + shift) * zoom + yoff;

            Side_point[4].x = (pos1 + pos2) * zoom + xoff;
            Side_point[4].y = -(span + shift) * zoom + yoff;

            Side_point[5].x = Side_point[1].x;
            Side_point[5].y = Side_point[1].y;

            Plane.lineDXFto(sw, Side_point[1].x, -(Side_point[1].y), 0, false, "NoName");

            for (i = 2; i <= 5; i++)
                Plane.lineDXFto(sw, Side_point[i].x, -Side_point[i].y, 0, true, "Fin");

        }
        /// <summary>
        /// Draw a vertical fin section from top view
        /// </summary>
        public void drawVTop()
        {
            int couleur;

            Pen t;
            Graphics g = main.DrawArea.CreateGraphics();

            main.currentX = VTop_point[1].x;
            main.currentY = VTop_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                couleur = Plane.fixcol;
                t = new Pen(Color.FromArgb(couleur));
                g.DrawLine(t, (float)main.currentX, (float)main.currentY, (float)VTop_point[i].x, (float)VTop_point[i].y);
                t.Dispose();
                main.currentX = VTop_point[i].x;
                main.currentY = VTop_point[i].y;
            }

            // The top view is mirrored when shift is non-zero, unlike the front view, which tests
            // the offsets.
            if (shift != 0)
            {
                main.currentX = 2 * main.xoff - VTop_point[1].x;
                main.currentY = VTop_point[1].y;

                for (int i = 2; i <= 5; i++)
                {
                    couleur = Plane.fixcol;
                    t = new Pen(Color.FromArgb(couleur));
                    g.DrawLine(t, (float)main.currentX, (float)main.currentY, (float)(2 * main.xoff - VTop_point[i].x), (float)VTop_point[i].y);
                    t.Dispose();
                    main.currentX = 2 * main.xoff - VTop_point[i].x;
                    main.currentY = VTop_point[i].y;
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// Computes vertical fin section top points
        /// </summary>
        /// <param name="zoom">zoom factor</param>
        /// <param name="xoff">delta for x</param>
        /// <param name="yoff">delta for y</param>
        public void computeVTopPoints(double zoom, double xoff, double yoff)
        {
            // Top view is a rectangle one root chord long and thickness1*length1 wide, centred on
            // offset1. Example defaults: 0.10*150 = 15 wide.
            VTop_point[1].x = (offset1 + thickness1 * length1 / 2) * zoom + xoff;
            VTop_point[1].y = pos1 * zoom + yoff;

            VTop_point[2].x = (offset1 + thickness1 * length1 / 2) * zoom + xoff;
            VTop_point[2].y = (pos1 + length1) * zoom + yoff;

            VTop_point[3].x = (offset1 - thickness1 * length1 / 2) * zoom + xoff;
            VTop_point[3].y = (pos1 + length1) * zoom + yoff;

            VTop_point[4].x = (offset1 - thickness1 * length1 / 2) * zoom + xoff;
            VTop_point[4].y = (pos1) * zoom + yoff;

            VTop_point[5].x = VTop_point[1].x;
            VTop_point[5].y = VTop_point[1].y;

        }

        /// <summary>
        /// Prints a vertical fin section from top view
        /// </summary>
        /// <param name="e">value to print</param>
        public void printVTop(PrintPageEventArgs e)
        {
            //drawing
            main.currentX = VTop_point[1].x;
            main.currentY = VTop_point[1].y;

            for (int i = 2; i <= 5; i++)
            {
                e.Graphics.DrawLine(new Pen(Color.Black), (float)main.currentX, (float)main.currentY, (float)VTop_point[i].x, (float)VTop_point[i].y);
                main.currentX = VTop_point[i].x;
                main.currentY = VTop_point[i].y;
            }
            if (shift != 0)
            {
                main.currentX = 2 * main.xoff - VTop_point[1].x;
                main.currentY = VTop_point[1].y;

                for (int i = 2; i <= 5; i++)
                {
                    e.Graphics.DrawLine(new Pen(Color.Black), (float)main.currentX, (float)main.currentY, (float)(2 * main.xoff - VTop_point[i].x), (float)VTop_point[i].y);
                    main.currentX = 2 * main.xoff - VTop_point[i].x;
                    main.currentY = VTop_point[i].y;
                }
            }
        }

        /// <summary>
        /// Saves a vertical fin section in a dxf file from top view
        /// </summary>
        /// <param name="sw">Variable to read write in a file</param>
        public void saveDXF_vtop(StreamWriter sw)
        {
            computeVTopPoints(1, 0, 0);
            Plane.lineDXFto(sw, VTop_point[1].x, -(VTop_point[1].y), 0, false, "NoName");

            for (int i = 2; i <= 5; i++)
                Plane.lineDXFto(sw, VTop_point[i].x, -(VTop_point[i].y), 0, true, "Fin");

            if (shift != 0)
            {
                Plane.lineDXFto(sw, -(VTop_point[1].x), -(VTop_point[1].y), 0, false, "NoName");

                for (int i = 2; i <= 5; i++)
                    Plane.lineDXFto(sw, -VTop_point[i].x, -VTop_point[i].y, 0, true, "Fin");
            }

        }

        /// <summary>
        /// creates a vertical fin section
        /// </summary>
        public void create()
        {
            int i;
            Vector pos1, pos2;

            pos1 = new Vector();
            pos2 = new Vector();

            pos1.x = this.pos1;
            // Tip position is relative to the root: x = pos1 + pos2, lateral = offset1 + offset2,
            // height = shift + span.
            pos2.x = pos1.x + this.pos2;

            pos1.y = offset1;
            pos2.y = offset1 + offset2;

            pos1.z = shift;
            pos2.z = pos1.z + span;

            {
                // Grows or shrinks the buffer to nb+1 slots, keeping any old entries; index 0 is
                // never used, points live at 1..nb.
                Vector[] temp_vector = new Vector[nb + 1];
                if (airfoil1 != null)
                    Array.Copy(airfoil1, temp_vector, Math.Min(airfoil1.Length, temp_vector.Length));
                airfoil1 = temp_vector;
            }

            // initAirfoil writes only indices 1..nb, so it must run after the resize above, or a
            // larger nb would index past the old array.
            initAirfoil(airfoil1, pos1, length1, thickness1);

            {
                Vector[] temp_vector = new Vector[nb + 1];
                if (airfoil2 != null)
                    Array.Copy(airfoil2, temp_vector, Math.Min(airfoil2.Length, temp_vector.Length));
                airfoil2 = temp_vector;
            }

            initAirfoil(airfoil2, pos2, length2, thickness2);

            {
                double[] temp_vector = new double[nb + 1];
                if (raw_airfoil != null)
                    Array.Copy(raw_airfoil, temp_vector, Math.Min(raw_airfoil.Length, temp_vector.Length));
                raw_airfoil = temp_vector;
            }

            for (i = 1; i <= nb; i++)
            {
                // Root x positions expressed as a fraction of root chord, with the root position
                // removed: 0 at the leading point, 1 at the trailing point. A zero length1 divides
                // by zero and yields infinity or NaN rather than throwing.
                raw_airfoil[i] = (airfoil1[i].x - this.pos1) / length1;
            }

            //texture creation
            if (texture_loaded)
            {
                //allocate memory for texture
                {
                    double[] temp_vector = new double[nb + 1];
                    if (tex1 != null)
                        Array.Copy(tex1, temp_vector, Math.Min(tex1.Length, temp_vector.Length));
                    tex1 = temp_vector;
                }

                {
                    double[] temp_vector = new double[nb + 1];
                    if (tex2 != null)
                        Array.Copy(tex2, temp_vector, Math.Min(tex2.Length, temp_vector.Length));
                    tex2 = temp_vector;
                }

                //compute tex coords

                for (i = 1; i <= (nb / 2); i++)
                {
                    // Both tip and root subtract this.pos1, so tip coordinates include the tip's
                    // own shift pos2. The result is scaled by span and by the image aspect
                    // ytex/xtex; xtex or span of zero gives infinity or NaN.
                    tex1[i] = (airfoil1[i].x - this.pos1) / span * ytex / xtex;
                    tex2[i] = (airfoil2[i].x - this.pos1) / span * ytex / xtex;
                }

                //symmetric
                for (i = (nb / 2) + 1; i <= nb; i++)
                {
                    tex1[i] = tex1[nb + 1 - i];
                    tex2[i] = tex2[nb + 1 - i];
                }
            }
        }

        /// <summary>
        /// Computes all Vectors for airfoil
        /// </summary>
        /// <param name="v">vector variable</param>
        /// <param name="offset">offset for vector</param>
        /// <param name="length">length of a vertical fin section</param>
        /// <param name="thickness">thickness of a vertical fin section</param>
        private void initAirfoil(Vector[] v, Vector offset, double length, double thickness)
        {
            // Eight fixed profile stations are written whatever nb is. With the default nb = 16,
            // nb/2 = 8 covers them exactly. A smaller nb leaves stations beyond nb/2 unscaled and
            // later overwritten by the mirror. An nb below 8 overflows the array at v[8].
            v[1].x = 0;
            v[1].z = 0;
            v[2].x = 0.05;
            v[2].z = 0.8;
            v[3].x = 0.1;
            v[3].z = 1;
            v[4].x = 0.15;
            v[4].z = 1.2;
            v[5].x = 0.2;
            v[5].z = 1.25;
            v[6].x = 0.3;
            v[6].z = 1.3;
            v[7].x = 0.6;
            v[7].z = 1.2;
            v[8].x = 1;
            v[8].z = 0;
            //the profile is given for a thickness = 2.6*height, so you have to divide by 2.6 to get the
            //real height
            for (int i = 1; i <= nb / 2; i++)
                v[i].z = (v[i]).z / 2.6;

            for (int i = 1; i <= nb / 2; i++)
            {
                // z is used as a scratch height until here, then moved into y and cleared; the
                // final z comes only from the offset.
                v[i].x = v[i].x * length;
                v[i].y = v[i].z * length * thickness;
                v[i].z = 0;

            }
            // Lower surface: point i mirrors point nb-i+1 with y negated, so the section closes
            // back to the leading point.
            for (int i = nb / 2 + 1; i <= nb; i++)
            {
                v[i].x = v[nb - i + 1].x;
                v[i].y = -v[nb - i + 1].y;
                v[i].z = 0;
            }

            //adding the offset
            for (int i = 1; i <= nb; i++)
            {
                // The offset is added after mirroring so both surfaces share the same placement.
                v[i].x = v[i].x + offset.x;
                v[i].y = v[i].y + offset.y;
                v[i].z = v[i].z + offset.z;
            }
        }

        /// <summary>
        /// Updates a vertical fin section texture
        /// </summary>
        public void textureMap()
        {

            // The Plane.create delegate is passed as the coordinate callback, not this section's
            // create.
            Program.textureMap(texture_filename, ref texture_loaded, ref xtex, ref ytex, bitmap,
                ref bitmapData, new Program.create_texcoords_Delegate(Plane.create), RotateFlipType.RotateNoneFlipNone);

        }
        private static Program.create_texcoords_Delegate m;
    }
}
