/*
 * Models one fuselage as a chain of cross-sections, each with width, height, elevation, position
 * along the body, two superellipse exponents and a bias, and turns them into screen drawings,
 * printouts, DXF output and a 3D point grid. Per-section values live in parallel arrays indexed by
 * storage slot, while order[] maps each display position to its storage slot, and sel_sec is a
 * display position. drawSide, drawHTop, computeVTopPoints and computeFrontPoints store screen
 * coordinates in the *_point arrays, and the testPosition*, selects* and initMouseVal* methods
 * read them to hit-test and drag, so a view has to be drawn before it is hit-tested. The static
 * main and prefs must be set before any instance is built.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;

namespace RcCADcs.Modules {
public class MeshSections {
    /// <summary>
    /// initval and initval2 hold the dragged values as they were at mouse-down; the selects*
    /// methods add the scaled mouse offset to them.
    /// </summary>
    public double initval;
    public double initval2;
    /// <summary>
    /// Scale used by drawSection, set by zoomSectionSet so the selected section fits the editor.
    /// </summary>
    public double szoom;
    public int nb_sections;
    public int nb_cross;
    /// <summary>
    /// 3D outline grid built by create, indexed [cross point, display section], both counted from
    /// 1.
    /// </summary>
    private Vector[,] section;
    /// <summary>
    /// Per-section values indexed by storage slot; the loops start at 1, and order[] tells which
    /// slot each display position uses.
    /// </summary>
    private double[] height;
    private double[] wide;
    private double[] pos;
    private double[] elevation;
    private double[] curvature;
    private double[] curvature2;
    private double[] bias_curve;
    /// <summary>
    /// order[d] is the storage slot of the section at display position d; insertSection appends new
    /// data at the last slot and only rearranges this mapping.
    /// </summary>
    private int[] order;
    /// <summary>
    /// Texture coordinates for each grid point, filled by create.
    /// </summary>
    private Pixel[,] tex;
    /// <summary>
    /// Scratch copies for the smoothing methods, so each point is smoothed from its neighbours' old
    /// values.
    /// </summary>
    private double[] total_old;
    private double[] Total;
    private double[] elevation_old;
    private double[] wide_old;
    /// <summary>
    /// Exponent in use while one half of an outline is computed; drawSection, computeFrontPoints
    /// and create overwrite it.
    /// </summary>
    public double curv;
    public bool cut;
    public bool transparent;
    /// <summary>
    /// Sideways offset of the whole shape; when it is nonzero the views also draw a mirrored twin.
    /// </summary>
    public double shift;
    /// <summary>
    /// pos_offset and elevation_offset move every section along the body and upward without
    /// changing the per-section values.
    /// </summary>
    public double pos_offset;
    public double elevation_offset;
    /// <summary>
    /// With uniqueCurvature set, curvatureSet, curvature2Set and bias_curveSet write the value into
    /// every section.
    /// </summary>
    public bool uniqueCurvature;
    public bool linkedCurvatures;
    private RGB col;
    /// <summary>
    /// Screen coordinates of the side view, filled by drawSide and also overwritten by printSide
    /// and saveDXF_side; testPositionSide and the next white pass of drawSide read them.
    /// </summary>
    private Pixel[] side_point_down;
    private Pixel[] side_point_top;
    /// <summary>
    /// front_point [cross, section] is filled by computeFrontPoints, VTop_point by
    /// computeVTopPoints with 2·nb_sections slots, and the two htop arrays by drawHTop.
    /// </summary>
    private Pixel[,] front_point;
    private Pixel[] VTop_point;
    private Pixel[] htopbottom_point;
    private Pixel[] htoptop_point;
    /// <summary>
    /// Current drag mode; out means nothing is being dragged, so the selects* methods only
    /// hit-test.
    /// </summary>
    public MeshSelect paint;
    /// <summary>
    /// Display position of the selected section; the getters and setters act only while it lies in
    /// 1..nb_sections.
    /// </summary>
    public int sel_sec;
    public bool selected;
    public MeshSelect selected_part;
    public string texture_filename;
    public string qualified_texture_filename;
    public bool texture_loaded;
    private byte[] texture;
    public int xtex;
    public int ytex;
    /// <summary>
    /// Static, so every instance shares them; they must be assigned through Main and Preferences
    /// before the constructor runs.
    /// </summary>
    private static Prefs prefs;
    private static RC_CAD main;
    private static Bitmap bitmap;
    private BitmapData bitmapData;
    private static Program.create_texcoords_Delegate texcoordsDelegate;

    # region local modification
    public static RC_CAD Main {
    get { return main; }
    set { main = value; }
    }
    public static Prefs Preferences {
    get { return prefs; }    
    set { prefs = value; }
    }
    public static Bitmap bitmapGetSet {
    get { return bitmap; }
    set { bitmap = value; }
    }
    internal Pixel texGet(int i_cross, int i_sections) { return tex[i_cross, i_sections]; }
    /// <summary>
    /// With s true the y of the grid point is moved by -2·shift, which gives a point on the outline
    /// centred on -shift instead of +shift: shift 30 and y 80 give -10.
    /// </summary>
    internal Vector SectionGet(int i_cross, int i_sections, bool s) {
        Vector retVal = section[i_cross, i_sections];
        if (s)
            retVal.y = section[i_cross, i_sections].y - 2 * shift; 
        return retVal;
    }
    internal RGB color {
        get { return col; }
        set { col = value; }
    }
    # endregion

    // --- DATAS: PARTS SIZES AND POLYGONS ---

    // size and curvature about plane transv section
    public double lengthPoint() {
        int i;
        // Far end of the body, the largest pos plus pos_offset; with no sections the sentinel
        // start is returned plus the offset.
        double d = -10000000.0;
        for (i = 1; i <= nb_sections; i++) if (pos[i] > d) d = pos[i];
        return d + pos_offset;
    }
    public double startpoint() {
        int i;
        double d = 10000000.0;
        // Near end of the body, found by the same scan with the smallest pos.
        for (i = 1; i <= nb_sections; i++) if (pos[i] < d) d = pos[i];
        return d + pos_offset;
    }
    public double maxElevationPoint() {
        // Highest top over all sections (elevation + height + offset); saveDXF_htop uses it to
        // place the front outlines.
        double d = 0;
        d = -10000000.0;
        for (int i = 1; i <= nb_sections; i++)
            if (elevation[i]+height[i]+elevation_offset>d) d=elevation[i] + height[i] + elevation_offset;
        return d;
    }
    public double minElevationPoint() {
        double d = 0;
        // Lowest bottom over all sections; the scan starts from 100000, so the result never
        // exceeds that value.
        d = 100000.0;
        for (int i = 1; i <= nb_sections; i++)
            if (elevation[i] + elevation_offset < d) d = elevation[i] + elevation_offset;
        return d;
    }
    public double maxWidthPoint() {
        double d = 0;
        // Largest width; -1 when there are no sections.
        d = -1;
        for (int i = 1; i <= nb_sections; i++)
            if (wide[i]>d) d=wide[i];
        return d;
    }
    public double widthGet() {
        double d = 0;
        // Each getter and setter from here on works on the selected section through
        // order[sel_sec]; with sel_sec outside 1..nb_sections a getter returns 0 and a setter does
        // nothing.
        if (sel_sec > 0 && sel_sec <= nb_sections) d = wide[order[sel_sec]];
        return d;
    }
    public void widthSet(double w) {
        if (sel_sec > 0 && sel_sec <= nb_sections) wide[order[sel_sec]] = w;
    }
    public double heightGet() {
        double d = 0;
        if (sel_sec > 0 && sel_sec <= nb_sections) d = height[order[sel_sec]];
        return d;
    }
    public void heightSet(double h) {
        if (sel_sec > 0 && sel_sec <= nb_sections) height[order[sel_sec]] = h;
    }
    public double elevationGet() {
        double d = 0;
        if (sel_sec > 0 && sel_sec <= nb_sections) d = elevation[order[sel_sec]];
        return d;
    }
    public void elevationSet(double e) {
        if (sel_sec > 0 && sel_sec <= nb_sections) elevation[order[sel_sec]] = e;
    }
    public double posGet() {
        double d = 0;
        if (sel_sec > 0 && sel_sec <= nb_sections) d = pos[order[sel_sec]];
        return d;
    }
    public void posSet(double e) {
        if (sel_sec > 0 && sel_sec <= nb_sections) pos[order[sel_sec]] = e;
    }
    public double curvatureGet() {
        double d = 0;
        if (sel_sec > 0 && sel_sec <= nb_sections) d = curvature[order[sel_sec]];
        return d;
    }
    public void curvatureSet(double e) {
        if (sel_sec > 0 && sel_sec <= nb_sections) {
            // With uniqueCurvature set the value goes to every section and the method returns
            // early; curvature2Set and bias_curveSet follow the same rule.
            if (uniqueCurvature) {
                for (int i = 1; i <= nb_sections; i++) { curvature[order[i]] = e; }
                return;
            }
            curvature[order[sel_sec]] = e;
        }
    }
    public double curvature2Get() {
        double d = 0;
        if (sel_sec > 0 && sel_sec <= nb_sections) d = curvature2[order[sel_sec]];
        return d;
    }
    public void curvature2Set(double e) {
        if ((sel_sec > 0) && (sel_sec <= nb_sections)) {
            if (uniqueCurvature) {
                for (int i = 1; i <= nb_sections; i++) curvature2[order[i]] = e;
                return;
            } 
            curvature2[order[sel_sec]] = e;
        }
    }
    public double bias_curveGet() {
        double d = 0;
        if (sel_sec > 0 && sel_sec <= nb_sections) d = bias_curve[order[sel_sec]];
        return d;
    }
    public void bias_curveSet(double e) {
        if (sel_sec > 0 && sel_sec <= nb_sections) {
            if (uniqueCurvature) {
                for (int i = 1; i <= nb_sections; i++) bias_curve[order[i]] = e;
                return;
            }
            bias_curve[order[sel_sec]] = e;
        }
    }

    // ---DATAS: CONSTRUCTOR ---

    public MeshSections() {
        int i;
        // Two starting paths: with main.ctrlkey_tab set the new shape copies the fuselage
        // currently selected in Fuselage.fuselageMeshSection, otherwise it gets a three-section
        // default. The static main, and prefs on the second path, are dereferenced here and must
        // already be assigned.
        if (main.ctrlkey_tab) {
            nb_sections = Fuselage.fuselageMeshSection[Fuselage.sel_fus].nb_sections;
            nb_cross = Fuselage.fuselageMeshSection[Fuselage.sel_fus].nb_cross;
            initArrays();
            // loading current before implementation of bias_curve(i) and so on in RC-Cad
            for (i = 1; i <= nb_sections; i++) {
                // The source's getters read through its own order[] at its sel_sec, so stepping
                // sel_sec over 1..nb_sections copies its sections in display order into
                // identity-ordered slots here. This leaves the source's sel_sec on its last
                // section. shift, the two offsets and szoom are not copied and keep the field
                // default of zero.
                Fuselage.fuselageMeshSection[Fuselage.sel_fus].sel_sec = i;
                order[i] = i;
                height[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].heightGet();
                wide[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].widthGet();
                pos[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].posGet();
                elevation[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].elevationGet();
                curvature[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].curvatureGet();
                curvature2[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].curvature2Get();
                bias_curve[i] = Fuselage.fuselageMeshSection[Fuselage.sel_fus].bias_curveGet();
            }
            transparent = Fuselage.fuselageMeshSection[Fuselage.sel_fus].transparent;
            col = Fuselage.fuselageMeshSection[Fuselage.sel_fus].color;
            uniqueCurvature = Fuselage.fuselageMeshSection[Fuselage.sel_fus].uniqueCurvature;
            linkedCurvatures = Fuselage.fuselageMeshSection[Fuselage.sel_fus].linkedCurvatures;
            // The copy starts with its first section selected and nothing being dragged.
            sel_sec = 1;
            paint = MeshSelect.@out;
            texture_loaded = false;
            texture_filename = "";
        }
        else {
            nb_sections = 3;	// Nose, wing, horizontal tail		
            nb_cross = 8;		// oval shape
            texture_loaded = false;
            initArrays();

            // Identity order: storage slot i is shown at display position i.
            for (i = 1; i <= nb_sections; i++) order[i] = i;
            // initialization values (1st fuselage)
            height[order[1]] = 20;
            height[order[2]] = 100;
            height[order[3]] = 10;
            wide[order[1]] = 20;
            wide[order[2]] = 100;
            wide[order[3]] = 10;
            pos[order[1]] = 0;
            pos[order[2]] = 200;
            pos[order[3]] = 800;
            elevation[order[1]] = 10;
            elevation[order[2]] = 10;
            elevation[order[3]] = 30;
            curvature[order[1]] = 1;
            curvature[order[2]] = 1;
            curvature[order[3]] = 1;
            curvature2[order[1]] = 1;
            curvature2[order[2]] = 1;
            curvature2[order[3]] = 1;
            bias_curve[order[1]] = 0.5;
            bias_curve[order[2]] = 0.5;
            bias_curve[order[3]] = 0.5;
            shift = 0;
            elevation_offset = 0;
            transparent = false;
            uniqueCurvature = true;
            linkedCurvatures = true;
            paint = MeshSelect.@out;
            sel_sec = 1;
            szoom = 10;
            col = Plane.defaultcol;
            texture_filename = "";
            qualified_texture_filename = "";
            // The default numbers above are converted by switchToInches when the preferences use
            // inches; curvatures and bias are ratios and stay as they are.
            if (prefs.units==Prefs.unitType.inches) switchToInches();
        }
    }
    // dynamic resize of arrays
    public void initArrays() {
        // Array.Resize keeps existing values up to the new length, so this can follow a growth of
        // nb_sections (insertSection) or a count read from a file. Each array gets nb_sections + 1
        // slots because the loops index from 1.
        System.Array.Resize(ref order, nb_sections + 1);
        System.Array.Resize(ref height, nb_sections + 1);
        System.Array.Resize(ref wide, nb_sections + 1);
        System.Array.Resize(ref pos, nb_sections + 1);
        System.Array.Resize(ref elevation, nb_sections + 1);
        System.Array.Resize(ref curvature, nb_sections + 1);
        System.Array.Resize(ref curvature2, nb_sections + 1);
        System.Array.Resize(ref bias_curve, nb_sections + 1);
        System.Array.Resize(ref side_point_down, nb_sections + 1);
        System.Array.Resize(ref side_point_top, nb_sections + 1);
        if (nb_cross > 0) {
            // A 2D array cannot go through Array.Resize, so a new one is filled by Array.Copy,
            // which copies in flat row-major order; old entries keep their [cross, section] place
            // only while nb_sections is unchanged. computeFrontPoints rewrites every used slot.
            Pixel[,] _temp = new Pixel[nb_cross + 1, nb_sections + 1];
            if (front_point != null) Array.Copy(front_point, _temp, Math.Min(front_point.Length, _temp.Length));
            front_point = _temp;
        }
        // VTop_point holds both edges of the top view, hence 2·nb_sections + 1 slots.
        System.Array.Resize(ref VTop_point, 2 * nb_sections + 1);
        System.Array.Resize(ref htopbottom_point, nb_sections + 1);
        System.Array.Resize(ref htoptop_point, nb_sections + 1);
    }
    public void fillCurvatureArrays() {
        // Fills the values that the shorter file layouts do not carry: curvature2 copies
        // curvature, and bias 0.5 splits the height evenly above and below the widest line.
        for (int i = 1; i <= nb_sections; i++) {
            curvature2[i] = curvature[i];
            bias_curve[i] = 0.5;
        }
    }
    //---PICTURE PART: SECTION EDIT (OUT) WITH MOUSE ---
    public void drawSection() {
        int i;
        double k, theta;
        double xx = 0;
        Pen pen = new Pen(Color.Black);
        Graphics g = main.DrawSectionArea.CreateGraphics();
        // 4·atan(1) is π, so xx = 2π(i-1)/nb_cross steps evenly round the outline; with nb_cross 8
        // the angle grows by π/4 per point.
        theta = 4 * Math.Atan(1);
        // k is the screen y of the widest line: the top of the outline lands at y 0, the upper
        // half is height·bias·szoom tall and the lower half height·(1-bias)·szoom. Height 100,
        // bias 0.5 and szoom 2 give k 100 and a bottom at y 200.
        k = height[order[sel_sec]] * (bias_curve[order[sel_sec]] * szoom);
        int MaxWidth = main.DrawSectionArea.Width;
        if (sel_sec > 0) {
            g.Clear(Color.White);
            xx = 0;
            curv = curvature[order[sel_sec]];
            // Start at angle 0, the right end of the widest line; x is scaled by wide·szoom/2 and
            // centred on half the control width (integer division).
            double x1 = wide[order[sel_sec]] * szoom / 2 * xInterpol(xx, curv) + MaxWidth / 2;
            double y1 = -height[order[sel_sec]] * bias_curve[order[sel_sec]] * szoom * (yInterpol(xx, curv) - 1) + k;
            // Upper half with curvature as exponent, up to one step short of π; each step draws
            // from the previous point, then stores the new one as the next start.
            for (i = 2; i <= nb_cross / 2; i++) {
                xx = 2 * theta * (i - 1) / nb_cross;
                g.DrawLine(pen, (float)x1, (float)y1, (float)(wide[order[sel_sec]] * szoom / 2 * xInterpol(xx, curv) + MaxWidth / 2), (float)(-height[order[sel_sec]] * bias_curve[order[sel_sec]] * szoom * (yInterpol(xx, curv) - 1) + k));
                x1 = wide[order[sel_sec]] * szoom / 2 * xInterpol(xx, curv) + MaxWidth / 2;
                y1 = -height[order[sel_sec]] * bias_curve[order[sel_sec]] * szoom * (yInterpol(xx, curv) - 1) + k;
            }
            xx = theta;
            // The point at angle π is placed directly at the left end of the widest line rather
            // than through the interpolation.
            g.DrawLine(pen, (float)x1, (float)y1, (float)(-wide[order[sel_sec]] * szoom / 2 + MaxWidth / 2), (float)k);
            x1 = -wide[order[sel_sec]] * szoom / 2 + MaxWidth / 2;
            y1 = k;
            // The lower half switches to curvature2 and scales by the share of height below the
            // widest line, 1 - bias.
            curv = curvature2[order[sel_sec]];
            for (i = nb_cross / 2 + 2; i <= nb_cross; i++) {
                xx = 2 * theta * (i - 1) / nb_cross;
                g.DrawLine(pen, (float)x1, (float)y1, (float)(wide[order[sel_sec]] * szoom / 2 * xInterpol(xx, curv) + MaxWidth / 2), (float)(-height[order[sel_sec]] * (1 - bias_curve[order[sel_sec]]) * szoom * (yInterpol(xx, curv) - 1) + k));
                x1 = wide[order[sel_sec]] * szoom / 2 * xInterpol(xx, curv) + MaxWidth / 2;
                y1 = -height[order[sel_sec]] * (1 - bias_curve[order[sel_sec]]) * szoom * (yInterpol(xx, curv) - 1) + k;
            }
            // Closes the outline back at the right end of the widest line.
            g.DrawLine(pen, (float)x1, (float)y1, (float)(wide[order[sel_sec]] * szoom / 2 + MaxWidth / 2), (float)k);
        }
        pen.Dispose();
        g.Dispose();
    }

    public void zoomSectionSet(int w, int h) {
        // Fits the selected section into 90% of the matching size. A section wider than tall
        // scales by width: w 300, wide 100 and height 20 give szoom 2.7 and a slider height of
        // 20·300/100 = 60. Otherwise height decides and the slider takes the full h; a zero height
        // there leaves szoom unchanged.
        if (wide[order[sel_sec]] > height[order[sel_sec]] && wide[order[sel_sec]] != 0) {
            szoom = w * 0.9 / wide[order[sel_sec]];
            main.BiasSlider.Height = (int)(height[order[sel_sec]] * w / wide[order[sel_sec]]);
        }
        else if (height[order[sel_sec]] != 0) {
            szoom = h * 0.9 / height[order[sel_sec]];
            main.BiasSlider.Height = h;
        }
    }

    // --- READ/WRITE FUNCTIONS ---

    public void save(StreamWriter sw) {
        // One value per line: a "Fuselage" header, the counts, shift and the offsets, three flags
        // through Program.writeLine, the colour, then seven values per section. Sections are
        // written in display order, so read, which sets order[i] = i, gets them back with storage
        // order equal to display order.
        sw.WriteLine("Fuselage");
        sw.WriteLine(nb_sections);
        sw.WriteLine(nb_cross);
        sw.WriteLine(shift);
        sw.WriteLine(pos_offset);
        sw.WriteLine(elevation_offset);
        Program.writeLine(sw, transparent);
        Program.writeLine(sw, uniqueCurvature);
        Program.writeLine(sw, linkedCurvatures);
        sw.WriteLine(col.r);
        sw.WriteLine(col.g);
        sw.WriteLine(col.b);
        for (int i = 1; i <= nb_sections; i++) {
            sw.WriteLine(height[order[i]]);
            sw.WriteLine(wide[order[i]]);
            sw.WriteLine(pos[order[i]]);
            sw.WriteLine(elevation[order[i]]);
            sw.WriteLine(curvature[order[i]]);
            sw.WriteLine(curvature2[order[i]]);
            sw.WriteLine(bias_curve[order[i]]);
        }
    }
    public void read(StreamReader sr) {
        // The header line is skipped unchecked; every later line must parse in exactly the order
        // save writes them, otherwise int.Parse or double.Parse throws and the fields assigned so
        // far keep their new values.
        sr.ReadLine();
        nb_sections = int.Parse(sr.ReadLine());
        nb_cross = int.Parse(sr.ReadLine());
        shift = double.Parse(sr.ReadLine());
        pos_offset = double.Parse(sr.ReadLine());
        elevation_offset = double.Parse(sr.ReadLine());
        transparent = Program.parseVBBool(sr.ReadLine());
        uniqueCurvature = Program.parseVBBool(sr.ReadLine());
        linkedCurvatures = Program.parseVBBool(sr.ReadLine());
        col.r = double.Parse(sr.ReadLine());
        col.g = double.Parse(sr.ReadLine());
        col.b = double.Parse(sr.ReadLine());
        // initArrays has to come after nb_sections and nb_cross are known and before the loop
        // fills slots 1..nb_sections.
        initArrays();

        for (int i = 1; i <= nb_sections; i++) {
            height[i] = double.Parse(sr.ReadLine());
            wide[i] = double.Parse(sr.ReadLine());
            pos[i] = double.Parse(sr.ReadLine());
            elevation[i] = double.Parse(sr.ReadLine());
            curvature[i] = double.Parse(sr.ReadLine());
            curvature2[i] = double.Parse(sr.ReadLine());
            bias_curve[i] = double.Parse(sr.ReadLine());
            order[i] = i;
        }
    }

    public void readV120(StreamReader sr) {
        // Same layout as read but without the linkedCurvatures line and with five values per
        // section; fillCurvatureArrays supplies curvature2 and bias, and linkedCurvatures keeps
        // whatever value the object already had.
        sr.ReadLine();
        nb_sections = int.Parse(sr.ReadLine());
        nb_cross = int.Parse(sr.ReadLine());
        shift = double.Parse(sr.ReadLine());
        pos_offset = double.Parse(sr.ReadLine());
        elevation_offset = double.Parse(sr.ReadLine());
        transparent = Program.parseVBBool(sr.ReadLine());
        uniqueCurvature = Program.parseVBBool(sr.ReadLine());
        col.r = double.Parse(sr.ReadLine());
        col.g = double.Parse(sr.ReadLine());
        col.b = double.Parse(sr.ReadLine());
        initArrays();

        for (int i = 1; i <= nb_sections; i++) {
            height[i] = double.Parse(sr.ReadLine());
            wide[i] = double.Parse(sr.ReadLine());
            pos[i] = double.Parse(sr.ReadLine());
            elevation[i] = double.Parse(sr.ReadLine());
            curvature[i] = double.Parse(sr.ReadLine());
            order[i] = i;
        }
        fillCurvatureArrays();
    }

    public void readV101(StreamReader sr) {
        // Like readV120 but with no colour lines, so col keeps its current value.
        sr.ReadLine();
        nb_sections = int.Parse(sr.ReadLine());
        nb_cross = int.Parse(sr.ReadLine());
        shift = double.Parse(sr.ReadLine());
        pos_offset = double.Parse(sr.ReadLine());
        elevation_offset = double.Parse(sr.ReadLine());
        transparent = Program.parseVBBool(sr.ReadLine());
        uniqueCurvature = Program.parseVBBool(sr.ReadLine());
        initArrays();

        for (int i = 1; i <= nb_sections; i++) {
            height[i] = double.Parse(sr.ReadLine());
            wide[i] = double.Parse(sr.ReadLine());
            pos[i] = double.Parse(sr.ReadLine());
            elevation[i] = double.Parse(sr.ReadLine());
            curvature[i] = double.Parse(sr.ReadLine());
            order[i] = i;
        }
        fillCurvatureArrays();
    }

    public void readV030(StreamReader sr) {
        // This layout has no elevation offset, transparency or unique-curvature lines; those
        // fields keep their current values.
        sr.ReadLine();
        nb_sections = int.Parse(sr.ReadLine());
        nb_cross = int.Parse(sr.ReadLine());
        shift = double.Parse(sr.ReadLine());
        pos_offset = double.Parse(sr.ReadLine());
        initArrays();

        for (int i = 1; i <= nb_sections; i++) {
            height[i] = double.Parse(sr.ReadLine());
            wide[i] = double.Parse(sr.ReadLine());
            pos[i] = double.Parse(sr.ReadLine());
            elevation[i] = double.Parse(sr.ReadLine());
            curvature[i] = double.Parse(sr.ReadLine());
            order[i] = i;
        }
        fillCurvatureArrays();
    }

    public void readV0212(StreamReader sr) {
        sr.ReadLine();
        nb_sections = int.Parse(sr.ReadLine());
        nb_cross = int.Parse(sr.ReadLine());
        shift = double.Parse(sr.ReadLine());
        // Here the fifth line is the cut flag instead of pos_offset, which keeps its current
        // value.
        cut = Program.parseVBBool(sr.ReadLine());
        initArrays();
        for (int i = 1; i <= nb_sections; i++) {
            height[i] = double.Parse(sr.ReadLine());
            wide[i] = double.Parse(sr.ReadLine());
            pos[i] = double.Parse(sr.ReadLine());
            elevation[i] = double.Parse(sr.ReadLine());
            curvature[i] = double.Parse(sr.ReadLine());
            order[i] = i;
        }
        fillCurvatureArrays();
    }

    public void readV026(StreamReader sr) {
        int i;
        double h = 0;
        sr.ReadLine();
        nb_sections = int.Parse(sr.ReadLine());
        nb_cross = int.Parse(sr.ReadLine());
        // In this layout one curvature value, read before shift, applies to every section, and
        // each section carries only four values.
        h = double.Parse(sr.ReadLine());
        shift = double.Parse(sr.ReadLine());
        cut = Program.parseVBBool(sr.ReadLine());
        initArrays();
        for (i = 1; i <= nb_sections; i++) {
            height[i] = double.Parse(sr.ReadLine());
            wide[i] = double.Parse(sr.ReadLine());
            pos[i] = double.Parse(sr.ReadLine());
            elevation[i] = double.Parse(sr.ReadLine());
            curvature[i] = h;
            order[i] = i;
        }
        fillCurvatureArrays();
    }

    // --- INCH/M ---
    public void switchToInches() {
        int i;
        // Converts each length through GeneralFunctions: shift, both offsets and each section's
        // height, width, position and elevation. curvature, curvature2, bias_curve and szoom are
        // left alone; switchToMillimeters below converts the same fields back with toMillimeter.
        GeneralFunctions gf = new GeneralFunctions();
        shift = gf.toInch(shift);
        pos_offset = gf.toInch(pos_offset);
        elevation_offset = gf.toInch(elevation_offset);
        for (i = 1; i <= nb_sections; i++) {
            height[order[i]] = gf.toInch(height[order[i]]);
            wide[order[i]] = gf.toInch(wide[order[i]]);
            pos[order[i]] = gf.toInch(pos[order[i]]);
            elevation[order[i]] = gf.toInch(elevation[order[i]]);
        }
    }
    public void switchToMillimeters() {
        int i;
        GeneralFunctions gf = new GeneralFunctions();
        shift = gf.toMillimeter(shift);
        pos_offset = gf.toMillimeter(pos_offset);
        elevation_offset = gf.toMillimeter(elevation_offset);
        for (i = 1; i <= nb_sections; i++) {
            height[order[i]] = gf.toMillimeter(height[order[i]]);
            wide[order[i]] = gf.toMillimeter(wide[order[i]]);
            pos[order[i]] = gf.toMillimeter(pos[order[i]]);
            elevation[order[i]] = gf.toMillimeter(elevation[order[i]]);
        }
    }
    // --- WIDTH, HEIGHT, ELEVATION BOX CHANGE ---
    public void rescale(double k) {
        // Multiplies the same length fields as the unit switches by k, so the outline keeps its
        // shape: k 2 turns a 100-wide section at pos 200 into a 200-wide one at pos 400.
        shift = shift * k;
        pos_offset = pos_offset * k;
        elevation_offset = elevation_offset * k;
        for (int i = 1; i <= nb_sections; i++) {
            height[order[i]] = height[order[i]] * k;
            wide[order[i]] = wide[order[i]] * k;
            pos[order[i]] = pos[order[i]] * k;
            elevation[order[i]] = elevation[order[i]] * k;
        }
    }

    //---B1---
    // draws the side view of fuselage (different colors about selections)
    public void drawSide(double zoom, double xoff, double yoff, int selected1, MeshSelect which) {
        int i, color;
        Pen pen1;
        Graphics g;
        System.Drawing.Bitmap bitmap;
        Graphics g1;
        color = Color.Black.ToArgb();
        // With no outline points there is nothing to draw.
        if (nb_cross == 0) return;
        g = main.DrawArea.CreateGraphics();
        // Lines go to an off-screen bitmap the size of DrawArea, which is drawn onto the control
        // with a single DrawImage at the end.
        bitmap = new System.Drawing.Bitmap(main.DrawArea.Width, main.DrawArea.Height);
        g1 = Graphics.FromImage(bitmap);
        // cleans previous trace
        if (which != MeshSelect.blue && !main.firstPictureRefresh) {
            // The white pass reads side_point_top and side_point_down as the previous call left
            // them, so it must run before the loops below overwrite them; it is skipped in blue
            // mode and on the first refresh.
            main.currentX = side_point_top[1].x;
            main.currentY = side_point_top[1].y;
            for (i = 2; i <= nb_sections; i++) {
                pen1 = new Pen(Color.White);
                g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)side_point_top[i].x, (float)side_point_top[i].y);
                pen1.Dispose();
                main.currentX = side_point_top[i].x;
                main.currentY = side_point_top[i].y;
            }
            main.currentX = side_point_down[1].x;
            main.currentY = side_point_down[1].y;
            for (i = 2; i <= nb_sections; i++) {
                pen1 = new Pen(Color.White);
                g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)side_point_down[i].x, (float)side_point_down[i].y);
                pen1.Dispose();
                main.currentX = side_point_down[i].x;
                main.currentY = side_point_down[i].y;
            }
            for (i = 1; i <= nb_sections; i++) {
                pen1 = new Pen(Color.White);
                g1.DrawLine(pen1, (float)side_point_down[i].x, (float)side_point_down[i].y, (float)side_point_top[i].x, (float)side_point_top[i].y);
                pen1.Dispose();
            }
        }
        // draws new one
        for (i = 1; i <= nb_sections; i++) {
            // Screen coordinates: x = (pos + pos_offset)·zoom + xoff, and y is negated because
            // screen y grows downward. Pos 200, zoom 2 and xoff 50 give x 450; a top at elevation
            // 10 + height 100 with yoff 400 gives y 180.
            side_point_top[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            side_point_top[i].y = -(elevation[order[i]] + height[order[i]] + elevation_offset) * zoom + yoff;
        }
        for (i = 1; i <= nb_sections; i++) {
            side_point_down[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            side_point_down[i].y = -(elevation[order[i]] + elevation_offset) * zoom + yoff;
        }
        main.currentX = side_point_top[1].x;
        main.currentY = side_point_top[1].y;
        for (i = 2; i <= nb_sections; i++) {
            // Segment i joins section i-1 to section i, so with a top_section selection the two
            // segments touching section selected1 are highlighted; blue overrides every colour.
            if (which == MeshSelect.top_section && (i == selected1 || i == selected1 + 1))
                color = Plane.selcol;
            else
                color = Color.Black.ToArgb();
            if (which == MeshSelect.blue)
                color = Plane.fixcol;
            pen1 = new Pen(Color.FromArgb(color));
            g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)side_point_top[i].x, (float)side_point_top[i].y);
            pen1.Dispose();
            main.currentX = side_point_top[i].x;
            main.currentY = side_point_top[i].y;
        }
        if (which == MeshSelect.blue)
            color = Plane.fixcol;
        else
            color = Color.Black.ToArgb();
        main.currentX = side_point_down[1].x;
        main.currentY = side_point_down[1].y;
        for (i = 2; i <= nb_sections; i++) {
            if (which == MeshSelect.down_section && (i == selected1 || i == selected1 + 1))
                color = Plane.selcol;
            else
                color = Color.Black.ToArgb();
            if (which == MeshSelect.blue)
                color = Plane.fixcol;
            pen1 = new Pen(Color.FromArgb(color));
            g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)side_point_down[i].x, (float)side_point_down[i].y);
            pen1.Dispose();
            main.currentX = side_point_down[i].x;
            main.currentY = side_point_down[i].y;
        }
        // Vertical lines join each section's bottom and top; section selected1 is highlighted in
        // any mode but blue, and selected1 -1 highlights none.
        for (i = 1; i <= nb_sections; i++) {
            if (i == selected1)
                color = Plane.selcol;
            else
                color = Color.Black.ToArgb();
            if (which == MeshSelect.blue)
                color = Plane.fixcol;
            pen1 = new Pen(Color.FromArgb(color));
            g1.DrawLine(pen1, (float)side_point_down[i].x, (float)side_point_down[i].y, (float)side_point_top[i].x, (float)side_point_top[i].y);
            pen1.Dispose();
        }
        g.DrawImage(bitmap, 0, 0);
        g1.Dispose();
        g.Dispose();
        bitmap.Dispose();
        GC.Collect();
    }

    public void printSide( PrintPageEventArgs e, double zoom, double xoff, double yoff) {
        int i, color;
        color = Color.Black.ToArgb();
        for (i = 1; i <= nb_sections; i++) {
            // Recomputes the side coordinates at the print scale, overwriting the screen values
            // testPositionSide reads, then draws the outline with a thin black pen, no highlight
            // and no white pass.
            side_point_top[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            side_point_top[i].y = -(elevation[order[i]] + height[order[i]] + elevation_offset) * zoom + yoff;
        }
        for (i = 1; i <= nb_sections; i++) {
            side_point_down[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            side_point_down[i].y = -(elevation[order[i]] + elevation_offset) * zoom + yoff;
        }
        // draws without smoothing
        Pen pen1 = new Pen(Color.FromArgb(color),0.5f);
        main.currentX = side_point_top[1].x;
        main.currentY = side_point_top[1].y;
        for (i = 2; i <= nb_sections; i++) {
            e.Graphics.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)side_point_top[i].x, (float)side_point_top[i].y);
            main.currentX = side_point_top[i].x;
            main.currentY = side_point_top[i].y;
        }
        main.currentX = side_point_down[1].x;
        main.currentY = side_point_down[1].y;
        for (i = 2; i <= nb_sections; i++) {
            e.Graphics.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)side_point_down[i].x, (float)side_point_down[i].y);
            main.currentX = side_point_down[i].x;
            main.currentY = side_point_down[i].y;
        }
        for (i = 1; i <= nb_sections; i++) {
            e.Graphics.DrawLine(pen1, (float)side_point_down[i].x, (float)side_point_down[i].y, (float)side_point_top[i].x, (float)side_point_top[i].y);
        }

    }

    public void initMouseValSide() {
        // Records at mouse-down the value a drag will change, so selectsSide can add the mouse
        // offset to it; for the whole section the shift key picks position instead of elevation.
        if (paint == MeshSelect.whole_section) {
            if (main.shiftkey)
                initval = pos[order[sel_sec]];
            else
                initval = elevation[order[sel_sec]];
        }
        if (paint == MeshSelect.top_section)
            initval = height[order[sel_sec]];
        // Dragging the bottom also remembers the top, elevation + height, in initval2 so
        // selectsSide can keep the top still.
        if (paint == MeshSelect.down_section) {
            initval = elevation[order[sel_sec]];
            initval2 = height[order[sel_sec]] + elevation[order[sel_sec]];
        }
        if (paint == MeshSelect.inside)
            initval = pos[order[sel_sec]];
    }
    // position dependencies
    public MeshSelect testPositionSide(float x, float y) {
        // Hit-tests against the coordinates drawSide last stored, within 3 pixels. Later loops
        // overwrite earlier hits, so the priority is inside (with ctrl), then bottom point, then
        // top point, then the vertical line; within one loop the highest matching index wins.
        // sel_sec is set as a side effect.
        MeshSelect retval = MeshSelect.@out;
        if (nb_cross == 0) { return retval; }
        for (int i = 1; i <= nb_sections; i++)
            if ((Math.Abs(x - side_point_down[i].x) < 3) && (y > side_point_top[i].y) && (y < side_point_down[i].y)) {
                retval = MeshSelect.whole_section;
                sel_sec = i;
            }
        for (int i = 1; i <= nb_sections; i++)
            if ((Math.Abs(x - side_point_top[i].x) < 3) && (Math.Abs(y - side_point_top[i].y) < 3)) {
                retval = MeshSelect.top_section;
                sel_sec = i;
            }
        for (int i = 1; i <= nb_sections; i++)
            if ((Math.Abs(x - side_point_down[i].x) < 3) && (Math.Abs(y - side_point_down[i].y) < 3)) {
                retval = MeshSelect.down_section;
                sel_sec = i;
            }
        // With ctrl held, a point strictly between two neighbouring section lines (3-pixel margin)
        // and within either line's vertical span counts as inside; sel_sec becomes the later
        // section i + 1, the slot insertSection fills.
        if (main.ctrlkey)
            for (int i = 1; i <= nb_sections - 1; i++)
                if (x > side_point_down[i].x + 3 && x < side_point_down[i + 1].x - 3)
                    if ((y > side_point_top[i].y && y < side_point_down[i].y) || (y > side_point_top[i + 1].y && y < side_point_down[i + 1].y)) {
                        retval = MeshSelect.inside;
                        sel_sec = i + 1;
                    }
        return retval;
    }
    // slectsSide for mousedown/move event. Redraws or "cleans"
    public void selectsSide(float x, float y) {
        if (nb_cross == 0) {
			return;
		}
        // test position to know if next selecting takes part of the fuselage
        if (paint == MeshSelect.@out) {
            // While nothing is dragged, hovering only reruns the hit test and redraws with the
            // matching highlight; out and inside both redraw with no section highlighted.
            selected_part = testPositionSide(x, y);
            if (selected_part == MeshSelect.whole_section) {
                drawSide(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.whole_section);
                selected = true;
            }
            if (selected_part == MeshSelect.top_section) {
                drawSide(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.top_section);
                selected = true;
            }
            if (selected_part == MeshSelect.down_section) {
                drawSide(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.down_section);
                selected = true;
            }
            if (selected_part == MeshSelect.@out || selected_part == MeshSelect.inside) {
                drawSide(main.zoom, main.xoff, main.yoff, -1, MeshSelect.whole_section); // seclect -1 : does not select at all
                selected = false;
            }
        }
        if (paint == MeshSelect.whole_section) {
            // During a drag the new value is the start value plus the mouse offset from main.xloc
            // or main.yloc divided by zoom, with y negated: zoom 2 and a 40-pixel move right with
            // shift held add 20 to pos.
            if (main.shiftkey)
                pos[order[sel_sec]] = (x - main.xloc) / main.zoom + initval;
            else
                elevation[order[sel_sec]] = (-y + main.yloc) / main.zoom + initval;
            drawSide(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.whole_section);
        }
        if (paint == MeshSelect.top_section) {
            height[order[sel_sec]] = (-y + main.yloc) / main.zoom + initval;
            drawSide(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.top_section);
        }
        // The bottom moves and the top stays: with initval2 110, raising elevation to 30 sets
        // height 80.
        if (paint == MeshSelect.down_section) {
            elevation[order[sel_sec]] = (-y + main.yloc) / main.zoom + initval;
            height[order[sel_sec]] = initval2 - elevation[order[sel_sec]];
            drawSide(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.down_section);
        }
    }

    // --- DRAWS AND SAVE TO DXF ---
    public void saveDXF_side(StreamWriter sw, int fuselageId) {
        // Rebuilds the side points at scale 1 with no offset (Rd 1, xo and yo 0), overwriting the
        // screen coordinates drawSide stored, and negates y again on output so DXF y equals
        // elevation. Each edge is a run of lineDXFto calls: the first point with false on layer
        // "NoName", the rest with true on "Fuselage_" plus the id.
        int i;
        double xo, yo;
        double Rd = 1;
        yo = 0;
        xo = 0;
        for (i = 1; i <= nb_sections; i++) {
            side_point_top[i].x = (pos[order[i]] + pos_offset) * Rd + xo;
            side_point_top[i].y = -(elevation[order[i]] + height[order[i]] + elevation_offset) * Rd + yo;
        }
        for (i = 1; i <= nb_sections; i++) {
            side_point_down[i].x = (pos[order[i]] + pos_offset) * Rd + xo;
            side_point_down[i].y = -(elevation[order[i]] + elevation_offset) * Rd + yo;
        }
        Plane.lineDXFto(sw, side_point_top[1].x, -side_point_top[1].y, 0, false, "NoName");
        for (i = 2; i <= nb_sections; i++) {
            Plane.lineDXFto(sw, side_point_top[i].x, -side_point_top[i].y, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
        }
        Plane.lineDXFto(sw, side_point_down[1].x, -side_point_down[1].y, 0, false, "NoName");
        for (i = 2; i <= nb_sections; i++) {
            Plane.lineDXFto(sw, side_point_down[i].x, -side_point_down[i].y, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
        }
        // Each section's bottom-to-top line is written on its own through lineDXF.
        for (i = 1; i <= nb_sections; i++) {
            Plane.lineDXF(sw, side_point_down[i].x, -side_point_down[i].y, 0, side_point_top[i].x, -side_point_top[i].y, 0, "Fuselage_" + fuselageId.ToString().Trim());
        }

    }

    // --- B2 ---
    //---front view

    // calculate cross ellipse points in the front view
    public void drawFront(double zoom, double xoff, double yoff) {
        int i, i_sections;
        Pen pen1;
        Graphics g;
        if (nb_cross == 0) return;
        g = main.DrawArea.CreateGraphics();
        // Draws only the selected section, from front_point as last filled, as a closed polygon in
        // the fixed colour. printFront, saveDXF_front and saveDXF_htop refill front_point at other
        // scales, so what this draws depends on which of them ran last.
        i_sections = sel_sec;
        main.currentX = front_point[1, i_sections].x;
        main.currentY = front_point[1, i_sections].y;
        for (i = 2; i <= nb_cross; i++) {
            pen1 = new Pen(Color.FromArgb(Plane.fixcol));
            g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)front_point[i, i_sections].x, (float)front_point[i, i_sections].y);
            pen1.Dispose();
            main.currentX = front_point[i, i_sections].x;
            main.currentY = front_point[i, i_sections].y;
        }
        pen1 = new Pen(Color.FromArgb(Plane.fixcol));
        g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)front_point[1, i_sections].x, (float)front_point[1, i_sections].y);
        pen1.Dispose();
        main.currentX = front_point[1, i_sections].x;
        main.currentY = front_point[1, i_sections].y;
        // The twin for a nonzero shift is mirrored about x = xoff through 2·xoff - x, so xoff 300
        // turns x 350 into 250.
        if (shift != 0) {
            main.currentX = (2 * xoff) - front_point[1, i_sections].x;
            main.currentY = front_point[1, i_sections].y;
            for (i = 2; i <= nb_cross; i++) {
                pen1 = new Pen(Color.FromArgb(Plane.fixcol));
                g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)((2 * xoff) - front_point[i, i_sections].x), (float)front_point[i, i_sections].y);
                pen1.Dispose();
                main.currentX = (2 * xoff) - front_point[i, i_sections].x;
                main.currentY = front_point[i, i_sections].y;
            }
            pen1 = new Pen(Color.FromArgb(Plane.fixcol));
            g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)((2 * xoff) - front_point[1, i_sections].x), (float)front_point[1, i_sections].y);
            pen1.Dispose();
            main.currentX = front_point[1, i_sections].x;
            main.currentY = front_point[1, i_sections].y;
        }
        g.Dispose();
    }
    public void computeFrontPoints(double zoom, double xoff, double yoff) {
        int i;
        double k;
        int j;
        double theta;
        double xx = 0;
        if (nb_cross == 0) return;
        // Fills front_point[cross, section] for every section at the given scale, with the same
        // angle steps as drawSection but moved sideways by shift and raised by elevation.
        theta = 4 * Math.Atan(1);
        for (j = 1; j <= nb_sections; j++) {
            curv = curvature[order[j]];
            // k is minus the height below the widest line, -height·(1-bias), so subtracting it
            // lifts the widest line to elevation + offset + height·(1-bias). With height 100, bias
            // 0.5 and elevation 10 the widest line sits at 60, the top at 110 and the bottom at
            // 10.
            k = height[order[j]] * bias_curve[order[j]] - height[order[j]];
            for (i = 1; i <= nb_cross / 2; i++) {
                xx = (2 * theta) * (i - 1) / nb_cross;
                front_point[i, j].x = (wide[order[j]] / 2 * xInterpol(xx, curv) + shift) * zoom + xoff;
                front_point[i, j].y = -(height[order[j]] * bias_curve[order[j]] * (yInterpol(xx, curv) - 1) + elevation[order[j]] + elevation_offset - k) * zoom + yoff;
            }
            front_point[i, j].x = (wide[order[j]] / 2 + shift) * zoom + xoff;
            front_point[i, j].y = -k + elevation[order[j]] * zoom + yoff;
            curv = curvature2[order[j]];
            // The lower half starts at index nb_cross/2 + 1, angle π, and uses curvature2 with the
            // 1 - bias share of the height.
            for (i = nb_cross / 2 + 1; i <= nb_cross; i++) {
                xx = (2 * theta) * (i - 1) / nb_cross;
                front_point[i, j].x = (wide[order[j]] / 2 * xInterpol(xx, curv) + shift) * zoom + xoff;
                front_point[i, j].y = -(height[order[j]] * (1 - bias_curve[order[j]]) * (yInterpol(xx, curv) - 1) + elevation[order[j]] + elevation_offset - k) * zoom + yoff;
            }
        }
    }

    public void printFront(PrintPageEventArgs e, int i_sections, double zoom, double xoff, double yoff) {
        int i;
        double min = 0;
        min = 10000000.0;
        for (i = 1; i <= nb_sections; i++) if (elevation[i] < min) min = elevation[i];
        // Refills front_point at print scale, then draws section i_sections as a closed polygon
        // with a thin pen and, when shift is nonzero, its twin mirrored about xoff.
        computeFrontPoints(zoom, xoff, yoff);
        Pen pen1 = new Pen(Color.FromArgb(Plane.fixcol), 0.5f);
        main.currentX = front_point[1, i_sections].x;
        main.currentY = front_point[1, i_sections].y;
        for (i = 2; i <= nb_cross; i++) {
            e.Graphics.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)front_point[i, i_sections].x, (float)front_point[i, i_sections].y);
            main.currentX = front_point[i, i_sections].x;
            main.currentY = front_point[i, i_sections].y;
        }
        e.Graphics.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)front_point[1, i_sections].x, (float)front_point[1, i_sections].y);
        if (shift != 0) {
            main.currentX = front_point[1, i_sections].x;
            main.currentY = front_point[1, i_sections].y;
            for (i = 2; i <= nb_cross; i++) {
                e.Graphics.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)((2 * xoff) - front_point[i, i_sections].x), (float)front_point[i, i_sections].y);
                main.currentX = (2 * xoff) - front_point[i, i_sections].x;
                main.currentY = front_point[i, i_sections].y;
            }
            e.Graphics.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)((2 * xoff) - front_point[1, i_sections].x), (float)front_point[1, i_sections].y);
        }
        pen1.Dispose();
    }
    public void saveDXF_front(StreamWriter sw, int fuselageId) {
        int i;
        int j;

        // Computed at scale 1 with no offset, so the twin for a nonzero shift is just x negated,
        // and y is negated again to point up. Each section is written as a closed run that returns
        // to its first point.
        computeFrontPoints(1, 0, 0);
        for (j = 1; j <= nb_sections; j++) {
            Plane.lineDXFto(sw, front_point[1, j].x, -front_point[1, j].y, 0, false, "NoName");
            for (i = 2; i <= nb_cross; i++)
                Plane.lineDXFto(sw, front_point[i, j].x, -front_point[i, j].y, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
            Plane.lineDXFto(sw, front_point[1, j].x, -front_point[1, j].y, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
        }
        //symetry
        if (shift != 0) {
            for (j = 1; j <= nb_sections; j++) {
                Plane.lineDXFto(sw, -front_point[1, j].x, -front_point[1, j].y, 0, false, "NoName");
                for (i = 2; i <= nb_cross; i++)
                    Plane.lineDXFto(sw, -front_point[i, j].x, -front_point[i, j].y, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
                Plane.lineDXFto(sw, -front_point[1, j].x, -front_point[1, j].y, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
            }
        }

    }

    // B3

    // --- TOP VIEW ---
    public void drawVTop(MeshSelect which) {
        int i, color;
        Pen pen1;
        Graphics g;
        // The mode picks the colour: whole_section the selection colour, blue the fixed colour,
        // cleanup white (skipped on the first refresh), anything else black. It draws VTop_point
        // as computeVTopPoints last left it, so a cleanup call must come before the points are
        // recomputed.
        color = Color.Black.ToArgb();
        if (nb_cross == 0)
            return;
        if ((which == MeshSelect.whole_section))
            color = Plane.selcol;
        if (which == MeshSelect.blue)
            color = Plane.fixcol;
        if (which == MeshSelect.cleanup) {
            if (main.firstPictureRefresh)
                return;
            color = Color.White.ToArgb();
        }
        g = main.DrawArea.CreateGraphics();
        main.currentX = VTop_point[1].x;
        main.currentY = VTop_point[1].y;
        for (i = 2; i <= 2 * nb_sections; i++) {
            pen1 = new Pen(Color.FromArgb(color));
            g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)VTop_point[i].x, (float)VTop_point[i].y);
            pen1.Dispose();
            main.currentX = VTop_point[i].x;
            main.currentY = VTop_point[i].y;
        }
        pen1 = new Pen(Color.FromArgb(color));
        g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)VTop_point[1].x, (float)VTop_point[1].y);
        pen1.Dispose();
        main.currentX = VTop_point[1].x;
        main.currentY = VTop_point[1].y;
        // symetric part
        if (shift != 0) {
            // The twin is mirrored about main.xoff, the screen offset held by the main form.
            main.currentX = (2 * main.xoff) - VTop_point[1].x;
            main.currentY = (int)VTop_point[1].y;
            for (i = 2; i <= 2 * nb_sections; i++) {
                pen1 = new Pen(Color.FromArgb(color));
                g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)((2 * main.xoff) - VTop_point[i].x), (float)VTop_point[i].y);
                pen1.Dispose();
                main.currentX = (2 * main.xoff) - VTop_point[i].x;
                main.currentY = VTop_point[i].y;
            }
            pen1 = new Pen(Color.FromArgb(color));
            g.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)((2 * main.xoff) - VTop_point[1].x), (float)VTop_point[1].y);
            pen1.Dispose();
            main.currentX = (2 * main.xoff) - VTop_point[1].x;
            main.currentY = VTop_point[1].y;
        }
        g.Dispose();
    }

    public void computeVTopPoints(double zoom, double xoff, double yoff) {
        int i;
        if (nb_cross == 0) return;
        // In this view x is sideways and y runs along the body. Slots 1..n walk the right edge in
        // display order and slots n+1..2n walk the left edge backwards through index 2n + 1 - i:
        // with 3 sections, slots 4, 5 and 6 read sections 3, 2 and 1. The drawing closes the ring
        // back to slot 1.
        for (i = 1; i <= nb_sections; i++) {
            VTop_point[i].x = ((wide[order[i]] / 2) + shift) * zoom + xoff;
            VTop_point[i].y = (pos[order[i]] + pos_offset) * zoom + yoff;
        }
        for (i = nb_sections + 1; i <= 2 * nb_sections; i++) {
            VTop_point[i].x = ((-wide[order[-i + 1 + 2 * nb_sections]] / 2) + shift) * zoom + xoff;
            VTop_point[i].y = (pos[order[-i + 1 + 2 * nb_sections]] + pos_offset) * zoom + yoff;
        }
    }

    // position: do we select point 1 or segment ?
    public MeshSelect testPositionVTop(float x, float y) {
        MeshSelect retval = MeshSelect.@out;
        if (nb_cross == 0) { return retval; }
        // Only the line across the first section counts: within 3 pixels of its y and between its
        // left end (slot 2n) and right end (slot 1). A hit selects the whole shape and leaves
        // sel_sec unchanged.
        if (Math.Abs(y - VTop_point[1].y) < 3)
            if (x > VTop_point[(2 * nb_sections)].x && x < VTop_point[1].x)
                retval = MeshSelect.whole_section;
        return retval;
    }

    public void selectsVTop(float x, float y) {
        if (nb_cross == 0) { return; }
        if (paint == MeshSelect.@out) {
            // On a hit the points are recomputed and the outline redrawn in the selection colour;
            // otherwise it is redrawn in black and the selection flag cleared.
            selected_part = testPositionVTop(x, y);
            if (selected_part == MeshSelect.whole_section) {
                computeVTopPoints(main.zoom, main.xoff, main.yoff);
                drawVTop(MeshSelect.whole_section);
                selected = true;
            }
            if (selected_part == MeshSelect.@out) {
                drawVTop(MeshSelect.@out);
                selected = false;
            }
        }
        //can only select the shape
        if (paint == MeshSelect.whole_section) {
            // Dragging moves the whole shape: with shift held the vertical mouse offset moves
            // pos_offset along the body, otherwise the horizontal offset sets shift, each divided
            // by zoom and added to the start value.
            if (main.shiftkey)// shapex
                pos_offset = (y - main.yloc) / main.zoom + initval;
            else
                //shiftx
                shift = (x - main.xloc) / main.zoom + initval;
            // Order matters: erase with the old points in white, recompute, then draw with the new
            // points.
            drawVTop(MeshSelect.cleanup);
            computeVTopPoints(main.zoom, main.xoff, main.yoff);
            drawVTop(MeshSelect.@out);
        }
    }

    public void initMouseValVTop() {
        if (nb_cross == 0)
            return;
        // Stores the start value for the drag in selectsVTop, chosen by the same shift-key test.
        if (paint == MeshSelect.whole_section) {
            if (main.shiftkey) //shapex
                initval = pos_offset;
            else
                initval = shift;
        }
    }

    public void printVTop(PrintPageEventArgs e, double zoom, double xoff, double yoff) {
        int i;
        // Draws from the section data instead of VTop_point: from the left end of section 1 along
        // the right edge, then back along the left edge to close at the start.
        main.currentX = (-wide[order[1]] / 2 + shift) * zoom + xoff;
        main.currentY = (pos[order[1]] + pos_offset) * zoom + yoff;
        for (i = 1; i <= nb_sections; i++) {
            e.Graphics.DrawLine(new Pen(Color.Black,0.5f), (float)main.currentX, (float)main.currentY,
                (float)((wide[order[i]] / 2 + shift) * zoom + xoff),
                (float)((pos[order[i]] + pos_offset) * zoom + yoff));
            main.currentX = (wide[order[i]] / 2 + shift) * zoom + xoff;
            main.currentY = (pos[order[i]] + pos_offset) * zoom + yoff;
        }
        for (i = nb_sections; i >= 1; i += -1) {
            e.Graphics.DrawLine(new Pen(Color.Black,0.5f), (float)main.currentX, (float)main.currentY,
                (float)((-wide[order[i]] / 2 + shift) * zoom + xoff),
                (float)((pos[order[i]] + pos_offset) * zoom + yoff));
            main.currentX = (-wide[order[i]] / 2 + shift) * zoom + xoff;
            main.currentY = (pos[order[i]] + pos_offset) * zoom + yoff;
        }
        // The twin uses -shift in place of +shift, which mirrors it about xoff.
        if (shift != 0) {
            main.currentX = (float)((-wide[order[1]] / 2 - shift) * zoom + xoff);
            main.currentY = (float)((pos[order[1]] + pos_offset) * zoom + yoff);
            for (i = 1; i <= nb_sections; i++) {
                e.Graphics.DrawLine(new Pen(Color.Black,0.5f), (float)main.currentX, (float)main.currentY,
                    (float)((wide[order[i]] / 2 - shift) * zoom + xoff),
                    (float)((pos[order[i]] + pos_offset) * zoom + yoff));
                main.currentX = (wide[order[i]] / 2 - shift) * zoom + xoff;
                main.currentY = (pos[order[i]] + pos_offset) * zoom + yoff;
            }
            for (i = nb_sections; i >= 1; i += -1) {
                e.Graphics.DrawLine(new Pen(Color.Black,0.5f), (float)main.currentX, (float)main.currentY,
                    (float)((-wide[order[i]] / 2 - shift) * zoom + xoff),
                    (float)((pos[order[i]] + pos_offset) * zoom + yoff));
                main.currentX = (-wide[order[i]] / 2 - shift) * zoom + xoff;
                main.currentY = (pos[order[i]] + pos_offset) * zoom + yoff;
            }
        }
    }

    public void saveDXF_vtop(StreamWriter sw, int fuselageId) {
        int i;
        double xo, yo;
        double Rd = 1;
        yo = 0;
        xo = 0;
        // Same walk as printVTop at scale 1, with y = -(pos + pos_offset) so positions run
        // downward in the DXF; the first point goes with false on "NoName", the rest with true on
        // "Fuselage_" plus the id.
        Plane.lineDXFto(sw, (-wide[order[1]] / 2 + shift) * Rd + xo, -(pos[order[1]] + pos_offset) * Rd + yo, 0, false, "NoName");
        for (i = 1; i <= nb_sections; i++) {
            Plane.lineDXFto(sw,
                (wide[order[i]] / 2 + shift) * Rd + xo,
                -(pos[order[i]] + pos_offset) * Rd + yo, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
        }
        for (i = nb_sections; i >= 1; i += -1) {
            Plane.lineDXFto(sw,
                (-wide[order[i]] / 2 + shift) * Rd + xo,
                -(pos[order[i]] + pos_offset) * Rd + yo, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
        }
        if (shift != 0) {
            Plane.lineDXFto(sw,
                (-wide[order[1]] / 2 - shift) * Rd + xo,
                -(pos[order[1]] + pos_offset) * Rd + yo, 0, false, "NoName");
            for (i = 1; i <= nb_sections; i++) {
                Plane.lineDXFto(sw,
                    (wide[order[i]] / 2 - shift) * Rd + xo,
                    -(pos[order[i]] + pos_offset) * Rd + yo, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
            }
            for (i = nb_sections; i >= 1; i += -1) {
                Plane.lineDXFto(sw,
                    (-wide[order[i]] / 2 - shift) * Rd + xo,
                    -(pos[order[i]] + pos_offset) * Rd + yo, 0, true, "Fuselage_" + fuselageId.ToString().Trim());
            }
        }

    }

    // --- HTOP VIEW ---
    public void drawHTop(double zoom, double xoff, double yoff, int selected1, MeshSelect which) {
        int i, color, colArgb;
        Pen pen1;
        Graphics g;
        System.Drawing.Bitmap bitmap;
        Graphics g1;
        if (nb_cross == 0)
            return;
        // A second top-style view with the body along x: htopbottom_point holds the edge at
        // +wide/2 and htoptop_point the edge at -wide/2, each plus shift, so the first lies below
        // yoff on screen and the second above.
        g = main.DrawArea.CreateGraphics();
        bitmap = new System.Drawing.Bitmap(main.DrawArea.Width, main.DrawArea.Height);
        g1 = Graphics.FromImage(bitmap);
        // Any real selection index marks the shape selected; -1 leaves the flag as it is.
        if (selected1 != -1)
            selected = true;
        // clean previous
        if (!main.firstPictureRefresh) {
            // As in drawSide, the white pass uses the previous call's points and must run before
            // they are recomputed below.
            main.currentX = htopbottom_point[1].x;
            main.currentY = htopbottom_point[1].y;
            for (i = 1; i <= nb_sections; i++) {
                pen1 = new Pen(Color.White);
                g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)htopbottom_point[i].x, (float)htopbottom_point[i].y);
                pen1.Dispose();
                main.currentX = htopbottom_point[i].x;
                main.currentY = htopbottom_point[i].y;
            }
            main.currentX = htoptop_point[1].x;
            main.currentY = htoptop_point[1].y;
            for (i = 1; i <= nb_sections; i++) {
                pen1 = new Pen(Color.White);
                g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)htoptop_point[i].x, (float)htoptop_point[i].y);
                pen1.Dispose();
                main.currentX = htoptop_point[i].x;
                main.currentY = htoptop_point[i].y;
            }
            for (i = 1; i <= nb_sections; i++) {
                pen1 = new Pen(Color.White);
                g1.DrawLine(pen1, (float)htopbottom_point[i].x, (float)htopbottom_point[i].y, (float)htoptop_point[i].x, (float)htoptop_point[i].y);
                pen1.Dispose();
                main.currentX = htoptop_point[i].x;
                main.currentY = htoptop_point[i].x;
            }
        }
        if (which == MeshSelect.blue)
            colArgb = Plane.fixcol;
        else
            colArgb = Color.Black.ToArgb();
        for (i = 1; i <= nb_sections; i++) {
            htopbottom_point[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            htopbottom_point[i].y = (wide[order[i]] / 2 + shift) * zoom + yoff;
            htoptop_point[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            htoptop_point[i].y = (-wide[order[i]] / 2 + shift) * zoom + yoff;
        }
        main.currentX = htopbottom_point[1].x;
        main.currentY = htopbottom_point[1].y;
        // With left_section, the bottom-edge segments touching section selected1 are highlighted;
        // the top edge keeps the base colour.
        for (i = 1; i <= nb_sections; i++) {
            if ((i == selected1 || i == selected1 + 1) && which == MeshSelect.left_section)
                color = Plane.selcol;
            else
                color = colArgb;
            pen1 = new Pen(Color.FromArgb(color));
            g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)htopbottom_point[i].x, (float)htopbottom_point[i].y);
            pen1.Dispose();
            main.currentX = htopbottom_point[i].x;
            main.currentY = htopbottom_point[i].y;
        }
        main.currentX = htoptop_point[1].x;
        main.currentY = htoptop_point[1].y;
        for (i = 1; i <= nb_sections; i++) {
            pen1 = new Pen(Color.FromArgb(colArgb));
            g1.DrawLine(pen1, (float)main.currentX, (float)main.currentY, (float)htoptop_point[i].x, (float)htoptop_point[i].y);
            pen1.Dispose();
            main.currentX = htoptop_point[i].x;
            main.currentY = htoptop_point[i].y;
        }
        // Section lines: selected1 is highlighted unless the mode is blue.
        for (i = 1; i <= nb_sections; i++) {
            if (i == selected1 && which != MeshSelect.blue) color = Plane.selcol; else color = colArgb;
            pen1 = new Pen(Color.FromArgb(color));
            g1.DrawLine(pen1,
                (float)htopbottom_point[i].x, (float)htopbottom_point[i].y, (float)htoptop_point[i].x, (float)htoptop_point[i].y);
            pen1.Dispose();
        }
        g.DrawImage(bitmap, 0, 0);
        g1.Dispose();
        g.Dispose();
        bitmap.Dispose();
        GC.Collect();
    }

    public void printHTop(PrintPageEventArgs e, double zoom, double xoff, double yoff) {
        int i;
        // Print ignores shift: the bottom edge is wide/2 below yoff and the top edge is drawn as
        // its mirror 2·yoff - y, so yoff 400, zoom 1 and wide 100 put the edges at 450 and 350. It
        // overwrites htopbottom_point, which testPositionHTop reads.
        for (i = 1; i <= nb_sections; i++) {
            htopbottom_point[i].x = (pos[order[i]] + pos_offset) * zoom + xoff;
            htopbottom_point[i].y = wide[order[i]] / 2 * zoom + yoff;
        }
        double x = htopbottom_point[1].x;
        double y = htopbottom_point[1].y;
        Pen pen1 = new Pen(Color.Black,0.5f);
        for (i = 1; i <= nb_sections; i++) {
            e.Graphics.DrawLine(pen1, (float)x, (float)y, (float)htopbottom_point[i].x, (float)htopbottom_point[i].y);
            x = htopbottom_point[i].x;
            y = htopbottom_point[i].y;
        }
        x = (float)htopbottom_point[1].x;
        y = (float)(2 * yoff - htopbottom_point[1].y);
        for (i = 1; i <= nb_sections; i++) {
            e.Graphics.DrawLine(pen1, (float)x, (float)y, (float)htopbottom_point[i].x, (float)(2 * yoff - htopbottom_point[i].y));
            x = htopbottom_point[i].x;
            y = 2 * yoff - htopbottom_point[i].y;
        }
        for (i = 1; i <= nb_sections; i++) {
            e.Graphics.DrawLine(pen1, (float)htopbottom_point[i].x, (float)htopbottom_point[i].y, (float)htopbottom_point[i].x, (float)(2 * yoff - htopbottom_point[i].y));
        }
        // A centre line at yoff spans the full paper width.
        e.Graphics.DrawLine(pen1, 0, (float)yoff, e.PageSettings.PaperSize.Width, (float)yoff);
    }

    public void initMouseValHTop() {
        if (nb_cross == 0)
            return;
        // Either edge drags the width; the section line drags the position.
        if (paint == MeshSelect.left_section || paint == MeshSelect.right_section)
            initval = wide[order[sel_sec]];
        if (paint == MeshSelect.whole_section)
            initval = pos[order[sel_sec]];
    }

    public MeshSelect testPositionHTop(float x, float y) {
        MeshSelect retval = MeshSelect.whole_section;
        retval = MeshSelect.@out;
        if (nb_cross == 0)
            return retval;
        // Uses the points drawHTop stored, 3-pixel tolerance, later loops overriding earlier ones:
        // section line, then bottom-edge point (left_section), then top-edge point
        // (right_section), then with ctrl the gap between two sections, which sets sel_sec to the
        // later one.
        for (int i = 1; i <= nb_sections; i++) {
            if ((Math.Abs(x - htopbottom_point[i].x) < 3) && (y < htopbottom_point[i].y &&
                    y > htoptop_point[i].y)) {
                retval = MeshSelect.whole_section;
                sel_sec = i;
            }
        }
        for (int i = 1; i <= nb_sections; i++) {
            if ((Math.Abs(x - htopbottom_point[i].x) < 3) && (Math.Abs(y - htopbottom_point[i].y) < 3)) {
                retval = MeshSelect.left_section;
                sel_sec = i;
            }
        }
        for (int i = 1; i <= nb_sections; i++) {
            if ((Math.Abs(x - htoptop_point[i].x) < 3) && (Math.Abs(y - htoptop_point[i].y) < 3)) {
                retval = MeshSelect.right_section;
                sel_sec = i;
            }
        }
        if (main.ctrlkey) for (int i = 1; i <= nb_sections - 1; i++)
                if (x > htopbottom_point[i].x + 3 && x < htopbottom_point[i + 1].x - 3)
                    if ((y > htoptop_point[i].y && y < htopbottom_point[i].y) || (y > htoptop_point[i + 1].y && y < htopbottom_point[i + 1].y)) {
                        retval = MeshSelect.inside;
                        sel_sec = i + 1;
                    }
        return retval;
    }

    public void selectsHTop(float x, float y) {
        if (nb_cross == 0)
            return;
        if (paint == MeshSelect.@out) {
            selected_part = testPositionHTop(x, y);
            // Both edge hits redraw with the left_section highlight; when nothing is hit the view
            // is redrawn without highlight and the selection flag is cleared.
            if (selected_part == MeshSelect.left_section || selected_part == MeshSelect.right_section) {
                drawHTop(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.left_section);
                selected = true;
            }
            if (selected_part == MeshSelect.whole_section) {
                drawHTop(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.whole_section);
                selected = true;
            }
            if (selected && selected_part == MeshSelect.@out) {
                drawHTop(main.zoom, main.xoff, main.yoff, -1, MeshSelect.whole_section);
                selected = false;
            }
            if (selected_part == MeshSelect.@out)
                drawHTop(main.zoom, main.xoff, main.yoff, -1, MeshSelect.whole_section);
        }
        if (paint == MeshSelect.left_section) {
            // An edge sits at half the width, so the width changes by twice the mouse offset: zoom
            // 1 and dragging the bottom edge 10 pixels down adds 20.
            wide[order[sel_sec]] = 2 * (y - main.yloc) / main.zoom + initval;
            drawHTop(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.left_section);
        }
        if (paint == MeshSelect.right_section) {
            // The top edge lies on the negative side, so moving it up, a negative offset, widens
            // the section.
            wide[order[sel_sec]] = -2 * (y - main.yloc) / main.zoom + initval;
            drawHTop(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.left_section);
        }
        // The section line moves along the body only while shift is held.
        if (paint == MeshSelect.whole_section && main.shiftkey) {
            pos[order[sel_sec]] = (x - main.xloc) / main.zoom + initval;
            drawHTop(main.zoom, main.xoff, main.yoff, sel_sec, MeshSelect.whole_section);
        }
    }

    public void saveDXF_htop(StreamWriter sw) {
        int i, j;
        double k, xo, yo;
        double Rd = 1;

        yo = 0;
        xo = 0;
        // Writes the plan outline at scale 1, symmetric about y 0 and ignoring shift, on layer
        // "Fuselage": one edge at -wide/2, one at +wide/2 and a cross line per section, then the
        // front outlines of every section in a row.
        for (i = 1; i <= nb_sections; i++) {
            htopbottom_point[i].x = (pos[order[i]] + pos_offset) * Rd + xo;
            htopbottom_point[i].y = wide[order[i]] / 2 * Rd + yo;
        }
        Plane.lineDXFto(sw, htopbottom_point[1].x, -htopbottom_point[1].y, 0, false, "NoName");
        for (j = 1; j <= nb_sections; j++) {
            Plane.lineDXFto(sw, htopbottom_point[j].x, -htopbottom_point[j].y, 0, true, "Fuselage");
        }
        Plane.lineDXFto(sw, htopbottom_point[1].x, htopbottom_point[1].y, 0, false, "NoName");
        for (j = 1; j <= nb_sections; j++) {
            Plane.lineDXFto(sw, htopbottom_point[j].x, htopbottom_point[j].y, 0, true, "Fuselage");
        }
        for (j = 1; j <= nb_sections; j++)
            Plane.lineDXF(sw, htopbottom_point[j].x, htopbottom_point[j].y, 0, htopbottom_point[j].x, -htopbottom_point[j].y, 0, "Fuselage");
        // With yoff = maxElevationPoint() + 100 and y negated on output, each front outline is
        // written at z - maxElevationPoint() - 100, so the highest top lands at -100.
        computeFrontPoints(1, 0, maxElevationPoint() + 100);
        k = 0;
        for (j = 1; j <= nb_sections; j++) {
            // Each outline is spaced one half-width from the previous one plus 10 units of gap,
            // in display order. order[0] is 0 and wide[0] is never filled, so the first step is
            // the first section's half-width + 10. For example, widths 20 and 100 put the outlines
            // at 20 and 90.
            k = k + wide[order[j - 1]] / 2 + wide[order[j]] / 2 + 10;
            Plane.lineDXFto(sw, front_point[1, j].x + k, -front_point[1, j].y, 0, false, "NoName");
            for (i = 2; i <= nb_cross; i++)
                Plane.lineDXFto(sw, front_point[i, j].x + k, -front_point[i, j].y, 0, true, "Fuselage");
            Plane.lineDXFto(sw, front_point[1, j].x + k, -front_point[1, j].y, 0, true, "Fuselage");
        }
    }

    // --- SUBDIVISION (N-sections) ---
    public void insertSection(float x) {
        if (nb_cross == 0)
            return;
        nb_sections = nb_sections + 1;
        initArrays();
        // nb_sections grows, initArrays keeps the old values and the new data goes to the new last
        // storage slot. Its position is main.xloc converted back to body units: xloc 450, xoff 50,
        // zoom 2 and pos_offset 0 give 200. sel_sec must be at least 2, as the inside hit tests
        // set it, so that sel_sec - 1 and sel_sec name the two neighbours.
        pos[nb_sections] = (main.xloc - main.xoff) / main.zoom - pos_offset;
        // Each value is interpolated linearly between the two neighbours at the new position, so a
        // point halfway between heights 20 and 100 gets 60.
        height[nb_sections] = interpol(height[(order[sel_sec - 1])], height[(order[sel_sec])], pos[(order[sel_sec - 1])], pos[(order[sel_sec])], pos[(nb_sections)]);
        wide[nb_sections] = interpol(wide[(order[sel_sec - 1])], wide[(order[sel_sec])], pos[(order[sel_sec - 1])], pos[(order[sel_sec])], pos[(nb_sections)]);
        elevation[nb_sections] = interpol(elevation[(order[sel_sec - 1])], elevation[(order[sel_sec])], pos[(order[sel_sec - 1])], pos[(order[sel_sec])], pos[(nb_sections)]);
        curvature[nb_sections] = interpol(curvature[(order[sel_sec - 1])], curvature[(order[sel_sec])], pos[(order[sel_sec - 1])], pos[(order[sel_sec])], pos[(nb_sections)]);
        curvature2[nb_sections] = interpol(curvature2[(order[sel_sec - 1])], curvature2[(order[sel_sec])], pos[(order[sel_sec - 1])], pos[(order[sel_sec])], pos[(nb_sections)]);
        bias_curve[nb_sections] = interpol(bias_curve[(order[sel_sec - 1])], bias_curve[(order[sel_sec])], pos[(order[sel_sec - 1])], pos[(order[sel_sec])], pos[(nb_sections)]);
        // Walking down from the end, each display slot after sel_sec takes its left neighbour's
        // storage index before that one changes, and sel_sec receives the new slot. With order 1,
        // 2, 3 and sel_sec 2 the result is 1, 4, 2, 3.
        for (int i = nb_sections; i >= 1; i += -1) {
            if (i == sel_sec)
                order[i] = nb_sections;
            else if (i > sel_sec)
                order[i] = order[(i - 1)];
            else if (i < sel_sec)
                order[i] = order[i];
        }
    }
    private double interpol(double d1, double d2, double x1, double x2, double x) {
        // Straight-line interpolation: d1 20, d2 100, x1 0, x2 200 and x 100 give 60. Equal x1 and
        // x2 divide by zero, which for doubles yields an infinity or NaN instead of an exception.
        return d1 + (d2 - d1) * (x - x1) / (x2 - x1);
    }//end InterPol

    public void removeSection() {
        int i;
        double temp;
        // Keeps at least two sections: with fewer than three it returns without change.
        if (nb_cross == 0 || nb_sections < 3)
            return;
        nb_sections = nb_sections - 1;
        // temp is the storage slot of the removed section. The display list closes the gap from
        // sel_sec onward, then each storage index above temp drops by one to match the data
        // arrays, which shift down from temp. With order 1, 4, 2, 3 and sel_sec 2, slot 4 goes and
        // order becomes 1, 2, 3; the arrays keep their length.
        temp = order[sel_sec];
        for (i = 1; i <= nb_sections; i++) {
            if (i >= sel_sec)
                order[i] = order[(i + 1)];
            else if (i < sel_sec)
                order[i] = order[i];
        }
        for (i = 1; i <= nb_sections; i++) {
            if (order[i] > temp)
                order[i] = order[i] - 1;
        }
        // Shifting each array down one from slot temp overwrites the removed section's values and
        // keeps slots 1..nb_sections filled.
        for (i = 1; i <= nb_sections; i++) {
            if (i >= temp) {
                wide[i] = wide[i + 1];
                pos[i] = pos[i + 1];
                height[i] = height[i + 1];
                elevation[i] = elevation[i + 1];
                curvature[i] = curvature[i + 1];
                curvature2[i] = curvature2[i + 1];
                bias_curve[i] = bias_curve[i + 1];
            }
        }
    }

    // allocation/destruction
    public void create() {
        double u = 0;
        double k, theta;
        int i;
        Vector[,] _tempV;
        // Needs at least two cross points. The grid keeps old entries through a flat Array.Copy
        // and is then rewritten in body units: x along the body, y sideways, z up; texture
        // coordinates are derived from it at the end.
        if (nb_cross >= 2) {
            _tempV = new Vector[nb_cross + 1, nb_sections + 1];
            if (section != null) Array.Copy(section, _tempV, Math.Min(section.Length, _tempV.Length));
            section = _tempV;
        }
        else return;
        double xx = 0;
        int j = 0;
        theta = 4 * Math.Atan(1);
        // section stuff
        for (i = 1; i <= nb_sections; i++) {
            for (j = 1; j <= nb_cross; j++) {
                section[j, i].x = pos[order[i]] + pos_offset;
            }
        }
        for (i = 1; i <= nb_sections; i++) {
            // Same vertical layout as computeFrontPoints without the screen flip: height 100, bias
            // 0.5, elevation 10 and no offset put the widest line at z 60, the top at 110 and the
            // bottom at 10.
            k = height[order[i]] * bias_curve[order[i]] - height[order[i]];
            curv = curvature[order[i]];
            for (j = 1; j <= nb_cross / 2; j++) {
                xx = (2 * theta) * (j - 1) / nb_cross;
                section[j, i].y = wide[order[i]] / 2 * xInterpol(xx, curv) + shift;
                section[j, i].z = +height[order[i]] * bias_curve[order[i]] * (yInterpol(xx, curv) - 1) - k + elevation[order[i]] + elevation_offset;
            }
            curv = curvature2[order[i]];
            // The point at angle π is set directly to the left end of the widest line, and the
            // lower half then continues with curvature2.
            j = nb_cross / 2 + 1;
            section[j, i].y = -wide[order[i]] / 2 + shift;
            section[j, i].z = -k + elevation[order[i]] + elevation_offset;
            for (j = nb_cross / 2 + 2; j <= nb_cross; j++) {
                xx = (2 * theta) * (j - 1) / nb_cross;
                section[j, i].y = wide[order[i]] / 2 * xInterpol(xx, curv) + shift;
                section[j, i].z = +height[order[i]] * (1 - bias_curve[order[i]]) * (yInterpol(xx, curv) - 1) - k + elevation[order[i]] + elevation_offset;
            }
        }
        Pixel[,] temp = new Pixel[nb_cross + 1, nb_sections + 1];
        if (tex != null) Array.Copy(tex, temp, Math.Min(tex.Length, temp.Length));
        tex = temp;
        // Texture u is x divided by lengthPoint, the far end of the body, and v spreads the cross
        // index over 0..1: with nb_cross 8, point j gets (j-1)/7. When lengthPoint is 0 no
        // coordinates are written.
        if (lengthPoint() != 0)
            for (i = 1; i <= nb_sections; i++) {
                for (j = 1; j <= nb_cross; j++) {
                    tex[j, i].x = section[j, i].x / lengthPoint();
                    tex[j, i].y = ((j - 1) + u) / (nb_cross - 1);
                }
            }
    }

    // distance function
    private double dist(int i_cross, int i_sections) {
        double retval = 0;
        double ya, za, yb, zb;
        int i;
        // Walks one section's outline in the y-z plane from point 1 to point i_cross and adds the
        // straight segment lengths; i_cross 1 or less gives 0.
        for (i = 1; i <= i_cross - 1; i++) {
            ya = section[i, i_sections].y;
            za = section[i, i_sections].z;
            yb = section[i + 1, i_sections].y;
            zb = section[i + 1, i_sections].z;
            retval = retval + Math.Sqrt(Math.Pow(yb - ya, 2) + Math.Pow(zb - za, 2));
        }
        return retval;
    }

    private double xInterpol(double theta, double e) {
        // Superellipse coordinate sign(cos)·|cos|^e: exponent 1 gives an ellipse, 2 a diamond,
        // values near 0 a rectangle. At θ = π/4 with e 2 it returns 0.5 instead of about 0.707.
        return Math.Sign(Math.Cos(theta)) * Math.Pow(Math.Abs(Math.Cos(theta)), e);
    }
    private double yInterpol(double theta, double e) {
        // Same with sine, plus 1, so the result runs 0..2 and callers subtract 1 again; at θ = π/2
        // it is 2, the top of the outline.
        return Math.Sign(Math.Sin(theta)) * Math.Pow(Math.Abs(Math.Sin(theta)), e) + 1;
    }

    // smoothing
    public void smoothTop() {
        System.Array.Resize(ref total_old, nb_sections + 1);
        System.Array.Resize(ref Total, nb_sections + 1);
        // Smooths the top line (elevation + height + offset) of the interior sections 2..n-1 in
        // display order; the first and last stay, and heights are adjusted so the bottoms do not
        // move. All old values are captured first, so each point is smoothed from unsmoothed
        // neighbours.
        for (int i = 1; i <= nb_sections; i++) {
            total_old[order[i]] = height[order[i]] + elevation[order[i]] + elevation_offset;
        }
        for (int i = 2; i <= nb_sections - 1; i++) {
            Total[order[i]] = smooth(i, total_old[order[i - 1]], total_old[order[i]],total_old[order[i + 1]]);
        }
        for (int i = 2; i <= nb_sections - 1; i++) {
            height[order[i]] = Total[order[i]] - elevation[order[i]] - elevation_offset;
        }
    }

    public void smoothDown() {
        System.Array.Resize(ref total_old, nb_sections + 1);
        System.Array.Resize(ref elevation_old, nb_sections + 1);
        // Smooths the bottom line of the interior sections, then resets each height from the saved
        // top, so the tops stay where they were.
        for (int i = 1; i <= nb_sections; i++) {
            total_old[order[i]] = height[order[i]] + elevation[order[i]] + elevation_offset;
            elevation_old[order[i]] = elevation[order[i]] + elevation_offset;
        }
        for (int i = 2; i <= nb_sections - 1; i++) {
            elevation[order[i]] = smooth(i, elevation_old[order[i - 1]], elevation_old[order[i]], elevation_old[order[i + 1]]) - elevation_offset;
        }
        for (int i = 2; i <= nb_sections - 1; i++) {
            height[order[i]] = total_old[order[i]] - elevation[order[i]] - elevation_offset;
        }
    }

    public void SmoothWidth()  
    {
        System.Array.Resize(ref wide_old, nb_sections + 1);
		// Applies the same three-point smoothing to the widths of the interior sections.
		for (int i = 1; i <= nb_sections; i++) {
            wide_old[order[i]] = wide[order[i]];
        }			
		for (int i = 2; i <= nb_sections-1; i++) {
            wide[order[i]] = smooth(i,wide_old[order[i-1]],wide_old[order[i]],wide_old[order[i+1]]);
        }
    }

    // smooth: x * y with y = ax+b
    // C: reverse positions of point1 and3
    private double smooth(int i_sections, double val_l, double val_, double val_r) {
        // Weighted three-point average. With a = pos[i+1] - pos[i] and b = pos[i] - pos[i-1], the
        // left value weighs 0.5a, the right 0.5b and the centre 1.5(a+b), over the total 2(a+b),
        // so the weights sum to 1 and the nearer neighbour counts more. Evenly spaced values 0,
        // 10, 0 give 7.5.
        return (0.5 * (pos[order[i_sections + 1]] - pos[order[i_sections]]) * val_l + 
        0.5 * (pos[order[i_sections]] - pos[order[i_sections - 1]]) * val_r + 
        1.5 * (pos[order[i_sections + 1]] - pos[order[i_sections - 1]]) * val_) /
        (2 * (pos[order[i_sections + 1]] - pos[order[i_sections - 1]]));
    }

    // texture mapping
    public void textureMap() {
        // Hands the texture file name, the loaded flag and texture size by reference, the shared
        // static bitmap and this object's bitmapData to Program.textureMap, with Plane.create as a
        // callback and no rotation or flip.
        Program.textureMap(texture_filename, ref texture_loaded, ref xtex, ref ytex, bitmap, ref bitmapData, () => Plane.create(),RotateFlipType.RotateNoneFlipNone);
    }

    /// <summary>
    /// One enum serves three roles: the hit-test result, the current drag mode in paint, and
    /// drawing modes where blue means the fixed colour and cleanup means erase in white.
    /// </summary>
    public enum MeshSelect : int {
        whole_section = 0,
        top_section = 1,
        down_section = 2,
        inside = 3,
        @out = 4,
        left_section = 5,
        right_section = 6,
        blue = 7,
        cleanup = 8,
    }
}
}
