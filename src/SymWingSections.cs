/*
 * Models a wing made of two mirrored halves. It holds root and tip dimensions, a normalised
 * airfoil outline and the two WingSection halves, and turns those numbers into outlines for the
 * front, vertical-top, side and horizontal-top views. Each view recomputes its corner points from
 * the fields with a zoom and offsets. It then draws them on screen, on a printer page or as DXF
 * lines, reflecting one half to get the other. Mouse editing runs in three steps: a test method
 * classifies the cursor against the last computed points, an init method records starting values,
 * and a selects method turns drag distance into new field values and redraws. init must run first,
 * since it creates the halves and arrays the other methods use; the point arrays are shared, so
 * whichever method last filled them decides what hit tests and erasing see.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using RcCADcs.Modules;



namespace RcCADcs
{
    public class SymWingSections
    {
        /// <summary>
        /// Value of the dragged field when a drag begins, set by the initMouseVal methods; the
        /// selects methods add the mouse offset to it. initval2 and initval3 serve the corner drags
        /// that move two or three fields at once.
        /// </summary>
        public double initval;
        public double initval2;
        public double initval3;
        /// <summary>
        /// The two halves; the texture setters write through to both, and allocate calls init on
        /// both, so they must exist before any of these run.
        /// </summary>
        WingSection Left;
        WingSection Right;
        public WingSection LeftGetSet
        {
            get
            {
                return Left;
            }
            set
            {
                Left = value;
            }
        }
        public WingSection RightGetSet
        {
            get
            {
                return Right;
            }
            set
            {
                Right = value;
            }
        }
        /// <summary>
        /// Number of airfoil points. Airfoil and Side_point hold nb + 1 entries and every loop runs
        /// from 1 to nb, so index 0 is never filled.
        /// </summary>
        public int nb;
        /// <summary>
        /// Dimensions in model units, index 1 for the root and 2 for the tip. pos2 and elevation2
        /// are offsets from the root, as the point formulas add them to pos1 and elevation1;
        /// thickness1 and thickness2 are ratios to chord length, which is why unit conversions
        /// leave them alone.
        /// </summary>
        public double span;
        public double length1;
        public double length2;
        public double thickness1;
        public double thickness2;
        public double pos1;
        public double pos2;
        public double elevation1;
        public double elevation2;
        /// <summary>
        /// Spanwise distance from the centre line to the root; the tip lies at span + shift.
        /// </summary>
        public double shift;
        RGB col;

        /// <summary>
        /// Serves three roles: the result of a hit test, the current drag mode held in paint, and
        /// the colour choice passed to drawVTop, where only blue changes anything.
        /// </summary>
        public enum WingSelect { airfoilE, airfoilB, lengthE, lengthB, whole, @out, lengthE_top, lengthB_top, blue};
        public WingSelect paint;

        /// <summary>
        /// Corner points per view, used at indices 1 to 5 with 5 repeating 1 to close the outline.
        /// They keep whatever the last computation wrote, at whatever zoom it used.
        /// </summary>
        Pixel[] VTop_point = new Pixel[6];
        Pixel[] front_point = new Pixel[6];
        Pixel[] HTop_point_top = new Pixel[6];
        Pixel[] HTop_point_down = new Pixel[6];
        /// <summary>
        /// Airfoil outline with x from 0 to 1 along the chord and z divided by normalize_airfoil so
        /// the section is close to 1 thick.
        /// </summary>
        Vector[] Airfoil;
        Vector pos, offset1, offset2;
        Pixel[] Side_point;
        public bool selected;
        /// <summary>
        /// Last hit-test result from selectsFront or selectsVTop.
        /// </summary>
        public WingSelect selected_part;
        public string airfoil_filename;
        string Ptexture_filename;
        public string qualified_texture_filename;
        public RC_CAD main;
        public RC_CAD Main
        {
            get
            {
                return main;
            }
            set
            {
                main = value;
            }
        }
        /// <summary>
        /// Valid indices are 1 to nb; index 0 is a default entry never filled.
        /// </summary>
        public virtual Vector airfoilGet(int i)
        {
            return Airfoil[i];
        }
        public virtual RGB color
        {
            get
            {
                return col;
            }
            set
            {
                col = value;
            }
        }
        /// <summary>
        /// Setting the name also passes it to both halves; the getter reads only the local copy.
        /// </summary>
        public virtual string texture_filename
        {
            get
            {
                return Ptexture_filename;
            }
            set
            {
                Left.texture_filename = value;
                Right.texture_filename = value;
                Ptexture_filename = value;
            }
        }
        /// <summary>
        /// Write-only; the flag is kept only in the two halves.
        /// </summary>
        public virtual bool texture_loaded
        {
            set
            {
                Left.texture_loaded = value;
                Right.texture_loaded = value;
            }
        }
        /// <summary>
        /// Order matters: the halves must exist before the texture setters and allocate touch them,
        /// and allocate must size Airfoil before init_airfoil fills it.
        /// </summary>
        public void init()
        {
            Left = new WingSection();
            Right = new WingSection();
            // init_airfoil fills exactly points 1 to 16, matching this count.
            nb = 16;
            texture_filename = "";
            qualified_texture_filename = "";
            texture_loaded = false;
            paint = WingSelect.@out;
            col = Plane.defaultcol;

            allocate();
            init_airfoil();
            // Runs once more after init_airfoil has filled Airfoil and set thickness1 and
            // thickness2.
            Left.init(this);
            Right.init(this);
        }

        /// <summary>
        /// Resizes Airfoil and Side_point to nb + 1 entries, keeping the leading entries that still
        /// fit. Going from nb 16 to 20 copies entries 0 to 16 and leaves 17 to 20 at default
        /// values; shrinking drops the tail. Call it whenever nb changes, before any loop up to nb.
        /// </summary>
        public void allocate()
        {
            Pixel[] poin = new Pixel[nb + 1];
            Vector[] poin2 = new Vector[nb + 1];
            if (Side_point != null)
            {
                Array.Copy(Side_point, poin, Math.Min(this.Side_point.Length, poin.Length));
            }
            Side_point = poin;
            if (Airfoil != null)
            {
                Array.Copy(Airfoil, poin2, Math.Min(this.Airfoil.Length, poin2.Length));
            }
            Airfoil = poin2;
            // Every resize re-runs init on both halves, so Left and Right must already exist.
            Left.init(this);
            Right.init(this);
        }

        /// <summary>
        /// Left is created first and only then handed to Right.createSymmetrical, so the two create
        /// calls keep this order.
        /// </summary>
        public void create()
        {
            Left.init(this);
            Right.init(this);
            Left.create();
            Right.createSymmetrical(Left);
        }
        /// <summary>
        /// Fills a default closed outline: points 1 to 8 run along the negative-z side from x = 1
        /// to x = 0, and points 9 to 16 return along the positive-z side to x = 1. Only cases 1 to
        /// 16 exist, so with nb above 16 the extra points keep their old values. Normalising at the
        /// end also sets thickness1 and thickness2.
        /// </summary>
        public void init_airfoil()
        {
            for (int i = 1; i <= nb; i++)
            {
                switch (i)
                {
                    case 1:
                        Airfoil[i].x = 1;
                        Airfoil[i].z = 0;
                        break;

                    case 2:
                        Airfoil[i].x = 0.6;
                        Airfoil[i].z = -0.06;
                        break;

                    case 3:
                        Airfoil[i].x = 0.3;
                        Airfoil[i].z = -0.065;
                        break;

                    case 4:
                        Airfoil[i].x = 0.225;
                        Airfoil[i].z = -0.0625;
                        break;

                    case 5:
                        Airfoil[i].x = 0.15;
                        Airfoil[i].z = -0.06;
                        break;

                    case 6:
                        Airfoil[i].x = 0.1;
                        Airfoil[i].z = -0.05;
                        break;

                    case 7:
                        Airfoil[i].x = 0.05;
                        Airfoil[i].z = -0.04;
                        break;

                    case 8:
                        Airfoil[i].x = 0.0;
                        Airfoil[i].z = -0.005;
                        break;

                    case 9:
                        Airfoil[i].x = 0.0;
                        Airfoil[i].z = 0.005;
                        break;

                    case 10:
                        Airfoil[i].x = 0.05;
                        Airfoil[i].z = 0.04;
                        break;

                    case 11:
                        Airfoil[i].x = 0.1;
                        Airfoil[i].z = 0.05;
                        break;

                    case 12:
                        Airfoil[i].x = 0.15;
                        Airfoil[i].z = 0.06;
                        break;

                    case 13:
                        Airfoil[i].x = 0.2;
                        Airfoil[i].z = 0.0625;
                        break;

                    case 14:
                        Airfoil[i].x = 0.3;
                        Airfoil[i].z = 0.065;
                        break;

                    case 15:
                        Airfoil[i].x = 0.6;
                        Airfoil[i].z = 0.06;
                        break;

                    case 16:
                        Airfoil[i].x = 1;
                        Airfoil[i].z = 0;
                        break;
                }
            }
            normalize_airfoil();
        }
        /// <summary>
        /// Writes one value per line in the order read expects: header, nb, the dimensions, then
        /// the colour. WriteLine formats doubles with the current culture, so a file reads back
        /// correctly under the same culture settings.
        /// </summary>
        public void save(StreamWriter sw)
        {
            sw.WriteLine("Wing Type");
            sw.WriteLine(nb);
            sw.WriteLine(span);
            sw.WriteLine(length1);
            sw.WriteLine(length2);
            sw.WriteLine(thickness1);
            sw.WriteLine(thickness2);
            sw.WriteLine(pos1);
            sw.WriteLine(pos2);
            sw.WriteLine(elevation1);
            sw.WriteLine(elevation2);
            sw.WriteLine(shift);
            sw.WriteLine(col.r);
            sw.WriteLine(col.g);
            sw.WriteLine(col.b);
        }
        /// <summary>
        /// Mirror of save: skips the header and parses the same fields in the same order. Airfoil
        /// points come from read_airfoil, which resizes the arrays for the nb it reads.
        /// </summary>
        public void read(StreamReader sr)
        {
            sr.ReadLine();
            nb = Int32.Parse(sr.ReadLine());
            span = Double.Parse(sr.ReadLine());
            length1 = Double.Parse(sr.ReadLine());
            length2 = Double.Parse(sr.ReadLine());
            thickness1 = Double.Parse(sr.ReadLine());
            thickness2 = Double.Parse(sr.ReadLine());
            pos1 = Double.Parse(sr.ReadLine());
            pos2 = Double.Parse(sr.ReadLine());
            elevation1 = Double.Parse(sr.ReadLine());
            elevation2 = Double.Parse(sr.ReadLine());
            shift = Double.Parse(sr.ReadLine());
            col.r = Double.Parse(sr.ReadLine());
            col.g = Double.Parse(sr.ReadLine());
            col.b = Double.Parse(sr.ReadLine());
        }
        /// <summary>
        /// Reads the block written by save_airfoil: header, nb, then x and z for each point on
        /// separate lines. allocate runs as soon as nb is known so the loop stays inside the
        /// arrays. Values are stored as read, with no normalisation.
        /// </summary>
        public void read_airfoil(StreamReader sr)
        {
            sr.ReadLine();
            nb = Int32.Parse(sr.ReadLine());
            allocate();
            for (int i = 1; i <= nb; i++)
            {
                Airfoil[i].x = Double.Parse(sr.ReadLine());
                Airfoil[i].z = Double.Parse(sr.ReadLine());
            }
        }
        /// <summary>
        /// Writes the stored, already normalised points, so reading them back gives the same
        /// outline without normalising again.
        /// </summary>
        public void save_airfoil(StreamWriter sw)
        {
            sw.WriteLine("Airfoil");
            sw.WriteLine(nb);
            for (int i = 1; i <= nb; i++)
            {
                sw.WriteLine(Airfoil[i].x);
                sw.WriteLine(Airfoil[i].z);
            }
        }
        /// <summary>
        /// Imports an airfoil text file. The first line is skipped as a title, and each of the next
        /// nb lines must hold x and z as the first two space-separated numbers. nb is not taken
        /// from the file, so it needs at least nb data lines; a missing line leaves line null,
        /// Split throws, and the finally block still closes both streams. Only spaces separate
        /// columns here.
        /// </summary>
        public void loadAirfoilFile(string filename)
        {
            double mini, maxi, mini2, maxi2;
            mini = 0;
            maxi = 0;
            maxi2 = 0;
            mini2 = 0;
            FileStream fs;
            StreamReader sr;
            int i;
            // FileShare.ReadWrite lets the file open even while another program has it open for
            // writing.
            fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            sr = new StreamReader(fs);
            try
            {
                sr.ReadLine();
                for (i = 1; i <= nb; i++)
                {
                    string line = sr.ReadLine();
                    string[] cols = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Airfoil files write their numbers with a dot, whatever the user's culture.
                    Airfoil[i].x = Double.Parse(cols[0], System.Globalization.CultureInfo.InvariantCulture);
                    if (Airfoil[i].x > maxi2) maxi2 = Airfoil[i].x;
                    if (Airfoil[i].x < mini2) mini2 = Airfoil[i].x;
                    Airfoil[i].z = Double.Parse(cols[1], System.Globalization.CultureInfo.InvariantCulture);
                    if (Airfoil[i].z > maxi) maxi = Airfoil[i].z;
                    if (Airfoil[i].z < mini) mini = Airfoil[i].z;

                    Console.WriteLine(line);
                    Console.WriteLine(Airfoil[i].x + "," + Airfoil[i].z);
                }
            }
            finally
            {
                sr.Close();
                fs.Close();
            }
            // Rescales z to unit thickness and sets thickness1 and thickness2 from the file's own
            // proportions.
            normalize_airfoil();
        }
        /// <summary>
        /// Estimates the section's largest thickness relative to its chord, stores it rounded to
        /// two decimals in thickness1 and thickness2, and divides every z by it. For each point i
        /// it searches points i + 2 to nb for the one nearest in x (z = mul1, distance d1) and the
        /// nearest whose z differs from mul1 (mul2, d2). It then interpolates sol = (mul1·d2 +
        /// mul2·d1)/(d1 + d2), so the closer point weighs more; high keeps the largest gap between
        /// z and sol.
        /// </summary>
        private void normalize_airfoil()
        {
            double high, d1, d2, sol, solold, mul1, mul2;
            sol = 0;
            solold = 0;
            mul1 = 0;
            mul2 = 0;
            // Any exception ends the pass without a message; thickness fields and z values keep
            // whatever was written before it.
            try
            {
                int i, k;
                double lmin, hmin;
                lmin = 1000.0;
                hmin = -1000.0;
                // hmin ends as the largest x and lmin as the smallest, so hmin − lmin is the
                // chord.
                high = -1.0;
                for (i = 1; i <= nb; i++)
                {
                    d1 = 1000000;
                    d2 = 1000000;
                    // For i + 2 >= nb both searches are skipped, d1 and d2 stay at 1000000, and
                    // sol becomes the plain average of mul1 and mul2 left from the previous point.
                    if (i + 2 < nb)
                    {
                        for (k = i + 2; k <= nb; k++)
                        {
                            if (Math.Abs(Airfoil[k].x - Airfoil[i].x) < d1)
                            {
                                mul1 = Airfoil[k].z;
                                d1 = Math.Abs(Airfoil[k].x - Airfoil[i].x);
                            }
                        }
                    }
                    if (i + 2 < nb)
                    {
                        for (k = i + 2; k <= nb; k++)
                        {
                            // Excludes every point whose z equals mul1, the first match included,
                            // so the second neighbour supplies a different height to interpolate
                            // with.
                            if (Math.Abs(Airfoil[k].x - Airfoil[i].x) < d2 && mul1 != Airfoil[k].z)
                            {
                                mul2 = Airfoil[k].z;
                                d2 = Math.Abs(Airfoil[k].x - Airfoil[i].x);
                            }
                        }
                    }
                    if (solold != 1000000)
                    {
                        // With the default outline, point 3 (x 0.3, z −0.065) finds point 14 at
                        // the same x (mul1 0.065, d1 0) and point 13 (mul2 0.0625, d2 0.1). That
                        // gives sol = 0.065 and a gap of 0.13, the largest of all points.
                        sol = (mul1 * d2 + mul2 * d1) / (d1 + d2);
                        if (Math.Abs(Airfoil[i].z - sol) > high)
                            high = Math.Abs(Airfoil[i].z - sol);
                    }
                    if (Airfoil[i].x > hmin)
                        hmin = Airfoil[i].x;
                    if (Airfoil[i].x < lmin)
                        lmin = Airfoil[i].x;
                }
                // Double division does not throw: equal smallest and largest x, or a zero gap,
                // gives infinite or NaN values here and in z instead of reaching the catch.
                thickness1 = Math.Round((high / (hmin - lmin)), 2);
                thickness2 = Math.Round((high / (hmin - lmin)), 2);
                // Dividing by the rounded ratio makes the default outline span z from −0.5 to 0.5,
                // e.g. point 3's −0.065 / 0.13 = −0.5; computeSidePoints multiplies by
                // length1·thickness1 to restore real heights.
                for (i = 1; i <= nb; i++)
                    Airfoil[i].z = Airfoil[i].z / thickness1;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Older layout: the same fields in the same order as read but with no colour lines, so col
        /// keeps its current value.
        /// </summary>
        public void readV101(StreamReader sr)
        {
            sr.ReadLine();
            nb = Int32.Parse(sr.ReadLine());
            span = Double.Parse(sr.ReadLine());
            length1 = Double.Parse(sr.ReadLine());
            length2 = Double.Parse(sr.ReadLine());
            thickness1 = Double.Parse(sr.ReadLine());
            thickness2 = Double.Parse(sr.ReadLine());
            pos1 = Double.Parse(sr.ReadLine());
            pos2 = Double.Parse(sr.ReadLine());
            elevation1 = Double.Parse(sr.ReadLine());
            elevation2 = Double.Parse(sr.ReadLine());
            shift = Double.Parse(sr.ReadLine());
        }
        /// <summary>
        /// Older layout with an extra value between the header and nb; it is read into span and
        /// then replaced by the span value that follows nb.
        /// </summary>
        public void readV0212(StreamReader sr)
        {
            sr.ReadLine();

            span = Double.Parse(sr.ReadLine());
            nb = Int32.Parse(sr.ReadLine());

            span = Double.Parse(sr.ReadLine());
            length1 = Double.Parse(sr.ReadLine());
            length2 = Double.Parse(sr.ReadLine());
            thickness1 = Double.Parse(sr.ReadLine());
            thickness2 = Double.Parse(sr.ReadLine());
            pos1 = Double.Parse(sr.ReadLine());
            pos2 = Double.Parse(sr.ReadLine());
            elevation1 = Double.Parse(sr.ReadLine());
            elevation2 = Double.Parse(sr.ReadLine());
            shift = Double.Parse(sr.ReadLine());
        }
        /// <summary>
        /// Converts the eight length fields through GeneralFunctions; thickness ratios stay
        /// unchanged. Cached view points change only at the next compute or draw.
        /// </summary>
        public void switchToInches()
        {
            GeneralFunctions fun = new GeneralFunctions();
            span = fun.toInch(span);
            length1 = fun.toInch(length1);
            length2 = fun.toInch(length2);
            pos1 = fun.toInch(pos1);
            pos2 = fun.toInch(pos2);
            elevation1 = fun.toInch(elevation1);
            elevation2 = fun.toInch(elevation2);
            shift = fun.toInch(shift);
        }
        /// <summary>
        /// Inverse of switchToInches over the same eight fields.
        /// </summary>
        public void switchToMillimeters()
        {
            GeneralFunctions fun = new GeneralFunctions();
            span = fun.toMillimeter(span);
            length1 = fun.toMillimeter(length1);
            length2 = fun.toMillimeter(length2);
            pos1 = fun.toMillimeter(pos1);
            pos2 = fun.toMillimeter(pos2);
            elevation1 = fun.toMillimeter(elevation1);
            elevation2 = fun.toMillimeter(elevation2);
            shift = fun.toMillimeter(shift);
        }
        /// <summary>
        /// Multiplies every length by k, so k = 2 turns a span of 300 into 600. Thickness ratios
        /// stay, so the section keeps its shape while growing with its chord.
        /// </summary>
        public void rescale(double k)
        {
            span *= k;
            length1 *= k;
            length2 *= k;

            pos1 *= k;
            pos2 *= k;
            elevation1 *= k;
            elevation2 *= k;
            shift *= k;


        }
        public WingSelect testPositionFront(float x, float y)
        {
            WingSelect poi = WingSelect.airfoilE;
            poi = WingSelect.@out;
            if (Math.Abs(x - front_point[1].x) < 3 && y < front_point[1].y && y > front_point[4].y)
            {
                poi = WingSelect.whole;
            }
            if (Math.Abs(x - front_point[2].x) < 3 && y < front_point[2].y && y > front_point[3].y)
            {
                poi = WingSelect.airfoilE;
            }
            return poi;
        }
        /// <summary>
        /// Records the start value of the field the drag will change, chosen as in selectsFront:
        /// with Shift the horizontal field (shift or span), without it the height (elevation1 or
        /// elevation2). It has to run before the drag's first selectsFront call, which reads
        /// initval.
        /// </summary>
        public void initMouseValFront()
        {
            if (paint == WingSelect.whole)
            {
                if (main.shiftkey == true)
                {
                    initval = shift;
                }
                else
                {
                    initval = elevation1;
                }
            }
            if (paint == WingSelect.airfoilE)
            {
                if (main.shiftkey == true)
                {
                    initval = span;
                }
                else
                {
                    initval = elevation2;
                }
            }
        }
        /// <summary>
        /// Draws the front view into an off-screen bitmap and copies it onto DrawArea. Unless
        /// main.firstPictureRefresh is set, the outline at the previous point values is first
        /// traced in white, which is why that pass runs before the points are recomputed. The four
        /// selected arguments name end points of segments to highlight, segment i running from
        /// point i − 1 to point i, with −1 for none; the mirrored half is always black.
        /// </summary>
        public void drawFront(double zoom, double xoff, double yoff, int selected1, int selected2, int selected3, int selected4)
        {
            int col;
            System.Drawing.Pen p;
            System.Drawing.Graphics dc1 = main.DrawArea.CreateGraphics();
            System.Drawing.Bitmap bmp;
            bmp = new System.Drawing.Bitmap(main.DrawArea.Width, main.DrawArea.Height);
            System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bmp);
            // Any highlight marks the wing as selected; nothing here clears the flag.
            if (selected1 != -1) selected = true;
            if (main.firstPictureRefresh == false)
            {
                main.currentX = front_point[1].x;
                main.currentY = front_point[1].y;
                for (int i = 2; i <= 5; i++)
                {
                    p = new Pen(Color.White);
                    dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)front_point[i].x, (float)front_point[i].y);
                    p.Dispose();
                    main.currentX = front_point[i].x;
                    main.currentY = front_point[i].y;
                }
                main.currentX = 2 * xoff - front_point[1].x;
                main.currentY = front_point[1].y;
                for (int i = 2; i <= 5; i++)
                {
                    p = new Pen(Color.White);
                    dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)(2 * xoff - front_point[i].x), (float)front_point[i].y);
                    p.Dispose();
                    main.currentX = 2 * xoff - front_point[i].x;
                    main.currentY = front_point[i].y;

                }
            }

            front_point[1].x = shift * zoom + xoff;
            // Point 1 is the lower root corner, half the root thickness (thickness1·length1/2)
            // below elevation1, with y negated because screen y grows downward. With elevation1
            // 10, thickness1 0.12, length1 200, zoom 2 and yoff 300 this gives −(10 − 12)·2 + 300
            // = 304.
            front_point[1].y = -(elevation1 - thickness1 * length1 / 2) * zoom + yoff;
            front_point[2].x = (span + shift) * zoom + xoff;
            // Tip corners sit at elevation1 + elevation2, so elevation2 is the tip's rise over the
            // root. Points 2 and 3 are the lower and upper tip corners and point 4 the upper root
            // corner.
            front_point[2].y = -(elevation1 + elevation2 - thickness2 * length2 / 2) * zoom + yoff;
            front_point[3].x = (span + shift) * zoom + xoff;
            front_point[3].y = -(elevation1 + elevation2 + thickness2 * length2 / 2) * zoom + yoff;
            front_point[4].x = shift * zoom + xoff;
            front_point[4].y = -(elevation1 + thickness1 * length1 / 2) * zoom + yoff;
            front_point[5].x = front_point[1].x;
            front_point[5].y = front_point[1].y;

            main.currentX = front_point[1].x;
            main.currentY = front_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                if (i == selected1 || i == selected2 || i == selected3 || i == selected4)
                {
                    col = Plane.selcol;
                }
                else
                {
                    col = System.Drawing.Color.Black.ToArgb();

                }
                p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(col));
                dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)front_point[i].x, (float)front_point[i].y);
                p.Dispose();
                main.currentX = front_point[i].x;
                main.currentY = front_point[i].y;

            }
            // The second half reflects x about the centre line x = xoff via 2·xoff − x, so with
            // xoff 400 a point at 450 lands at 350.
            main.currentX = 2 * xoff - front_point[1].x;
            main.currentY = front_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                p = new System.Drawing.Pen(System.Drawing.Color.Black);
                dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)(2 * xoff - front_point[i].x), (float)front_point[i].y);
                p.Dispose();
                main.currentX = 2 * xoff - front_point[i].x;
                main.currentY = front_point[i].y;
            }
            dc1.DrawImage(bmp, 0, 0);
            dc.Dispose();
            dc1.Dispose();
            bmp.Dispose();

            // Each draw creates a full-size Bitmap, freed above; this collects what remains.
            GC.Collect();
        }

        public void selectsFront(float x, float y)
        {
            if (paint == WingSelect.@out)
            {
                selected_part = testPositionFront(x, y);
                if (selected_part == WingSelect.whole)
                {
                    drawFront(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5);
                    selected = true;
                }
                if (selected_part == WingSelect.airfoilE)
                {
                    drawFront(main.zoom, main.xoff, main.yoff, 3, -1, -1, -1);
                    selected = true;
                }
                if (selected_part == WingSelect.@out)
                {
                    drawFront(main.zoom, main.xoff, main.yoff, -1, -1, -1, -1);
                    selected = false;
                }
            }
            if (paint == WingSelect.whole)
            {
                if (main.shiftkey == true)
                {
                    // Example: zoom 2, initval 5 and the mouse 10 pixels right of main.xloc gives
                    // shift = 10 / 2 + 5 = 10.
                    shift = (x - main.xloc) / (main.zoom) + initval;
                }
                else
                {
                    // y is negated so that dragging upward raises the root.
                    elevation1 = (-y + main.yloc) / (main.zoom) + initval;
                }
                drawFront(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5);
            }
            if (paint == WingSelect.airfoilE)
            {
                if (main.shiftkey == true)
                {
                    span = (x - main.xloc) / (main.zoom) + initval;
                }
                else
                {
                    elevation2 = (-y + main.yloc) / (main.zoom) + initval;
                }
                drawFront(main.zoom, main.xoff, main.yoff, 3, -1, -1, -1);
            }
        }
        /// <summary>
        /// Uses drawFront's geometry but draws straight onto the page with a 0.5 pen, with no
        /// erasing or highlight. It then adds a vertical Plane.fixcol line at x = xoff from 0 to
        /// 2·yoff. front_point is left in page coordinates, which hit tests and drawFront's next
        /// white pass then use.
        /// </summary>
        public void printFront(PrintPageEventArgs e, double zoom, double xoff, double yoff)
        {
            System.Drawing.Pen p = new Pen(Color.Black, 0.5f);
            front_point[1].x = shift * zoom + xoff;
            front_point[1].y = -(elevation1 - thickness1 * length1 / 2) * zoom + yoff;
            front_point[2].x = (span + shift) * zoom + xoff;
            front_point[2].y = -(elevation1 + elevation2 - thickness2 * length2 / 2) * zoom + yoff;
            front_point[3].x = (span + shift) * zoom + xoff;
            front_point[3].y = -(elevation1 + elevation2 + thickness2 * length2 / 2) * zoom + yoff;
            front_point[4].x = shift * zoom + xoff;
            front_point[4].y = -(elevation1 + thickness1 * length1 / 2) * zoom + yoff;
            front_point[5].x = front_point[1].x;
            front_point[5].y = front_point[1].y;

            double x = front_point[1].x;
            double y = front_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                e.Graphics.DrawLine(p, (float)x, (float)y, (float)front_point[i].x, (float)front_point[i].y);
                x = front_point[i].x;
                y = front_point[i].y;

            }
            x = 2 * xoff - front_point[1].x;
            y = front_point[1].y;

            for (int i = 2; i <= 5; i++)
            {
                e.Graphics.DrawLine(p, (float)x, (float)y, (float)(2 * xoff - front_point[i].x), (float)front_point[i].y);
                x = 2 * xoff - front_point[i].x;
                y = front_point[i].y;

            }
            p = new Pen(Color.FromArgb(Plane.fixcol), 0.5f);
            e.Graphics.DrawLine(p, (float)(xoff), 0, (float)(xoff), (float)(yoff * 2));
        }
        /// <summary>
        /// Writes the front outline in model units: zoom 1, zero offsets, and y negated again so
        /// heights are positive upward. Each half starts with a call passing false and layer NoName
        /// and continues with four passing true and Wing. The mirrored half negates x, the
        /// reflection about xoff = 0, and front_point keeps these model values until the next draw.
        /// </summary>
        public void saveDXF_front(StreamWriter sw)
        {
            double xoff, yoff;
            double zoom = 1;
            xoff = 0;
            yoff = 0;
            front_point[1].x = shift * zoom + xoff;
            front_point[1].y = -(elevation1 - thickness1 * length1 / 2) * zoom + yoff;
            front_point[2].x = (span + shift) * zoom + xoff;
            front_point[2].y = -(elevation1 + elevation2 - thickness2 * length2 / 2) * zoom + yoff;
            front_point[3].x = (span + shift) * zoom + xoff;
            front_point[3].y = -(elevation1 + elevation2 + thickness2 * length2 / 2) * zoom + yoff;
            front_point[4].x = shift * zoom + xoff;
            front_point[4].y = -(elevation1 + thickness1 * length1 / 2) * zoom + yoff;
            front_point[5].x = front_point[1].x;
            front_point[5].y = front_point[1].y;

            Plane.lineDXFto(sw, front_point[1].x, -front_point[1].y, 0, false, "NoName");
            for (int i = 2; i <= 5; i++)
            {
                Plane.lineDXFto(sw, front_point[i].x, -front_point[i].y, 0, true, "Wing");
            }
            Plane.lineDXFto(sw, -front_point[1].x, -front_point[1].y, 0, false, "NoName");
            for (int i = 2; i <= 5; i++)
            {
                Plane.lineDXFto(sw, -front_point[i].x, -front_point[i].y, 0, true, "Wing");

            }
        }
        /// <summary>
        /// Stores start values for a top-view drag. Corner drags that move several fields keep one
        /// start value per field: lengthE_top needs length2 and pos2, and lengthB_top needs
        /// length1, pos1 and pos2.
        /// </summary>
        public void initMouseValVTop()
        {
            if (paint == WingSelect.airfoilE)
            {
                if (main.shiftkey == true)
                {
                    initval = span;
                }
                else
                {
                    initval = pos2;
                }
            }
            if (paint == WingSelect.whole)
            {
                if (main.shiftkey == true)
                {
                    initval = shift;
                }
                else
                {
                    initval = pos1;
                }
            }
            if (paint == WingSelect.lengthE)
            {
                initval = length2;
            }
            if (paint == WingSelect.lengthB)
            {
                initval = length1;
            }
            if (paint == WingSelect.lengthE_top)
            {
                initval = length2;
                initval2 = pos2;
            }
            if (paint == WingSelect.lengthB_top)
            {
                initval = length1;
                initval2 = pos1;
                initval3 = pos2;
            }
        }
        /// <summary>
        /// Hit-tests the top view like testPositionFront, with y running from point 1, the root's
        /// front, down to point 4. Edge tests come first and the four 3-pixel corner boxes after,
        /// so a position near a corner reports the corner: point 3 lengthE, 2 lengthE_top, 4
        /// lengthB, 1 lengthB_top.
        /// </summary>
        public WingSelect testPositionVTop(float x, float y)
        {
            WingSelect poi = WingSelect.airfoilE;
            poi = WingSelect.@out;
            if (Math.Abs(x - VTop_point[1].x) < 3 && y > VTop_point[1].y && y < VTop_point[4].y)
            {
                poi = WingSelect.whole;
            }
            if (Math.Abs(x - VTop_point[2].x) < 3 && y > VTop_point[2].y && y < VTop_point[3].y)
            {
                poi = WingSelect.airfoilE;
            }
            if (Math.Abs(x - VTop_point[3].x) < 3 && Math.Abs(y - VTop_point[3].y) < 3)
            {
                poi = WingSelect.lengthE;
            }
            if (Math.Abs(x - VTop_point[2].x) < 3 && Math.Abs(y - VTop_point[2].y) < 3)
            {
                poi = WingSelect.lengthE_top;
            }
            if (Math.Abs(x - VTop_point[4].x) < 3 && Math.Abs(y - VTop_point[4].y) < 3)
            {
                poi = WingSelect.lengthB;
            }
            if (Math.Abs(x - VTop_point[1].x) < 3 && Math.Abs(y - VTop_point[1].y) < 3)
            {
                poi = WingSelect.lengthB_top;
            }
            return poi;
        }
        /// <summary>
        /// Top-view counterpart of drawFront, with the same white pass, recompute, highlight and
        /// mirror steps. Points 1 and 4 are the root's front and back at pos1 and pos1 + length1;
        /// points 2 and 3 are the tip's at pos1 + pos2 and that plus length2. With which set to
        /// blue, the unselected lines and the mirrored half use Plane.fixcol instead of black.
        /// </summary>
        public void drawVTop(double zoom, double xoff, double yoff, int selected1, int selected2, int selected3, int selected4, WingSelect which)
        {
            int col;
            System.Drawing.Pen p;
            System.Drawing.Graphics dc1 = main.DrawArea.CreateGraphics();
            System.Drawing.Bitmap bmp;
            bmp = new System.Drawing.Bitmap(main.DrawArea.Width, main.DrawArea.Height);
            System.Drawing.Graphics dc = System.Drawing.Graphics.FromImage(bmp);
            if (selected1 != -1) selected = true;
            if (main.firstPictureRefresh == false)
            {
                main.currentX = VTop_point[1].x;
                main.currentY = VTop_point[1].y;
                for (int i = 2; i <= 5; i++)
                {
                    p = new Pen(Color.White);
                    dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)VTop_point[i].x, (float)VTop_point[i].y);
                    p.Dispose();
                    main.currentX = VTop_point[i].x;
                    main.currentY = VTop_point[i].y;
                }
                main.currentX = 2 * xoff - VTop_point[1].x;
                main.currentY = VTop_point[1].y;
                for (int i = 2; i <= 5; i++)
                {
                    p = new Pen(Color.White);
                    dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)(2 * xoff - VTop_point[i].x), (float)VTop_point[i].y);
                    p.Dispose();
                    main.currentX = 2 * xoff - VTop_point[i].x;
                    main.currentY = VTop_point[i].y;

                }
            }
            VTop_point[1].x = shift * zoom + xoff;
            VTop_point[1].y = pos1 * zoom + yoff;
            VTop_point[2].x = (span + shift) * zoom + xoff;
            VTop_point[2].y = (pos1 + pos2) * zoom + yoff;
            VTop_point[3].x = (span + shift) * zoom + xoff;
            VTop_point[3].y = (pos1 + pos2 + length2) * zoom + yoff;
            VTop_point[4].x = shift * zoom + xoff;
            VTop_point[4].y = (pos1 + length1) * zoom + yoff;
            VTop_point[5].x = VTop_point[1].x;
            VTop_point[5].y = VTop_point[1].y;

            main.currentX = VTop_point[1].x;
            main.currentY = VTop_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                if (i == selected1 || i == selected2 || i == selected3 || i == selected4)
                {
                    col = Plane.selcol;
                }
                else
                    if (which == WingSelect.blue)
                    {
                        col = Plane.fixcol;
                    }
                    else
                    {
                        col = System.Drawing.Color.Black.ToArgb();

                    }
                p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(col));
                dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)VTop_point[i].x, (float)VTop_point[i].y);
                p.Dispose();
                main.currentX = VTop_point[i].x;
                main.currentY = VTop_point[i].y;

            }
            // Colour for the mirrored half, which never gets a highlight.
            if (which == WingSelect.blue)
            {
                col = Plane.fixcol;
            }
            else
            {
                col = System.Drawing.Color.Black.ToArgb();

            }
            main.currentX = 2 * xoff - VTop_point[1].x;
            main.currentY = VTop_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(col));
                dc.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)(2 * xoff - VTop_point[i].x), (float)VTop_point[i].y);
                p.Dispose();
                main.currentX = 2 * xoff - VTop_point[i].x;
                main.currentY = VTop_point[i].y;
            }
            dc1.DrawImage(bmp, 0, 0);
            dc.Dispose();
            dc1.Dispose();
            bmp.Dispose();

            GC.Collect();

        }
        /// <summary>
        /// Top-view counterpart of selectsFront with four more drag modes. Each highlight covers
        /// the segments that mode changes: lengthE lights segments 2–3 and 3–4, lengthB 3–4 and
        /// 4–5, lengthE_top 1–2 and 2–3, and lengthB_top 1–2 and 4–5.
        /// </summary>
        public void selectsVTop(float x, float y)
        {
            if (paint == WingSelect.@out)
            {
                selected_part = testPositionVTop(x, y);
                if (selected_part == WingSelect.airfoilE)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, 3, -1, -1, -1, WingSelect.whole);
                    selected = true;
                }
                if (selected_part == WingSelect.whole)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5, WingSelect.whole);
                    selected = true;
                }
                if (selected_part == WingSelect.lengthE)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, 3, 4, -1, -1, WingSelect.whole);
                    selected = true;
                }
                if (selected_part == WingSelect.lengthB)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, 5, 4, -1, -1, WingSelect.whole);
                    selected = true;
                }
                if (selected_part == WingSelect.lengthE_top)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, 2, 3, -1, -1, WingSelect.whole);
                    selected = true;
                }
                if (selected_part == WingSelect.lengthB_top)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, 2, 5, -1, -1, WingSelect.whole);
                    selected = true;
                }
                if (selected_part == WingSelect.@out)
                {
                    drawVTop(main.zoom, main.xoff, main.yoff, -1, -1, -1, -1, WingSelect.whole);
                    selected = false;
                }

            }
            if (paint == WingSelect.airfoilE)
            {
                if (main.shiftkey == true)
                {
                    span = (x - main.xloc) / (main.zoom) + initval;
                    drawVTop(main.zoom, main.xoff, main.yoff, 3, -1, -1, -1, WingSelect.whole);
                }
                else
                {
                    // y is not negated here because the top view's pos values grow downward on
                    // screen, as y does.
                    pos2 = (y - main.yloc) / (main.zoom) + initval;
                    drawVTop(main.zoom, main.xoff, main.yoff, 3, -1, -1, -1, WingSelect.whole);
                }
            }
            if (paint == WingSelect.whole)
            {
                if (main.shiftkey == true)
                {
                    shift = (x - main.xloc) / (main.zoom) + initval;
                }
                else
                {
                    pos1 = (y - main.yloc) / (main.zoom) + initval;
                }
                drawVTop(main.zoom, main.xoff, main.yoff, 2, 3, 4, 5, WingSelect.whole);
            }
            if (paint == WingSelect.lengthE)
            {

                length2 = (y - main.yloc) / (main.zoom) + initval;
                drawVTop(main.zoom, main.xoff, main.yoff, 3, 4, -1, -1, WingSelect.whole);
            }
            if (paint == WingSelect.lengthB)
            {
                length1 = (y - main.yloc) / (main.zoom) + initval;
                drawVTop(main.zoom, main.xoff, main.yoff, 5, 4, -1, -1, WingSelect.whole);
            }
            if (paint == WingSelect.lengthE_top)
            {
                // Moving the tip's front corner by d adds d to pos2 and takes it from length2, so
                // the tip's back at pos1 + pos2 + length2 stays put. Dragging 8 pixels down at
                // zoom 2 moves pos2 by +4 and length2 by −4.
                length2 = -(y - main.yloc) / (main.zoom) + initval;
                pos2 = (y - main.yloc) / (main.zoom) + initval2;
                drawVTop(main.zoom, main.xoff, main.yoff, 2, 3, -1, -1, WingSelect.whole);
            }
            if (paint == WingSelect.lengthB_top)
            {
                // Moving the root's front corner shifts pos1 by d and takes d from length1 and
                // pos2, so the root's back (pos1 + length1) and the tip's front (pos1 + pos2) keep
                // their positions.
                length1 = -(y - main.yloc) / (main.zoom) + initval;
                pos1 = (y - main.yloc) / (main.zoom) + initval2;
                pos2 = -(y - main.yloc) / (main.zoom) + initval3;
                drawVTop(main.zoom, main.xoff, main.yoff, 2, 5, -1, -1, WingSelect.whole);
            }


        }
        /// <summary>
        /// Largest x among the four top-view corners from the last computation, never below 0 since
        /// the search starts at 0. Point 5 is skipped as it repeats point 1.
        /// </summary>
        public double xMaxVtopGet()
        {
            double poi = 0;
            poi = 0;
            for (int i = 1; i <= 4; i++)
            {
                if (VTop_point[i].x > poi) poi = VTop_point[i].x;
            }
            return poi;
        }
        /// <summary>
        /// Same as xMaxVtopGet, for y.
        /// </summary>
        public double yMaxVtopGet()
        {
            double poi = 0;
            poi = 0;
            for (int i = 1; i <= 4; i++)
            {
                if (VTop_point[i].y > poi) poi = VTop_point[i].y;
            }
            return poi;
        }
        /// <summary>
        /// Draws the top view on the page with a 0.5 pen and no highlight, moving main.currentX and
        /// main.currentY as its cursor. Like printFront, it leaves VTop_point in page coordinates.
        /// </summary>
        public void printVTop(PrintPageEventArgs e, double zoom, double xoff, double yoff)
        {
            System.Drawing.Pen p = new Pen(Color.Black, 0.5f);
            VTop_point[1].x = shift * zoom + xoff;
            VTop_point[1].y = pos1 * zoom + yoff;
            VTop_point[2].x = (span + shift) * zoom + xoff;
            VTop_point[2].y = (pos1 + pos2) * zoom + yoff;
            VTop_point[3].x = (span + shift) * zoom + xoff;
            VTop_point[3].y = (pos1 + pos2 + length2) * zoom + yoff;
            VTop_point[4].x = shift * zoom + xoff;
            VTop_point[4].y = (pos1 + length1) * zoom + yoff;
            VTop_point[5].x = VTop_point[1].x;
            VTop_point[5].y = VTop_point[1].y;

            main.currentX = VTop_point[1].x;
            main.currentY = VTop_point[1].y;
            for (int i = 2; i <= 5; i++)
            {
                e.Graphics.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)VTop_point[i].x, (float)VTop_point[i].y);
                main.currentX = VTop_point[i].x;
                main.currentY = VTop_point[i].y;

            }
            main.currentX = 2 * xoff - VTop_point[1].x;
            main.currentY = VTop_point[1].y;
            for (int i = 2; i <= 5; i++)
            {

                e.Graphics.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)(2 * xoff - VTop_point[i].x), (float)VTop_point[i].y);
                main.currentX = 2 * xoff - VTop_point[i].x;
                main.currentY = VTop_point[i].y;

            }
        }

        /// <summary>
        /// Writes the top outline as four separate lines per half in model units. i + 1 reaches
        /// point 5, which equals point 1, so the outline closes; y is negated and the mirrored half
        /// negates x.
        /// </summary>
        public void saveDXF_vtop(StreamWriter sw)
        {
            double xoff, yoff;
            double zoom = 1;
            xoff = 0;
            yoff = 0;
            VTop_point[1].x = shift * zoom + xoff;
            VTop_point[1].y = pos1 * zoom + yoff;
            VTop_point[2].x = (span + shift) * zoom + xoff;
            VTop_point[2].y = (pos1 + pos2) * zoom + yoff;
            VTop_point[3].x = (span + shift) * zoom + xoff;
            VTop_point[3].y = (pos1 + pos2 + length2) * zoom + yoff;
            VTop_point[4].x = shift * zoom + xoff;
            VTop_point[4].y = (pos1 + length1) * zoom + yoff;
            VTop_point[5].x = VTop_point[1].x;
            VTop_point[5].y = VTop_point[1].y;

            for (int i = 1; i <= 4; i++)
            {
                Plane.lineDXF(sw, VTop_point[i].x, -VTop_point[i].y, 0, VTop_point[i + 1].x, -VTop_point[i + 1].y, 0, "Wing");
            }
            for (int i = 1; i <= 4; i++)
            {
                Plane.lineDXF(sw, -VTop_point[i].x, -VTop_point[i].y, 0, -VTop_point[i + 1].x, -VTop_point[i + 1].y, 0, "Wing");
            }
        }

        /// <summary>
        /// Draws the root section outline from Side_point straight onto DrawArea in Plane.fixcol,
        /// with no bitmap and no erasing, closing back to point 1. Side_point must first be filled
        /// by computeSidePoints with the current zoom and offsets.
        /// </summary>
        public void drawSide(double zoom, double xoff, double yoff)
        {
            System.Drawing.Pen p;
            System.Drawing.Graphics dc1 = main.DrawArea.CreateGraphics();
            main.currentX = Side_point[1].x;
            main.currentY = (int)Side_point[1].y;

            for (int i = 2; i <= nb; i++)
            {
                p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(Plane.fixcol));
                dc1.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[i].x, (float)Side_point[i].y);
                p.Dispose();
                main.currentX = Side_point[i].x;
                main.currentY = Side_point[i].y;

            }
            p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(Plane.fixcol));
            dc1.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[1].x, (float)Side_point[1].y);
            p.Dispose();
            main.currentX = Side_point[1].x;
            main.currentY = Side_point[1].y;
            dc1.Dispose();
        }

        /// <summary>
        /// Turns the normalised airfoil into the root section in screen coordinates. x is scaled by
        /// the root chord and z by chord times thickness1; both are then offset by pos1 and
        /// elevation1, zoomed and flipped. Point 3 of the default airfoil (0.3, −0.5) with length1
        /// 200 and thickness1 0.13 gives (60, −13) before the offsets.
        /// </summary>
        public void computeSidePoints(double zoom, double xoff, double yoff)
        {
            for (int i = 1; i <= nb; i++)
            {
                Side_point[i].x = Airfoil[i].x * length1;
                Side_point[i].y = Airfoil[i].z * length1 * thickness1;
            }
            for (int i = 1; i <= nb; i++)
            {
                Side_point[i].x = (Side_point[i].x + pos1) * zoom + xoff;
                Side_point[i].y = -(Side_point[i].y + elevation1) * zoom + yoff;
            }
        }
        /// <summary>
        /// Prints from Side_point as last computed, so computeSidePoints must be called with the
        /// page's zoom and offsets beforehand.
        /// </summary>
        public void printSide(PrintPageEventArgs e)
        {
            main.currentX = Side_point[1].x;
            main.currentY = Side_point[1].y;
            System.Drawing.Pen p = new Pen(Color.Black, 0.5f);
            for (int i = 2; i <= nb; i++)
            {
                e.Graphics.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[i].x, (float)Side_point[i].y);
                main.currentX = Side_point[i].x;
                main.currentY = Side_point[i].y;

            }
            e.Graphics.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)Side_point[1].x, (float)Side_point[1].y);

        }
        /// <summary>
        /// Recomputes Side_point at zoom 1 with no offsets, so it holds model units afterwards and
        /// drawSide or printSide need a fresh computeSidePoints. The y negation undoes the screen
        /// flip.
        /// </summary>
        public void saveDXF_side(StreamWriter sw)
        {
            computeSidePoints(1, 0, 0);
            Plane.lineDXFto(sw, Side_point[1].x, -Side_point[1].y, 0, false, "NoName");
            for (int i = 2; i <= nb; i++)
            {
                Plane.lineDXFto(sw, Side_point[i].x, -Side_point[i].y, 0, true, "Wing");

            }
            Plane.lineDXFto(sw, Side_point[1].x, -Side_point[1].y, 0, true, "Wing");
        }
        /// <summary>
        /// Draws both outlines from the HTop arrays directly on DrawArea in Plane.fixcol, with no
        /// erasing; computeHTopPoints must run first. Each array closes on itself through point 5.
        /// </summary>
        public void drawHTop()
        {
            
            System.Drawing.Pen p;
            System.Drawing.Graphics dc1 = main.DrawArea.CreateGraphics();
            main.currentX = HTop_point_top[1].x;
            main.currentY = HTop_point_top[1].y;


            for (int i = 2; i <= 5; i++)
            {
                p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(Plane.fixcol));
                dc1.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)HTop_point_top[i].x, (float)HTop_point_top[i].y);
                p.Dispose();
                main.currentX = HTop_point_top[i].x;
                main.currentY = HTop_point_top[i].y;

            }
            main.currentX = HTop_point_down[1].x;
            main.currentY = HTop_point_down[1].y;
            for (int i = 2; i <= 5; i++)
            {
                p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(Plane.fixcol));
                dc1.DrawLine(p, (float)main.currentX, (float)main.currentY, (float)HTop_point_down[i].x, (float)HTop_point_down[i].y);
                p.Dispose();
                main.currentX = HTop_point_down[i].x;
                main.currentY = HTop_point_down[i].y;

            }
            dc1.Dispose();
        }
        /// <summary>
        /// Lays the half wing out with chord along x and span along y: points 1 and 2 are the
        /// root's front and back at y = −shift, and points 3 and 4 the tip's back and front at
        /// −(shift + span). The second array reflects each point about y = yoff, so with yoff 300 a
        /// y of 250 becomes 350.
        /// </summary>
        public void computeHTopPoints(double zoom, double xoff, double yoff)
        {
            HTop_point_top[1].x = pos1 * zoom + xoff;
            HTop_point_top[1].y = -shift * zoom + yoff;
            HTop_point_top[2].x = (pos1 + length1) * zoom + xoff;
            HTop_point_top[2].y = -shift * zoom + yoff;
            HTop_point_top[3].x = (pos1 + pos2 + length2) * zoom + xoff;
            HTop_point_top[3].y = -(shift + span) * zoom + yoff;
            HTop_point_top[4].x = (pos1 + pos2) * zoom + xoff;
            HTop_point_top[4].y = -(shift + span) * zoom + yoff;
            HTop_point_top[5].x = HTop_point_top[1].x;
            HTop_point_top[5].y = HTop_point_top[1].y;
            for (int i = 1; i <= 5; i++)
            {
                HTop_point_down[i].x = HTop_point_top[i].x;
                HTop_point_down[i].y = 2 * yoff - HTop_point_top[i].y;
            }
        }

    }
}
