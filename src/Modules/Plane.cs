/*
 * Holds one model as static state: the wing panels in WingA, Stab, Rudder, Fuselage, Equipment and
 * the electro boxes. It runs the operations that cover all of them: setting defaults, rescaling,
 * saving and opening the rcd text format, VRML97 and DXF export, and fitting each 2D view to a
 * drawing area. Main, Preferences, objectListGetSet and BitMap must be assigned before init,
 * saving, loading or zooming, because those paths dereference them. The rcd save writes the parts
 * in a fixed order, and each versioned reader consumes its file generation's order, so a change to
 * any part's save must be mirrored in read. Every loop here indexes wing panels and electro boxes
 * from 1.
 */
using System;

using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;


namespace RcCADcs.Modules
{
    public static class Plane
    {
        public static RGB col;
        /// <summary>
        /// ARGB integers for Color.Blue and Color.Yellow, assigned in init.
        /// </summary>
        public static int fixcol, selcol;
        /// <summary>
        /// Stab and Rudder are created once with the class and are reset in place by init rather
        /// than replaced.
        /// </summary>
        public static SymWingSections Stab = new SymWingSections();
        public static VertWingSection Rudder = new VertWingSection();
        /// <summary>
        /// Stays at the origin after init. It is the location given to every wing, stab, fuselage
        /// and rudder object in VRML export; equipment boxes use their own location instead.
        /// </summary>
        static Vector pos;
        public static RGB defaultcol;
        /// <summary>
        /// Used for indices 1 to MainWing.nb_pan. resizeAWing sizes it to nb + 1 so that index nb
        /// is valid.
        /// </summary>
        public static SymWingSections[] WingA;
        /// <summary>
        /// Read at indices 1 to Equipment.nb_servos by createFile; it is not allocated in this
        /// class.
        /// </summary>
        public static ElectroBox[] electro;

        /// <summary>
        /// Folder of the last rcd file opened, without a trailing separator. read joins texture
        /// names to it, so it only holds a value after OpenRcdFile has run.
        /// </summary>
        static string dirIn;
        /// <summary>
        /// Pen position for lineDXFto. It carries over between calls and between DXF files because
        /// it is static, and the values are boxed so they are written in whatever numeric type the
        /// caller passed.
        /// </summary>
        static Object x1, y1, z1;

        static Prefs prefs;
        static ObjectList objectList;
        static RC_CAD main;

        static Bitmap bitmap;


        /// <summary>
        /// init copies this into Stab.main, and the zoom methods write main.zoom, main.xoff and
        /// main.yoff, so it must be set before either is used.
        /// </summary>
        public static RC_CAD Main
        {
            get { return main; }
            set { main = value; }
        }

        public static Prefs Preferences
        {
            get { return prefs; }
            set { prefs = value; }
        }

        public static ObjectList objectListGetSet
        {
            get { return objectList; }
            set { objectList = value; }
        }

        public static Bitmap BitMap
        {
            get { return bitmap; }
            set { bitmap = value; }
        }

        /// <summary>
        /// Resets the model to one default wing panel plus a default stab, rudder, fuselage and
        /// equipment, and puts the origin and the highlight colours back.
        /// </summary>
        public static void init()
        {
            defaultcol.r = 200;
            defaultcol.g = 200;
            defaultcol.b = 200;
            // free runs before nb_pan is set to 1 and MainWing.init is called. WingA[1] must exist
            // once MainWing.init returns, because the next block writes into it.
            MainWing.free();

            MainWing.nb_pan = 1;
            MainWing.init();
            Fuselage.init();

            // These default dimensions are in place before WingA[1].init and Stab.init run below.
            WingA[1].pos1 = 180;
            WingA[1].pos2 = 10;
            WingA[1].span = 700;
            WingA[1].length1 = 230;
            WingA[1].length2 = 150;
            WingA[1].elevation1 = 50;
            WingA[1].elevation2 = 0;
            WingA[1].texture_filename = "";

            Stab.pos1 = 650;
            Stab.pos2 = 40;
            Stab.span = 250;
            Stab.length1 = 130;
            Stab.length2 = 80;
            Stab.elevation1 = 50;
            Stab.elevation2 = 0;
            Stab.shift = 0;

            // nb_pan was just set to 1, so this loop initialises only panel 1.
            for (int i = 1; i <= MainWing.nb_pan; i++)
                WingA[i].init();

            Stab.init();
            Stab.main = main;
            Rudder.init();
            Equipment.init();

            pos.x = 0;
            pos.y = 0;
            pos.z = 0;

            fixcol = Color.Blue.ToArgb();
            selcol = Color.Yellow.ToArgb();

        }
        /// <summary>
        /// Array.Resize keeps existing panels up to the new length and drops those beyond it. For
        /// example, nb = 3 gives length 4, with slots 1 to 3 used.
        /// </summary>
        public static void resizeAWing(int nb)
        {
            Array.Resize(ref WingA, nb + 1);
        }


        /***************** save / open *****************/

        public static void SaveRcdFile(Version v, String filename)
        {

            // The path must contain the platform's directory separator, or Substring throws. The
            // texture files are written to this folder.
            string dirOut = filename.Substring(0, filename.LastIndexOf(Path.DirectorySeparatorChar));

            // FileMode.Create truncates an existing file. dirOut is computed before this line, so
            // a path without a separator throws before anything is written.
            FileStream fs = File.Open(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            // The file is closed even if a step fails, such as copying a missing texture.
            try
            {
                sw.WriteLine("# RCCAD File Format V " + v.Major + "." + v.Minor + "." + v.Revision);
                MainWing.save(sw);
                Stab.save(sw);
                Fuselage.save(sw);
                Rudder.save(sw);
                Equipment.save(sw);
                // The bool is written as "True" or "False". The version 1.0.1 and later readers
                // parse this line back with parseVBBool.
                sw.WriteLine(prefs.InchesOption.Checked);
                objectList.save(sw);
                MainWing.save_airfoil(sw);

                // Texture lines go in this order: each panel, then the stab, then each fuselage
                // section, then the rudder. read consumes them in the same order. Each stored name
                // is passed to saveTarget together with dirOut.
                for (int i = 1; i <= MainWing.nb_pan; i++)
                {
                    sw.WriteLine(WingA[i].qualified_texture_filename);
                    bitmap.saveTarget(WingA[i].texture_filename, WingA[i].qualified_texture_filename, dirOut);
                }
                sw.WriteLine(Stab.qualified_texture_filename);
                bitmap.saveTarget(Stab.texture_filename, Stab.qualified_texture_filename, dirOut);
                for (int i = 1; i <= Fuselage.nb_fus; i++)
                {
                    sw.WriteLine(Fuselage.fuselageMeshSection[i].qualified_texture_filename);
                    bitmap.saveTarget(Fuselage.fuselageMeshSection[i].texture_filename, Fuselage.fuselageMeshSection[i].qualified_texture_filename, dirOut);
                }
                sw.WriteLine(Rudder.qualified_texture_filename);
                bitmap.saveTarget(Rudder.texture_filename, Rudder.qualified_texture_filename, dirOut);
            }
            finally
            {
                sw.Close();
                fs.Close();
            }

        }

        /// <summary>
        /// Scales every part by the same factor k, for example k = 2 doubles every part that
        /// honours it.
        /// </summary>
        public static void rescale(double k)
        {
            MainWing.rescale(k);
            Stab.rescale(k);
            Rudder.rescale(k);
            Fuselage.rescale(k);
            Equipment.rescale(k);
        }

        /// <summary>
        /// Reads the file twice. The first pass only counts lines to size the selected panel, and
        /// loadAirfoilFile then reads the points. The count is one less than the line count, so 61
        /// lines give nb = 60 and an empty file gives -1.
        /// </summary>
        public static void OpenAirfoilFile(String filename)
        {
            int count;
            FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sr = new StreamReader(fs);
            count = -1;
            while (sr.ReadLine() != null)
                count++;

            sr.Close();
            fs.Close();

            // The target is the panel at MainWing.sel_part. nb must be set before allocate, and
            // allocate must run before loadAirfoilFile fills the arrays and create rebuilds the
            // geometry from them.
            WingA[MainWing.sel_part].nb = count;
            WingA[MainWing.sel_part].allocate();
            WingA[MainWing.sel_part].loadAirfoilFile(filename);
            WingA[MainWing.sel_part].create();


        }


        public static void OpenRcdFile(string filename)
        {

            // The path must contain the platform's directory separator. With none, LastIndexOf
            // gives -1 and Substring throws before the file is opened. The directory is kept
            // without its trailing separator.
            dirIn = filename.Substring(0, filename.LastIndexOf(Path.DirectorySeparatorChar));

            string Magic;


            FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sr = new StreamReader(fs);

            // The finally closes the file after whichever reader below runs, also when it fails
            // on a truncated or malformed file.
            try
            {
                // An empty file gives null here, so Contains throws; the finally block still
                // closes the file.
                Magic = sr.ReadLine();



                // This pattern has no space before the number, unlike the "V x.y.z" header that
                // SaveRcdFile writes.
                if (Magic.Contains("V0.1"))
                {
                    MessageBox.Show("The rcd file version 0.1.x is not any more supported", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    return;

                }


                // This test must stay before the "V 0.2" test, because a "V 0.2.12" header also
                // contains "V 0.2" and would otherwise go to readV026.
                if (Magic.Contains("0.2.12"))
                {
                    readV0212(sr);

                    return;

                }

                if (Magic.Contains("V 0.2"))
                {
                    readV026(sr);

                    return;

                }

                if (Magic.Contains("0.3.0"))
                {
                    readV030(sr);

                    return;

                }

                // "1.0.0" is caught here, before the broader "1.0." test below, so version 1.0.0
                // files use the 0.3.1 layout.
                if (Magic.Contains("0.3.1") || Magic.Contains("1.0.0"))
                {
                    readV031(sr);

                    return;

                }

                // Every other 1.0.x and 1.1.x header reaches this branch.
                if (Magic.Contains("1.0.") || Magic.Contains("1.1."))
                {
                    readV101(sr);

                    return;

                }

                if (Magic.Contains("1.2."))
                {
                    readV120(sr);

                    return;

                }
                if (Magic.Contains("1.3.") || Magic.Contains("1.4.") || Magic.Contains("1.5."))
                {
                    readV150(sr);

                    return;

                }

                if (Magic.Contains("1.6.0") || Magic.Contains("1.6.1") || Magic.Contains("1.6.2"))
                {
                    readV162(sr);

                    return;

                }

                if (Magic.Contains("1.7."))
                {
                    readV17(sr);

                    return;

                }



                // Any header matching none of the patterns above is read as the layout SaveRcdFile
                // writes now.
                read(sr);
            }
            finally
            {
                sr.Close();
                fs.Close();
            }

        }

        /// <summary>
        /// Each versioned reader reads the parts in save order, choosing the per-part reader
        /// variant for its generation, and calls Fuselage.clearOffset right after the fuselage.
        /// This one differs from readV0212 only in Fuselage.readV026.
        /// </summary>
        public static void readV026(StreamReader sr)
        {
            MainWing.readV0212(sr);
            Stab.readV0212(sr);
            Fuselage.readV026(sr);
            Fuselage.clearOffset();
            Rudder.readV0212(sr);
            Equipment.read(sr);

        }

        public static void readV0212(StreamReader sr)
        {
            MainWing.readV0212(sr);
            Stab.readV0212(sr);
            Fuselage.readV0212(sr);
            Fuselage.clearOffset();
            Rudder.readV0212(sr);
            Equipment.read(sr);

        }

        /// <summary>
        /// Same as readV0212 except for the fuselage and rudder reader variants.
        /// </summary>
        public static void readV030(StreamReader sr)
        {
            MainWing.readV0212(sr);
            Stab.readV0212(sr);
            Fuselage.readV030(sr);
            Fuselage.clearOffset();
            Rudder.readV030(sr);
            Equipment.read(sr);

        }

        /// <summary>
        /// Switches the wings, stab and rudder to the 1.0.1 readers but keeps the 0.3.0 fuselage
        /// reader.
        /// </summary>
        public static void readV031(StreamReader sr)
        {
            MainWing.readV101(sr);
            Stab.readV101(sr);
            Fuselage.readV030(sr);
            Fuselage.clearOffset();
            Rudder.readV101(sr);
            Equipment.read(sr);

        }

        /// <summary>
        /// The first layout with a units line after the equipment.
        /// </summary>
        public static void readV101(StreamReader sr)
        {
            MainWing.readV101(sr);
            Stab.readV101(sr);
            Fuselage.readV101(sr);
            Fuselage.clearOffset();
            Rudder.readV101(sr);
            Equipment.read(sr);
            // The parsed flag sets InchesOption. When it is false, MillimetersOption is checked
            // explicitly and prefs.units is set to match.
            bool inches = Program.parseVBBool(sr.ReadLine());
            prefs.InchesOption.Checked = inches;

            if (inches)
                prefs.units = Prefs.unitType.inches;
            else
            {
                prefs.units = Prefs.unitType.millimeters;
                prefs.MillimetersOption.Checked = true;
            }



        }

        /// <summary>
        /// Moves the main wing to readV17 and the stab and rudder to their current readers, keeping
        /// a 1.2.0 fuselage reader.
        /// </summary>
        public static void readV120(StreamReader sr)
        {
            MainWing.readV17(sr);
            Stab.read(sr);
            Fuselage.readV120(sr);
            Fuselage.clearOffset();
            Rudder.read(sr);
            Equipment.read(sr);
            bool inches = Program.parseVBBool(sr.ReadLine());
            prefs.InchesOption.Checked = inches;

            if (inches)
                prefs.units = Prefs.unitType.inches;
            else
            {
                prefs.units = Prefs.unitType.millimeters;
                prefs.MillimetersOption.Checked = true;
            }


        }

        /// <summary>
        /// The 1.3 to 1.5 layout uses the current reader for every part and ends after the units
        /// line.
        /// </summary>
        public static void readV150(StreamReader sr)
        {
            MainWing.readV17(sr);
            Stab.read(sr);
            Fuselage.read(sr);
            Fuselage.clearOffset();
            Rudder.read(sr);
            Equipment.read(sr);
            bool inches = Program.parseVBBool(sr.ReadLine());
            prefs.InchesOption.Checked = inches;

            if (inches)
                prefs.units = Prefs.unitType.inches;
            else
            {
                prefs.units = Prefs.unitType.millimeters;
                prefs.MillimetersOption.Checked = true;
            }


        }

        /// <summary>
        /// Same as readV150, plus the object list after the units line.
        /// </summary>
        public static void readV162(StreamReader sr)
        {
            MainWing.readV17(sr);
            Stab.read(sr);
            Fuselage.read(sr);
            Fuselage.clearOffset();
            Rudder.read(sr);
            Equipment.read(sr);
            bool inches = Program.parseVBBool(sr.ReadLine());
            prefs.InchesOption.Checked = inches;

            if (inches)
                prefs.units = Prefs.unitType.inches;
            else
            {
                prefs.units = Prefs.unitType.millimeters;
                prefs.MillimetersOption.Checked = true;
            }
            objectList.read(sr);

        }

        /// <summary>
        /// Same as readV162, plus the main wing airfoil data after the object list.
        /// </summary>
        public static void readV17(StreamReader sr)
        {
            MainWing.readV17(sr);
            Stab.read(sr);
            Fuselage.read(sr);
            Fuselage.clearOffset();
            Rudder.read(sr);
            Equipment.read(sr);
            bool inches = Program.parseVBBool(sr.ReadLine());
            prefs.InchesOption.Checked = inches;

            if (inches)
                prefs.units = Prefs.unitType.inches;
            else
            {
                prefs.units = Prefs.unitType.millimeters;
                prefs.MillimetersOption.Checked = true;
            }
            objectList.read(sr);

            MainWing.read_airfoil(sr);


        }



        /// <summary>
        /// An empty or null name gives "" rather than the folder alone, so a part without a texture
        /// stays without one. dir and name are joined with the platform's separator.
        /// </summary>
        public static string appendName(string dir, string name)
        {
            string n = null;
            if (!String.IsNullOrEmpty(name))
            {
                // When name is an absolute path, Path.Combine returns it unchanged and dir is
                // dropped.
                n = Path.Combine(dir, name);
            }
            else
            {

                n = "";
            }


            return n;


        }

        /// <summary>
        /// Reads the current layout, which is readV17's order followed by one texture name per
        /// panel, the stab, each fuselage section and the rudder. Unlike the older readers it does
        /// not call Fuselage.clearOffset, and it relies on dirIn set by OpenRcdFile.
        /// </summary>
        public static void read(StreamReader sr)
        {
            MainWing.read(sr);
            Stab.read(sr);
            Fuselage.read(sr);
            Rudder.read(sr);
            Equipment.read(sr);
            string filename;

            bool inches = Program.parseVBBool(sr.ReadLine());
            prefs.InchesOption.Checked = inches;

            if (inches)
                prefs.units = Prefs.unitType.inches;
            else
            {
                prefs.units = Prefs.unitType.millimeters;
                prefs.MillimetersOption.Checked = true;
            }

            objectList.read(sr);
            MainWing.read_airfoil(sr);

            for (int i = 1; i <= MainWing.nb_pan; i++)
            {
                // The stored name is kept as qualified_texture_filename for the next save, and
                // texture_filename gets the path joined to the rcd file's folder, with
                // texture_loaded cleared.
                filename = Program.readVBString(sr);
                WingA[i].texture_loaded = false;
                WingA[i].texture_filename = appendName(dirIn, filename);
                WingA[i].qualified_texture_filename = filename;
            }

            filename = Program.readVBString(sr);
            Stab.texture_loaded = false;
            Stab.texture_filename = appendName(dirIn, filename);
            Stab.qualified_texture_filename = filename;


            for (int i = 1; i <= Fuselage.nb_fus; i++)
            {
                filename = Program.readVBString(sr);
                Fuselage.fuselageMeshSection[i].texture_loaded = false;
                Fuselage.fuselageMeshSection[i].texture_filename = appendName(dirIn, filename);
                Fuselage.fuselageMeshSection[i].qualified_texture_filename = filename;

            }

            filename = Program.readVBString(sr);
            Rudder.texture_loaded = false;
            Rudder.texture_filename = appendName(dirIn, filename);
            Rudder.qualified_texture_filename = filename;




        }


        /***************** VRML97 *****************/





        public static void create()
        {
            // Rebuilds the geometry of every part, fuselage first, then each wing panel, the stab,
            // the rudder and the equipment.
            Fuselage.create();
            for (int i = 1; i <= MainWing.nb_pan; i++)
                WingA[i].create();
            Stab.create();
            Rudder.create();
            Equipment.create();
        }

        /// <summary>
        /// Writes a VRML97 scene with two halves for each wing panel and for the stab, one object
        /// per fuselage section plus a second one where its shift is non-zero, one or two rudder
        /// objects, and one box per equipment item. Textures go through convertJPG with the output
        /// folder.
        /// </summary>
        public static void createFile(Version v, string filename)
        {
            // Runs before the file is opened.
            objectList.showAll();
            string dirOut;
            FileStream fs = File.Open(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            // VRML takes numbers with a dot whatever the user's culture, so the file is written
            // in the invariant culture; the culture and the file are restored and closed even if
            // a step fails.
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // This runs inside the try after File.Open has already created or truncated the
                // output, so a path without a separator leaves that file behind while the culture
                // is still restored.
                dirOut = filename.Substring(0, filename.LastIndexOf(Path.DirectorySeparatorChar));

                IO_VRML.init(v, sw);

                col.r = 1;
                col.g = 1;
                col.b = 1;

                // Each panel becomes a left object and a right object from its two extrusions,
                // both placed at pos with the same colour and texture.
                for (int i = 1; i <= MainWing.nb_pan; i++)
                {
                    IO_VRML.startObject(sw, "WingLeft");
                    IO_VRML.locate(sw, pos);
                    IO_VRML.extrude(sw, WingA[i].LeftGetSet, "left");
                    IO_VRML.color(sw, WingA[i].color, bitmap.convertJPG(WingA[i].texture_filename, WingA[i].qualified_texture_filename, dirOut, false), false);
                    IO_VRML.endObject(sw);

                    IO_VRML.startObject(sw, "WingRight");
                    IO_VRML.locate(sw, pos);
                    IO_VRML.extrude(sw, WingA[i].RightGetSet, "right");
                    IO_VRML.color(sw, WingA[i].color, bitmap.convertJPG(WingA[i].texture_filename, WingA[i].qualified_texture_filename, dirOut, false), false);
                    IO_VRML.endObject(sw);

                }

                IO_VRML.startObject(sw, "StabLeft");
                IO_VRML.locate(sw, pos);
                IO_VRML.extrude(sw, Stab.LeftGetSet, "left");
                IO_VRML.color(sw, Stab.color, bitmap.convertJPG(Stab.texture_filename, Stab.qualified_texture_filename, dirOut, false), false);
                IO_VRML.endObject(sw);

                IO_VRML.startObject(sw, "StabRight");
                IO_VRML.locate(sw, pos);
                IO_VRML.extrude(sw, Stab.RightGetSet, "right");
                IO_VRML.color(sw, Stab.color, bitmap.convertJPG(Stab.texture_filename, Stab.qualified_texture_filename, dirOut, false), false);
                IO_VRML.endObject(sw);

                // sel_fus is set to each section in turn and is left at nb_fus after the loop.
                for (int i = 1; i <= Fuselage.nb_fus; i++)
                {
                    Fuselage.sel_fus = i;
                    IO_VRML.startObject(sw, "Fuselage");
                    IO_VRML.locate(sw, pos);
                    IO_VRML.extrudeMeshSections(sw, Fuselage.fuselageMeshSection[i], false);
                    IO_VRML.color(sw, Fuselage.fuselageMeshSection[i].color, bitmap.convertJPG(Fuselage.fuselageMeshSection[i].texture_filename, Fuselage.fuselageMeshSection[i].qualified_texture_filename, dirOut, true), true);
                    IO_VRML.endObject(sw);

                    // A section with a non-zero shift gets a second object, extruded with the flag
                    // set to true.
                    if (Fuselage.fuselageMeshSection[i].shift != 0)
                    {
                        IO_VRML.startObject(sw, "Fuselage");
                        IO_VRML.locate(sw, pos);
                        IO_VRML.extrudeMeshSections(sw, Fuselage.fuselageMeshSection[i], true);
                        IO_VRML.color(sw, Fuselage.fuselageMeshSection[i].color, bitmap.convertJPG(Fuselage.fuselageMeshSection[i].texture_filename, Fuselage.fuselageMeshSection[i].qualified_texture_filename, dirOut, true), true);
                        IO_VRML.endObject(sw);
                    }
                }

                IO_VRML.startObject(sw, "Rudder");
                IO_VRML.locate(sw, pos);
                IO_VRML.extrudeVert(sw, Rudder, false);
                IO_VRML.color(sw, Rudder.color, bitmap.convertJPG(Rudder.texture_filename, Rudder.qualified_texture_filename, dirOut, true), false);
                IO_VRML.endObject(sw);

                // A second rudder object is written when either offset is non-zero.
                if (Rudder.offset1 != 0 || Rudder.offset2 != 0)
                {
                    IO_VRML.startObject(sw, "Rudder");
                    IO_VRML.locate(sw, pos);
                    IO_VRML.extrudeVert(sw, Rudder, true);
                    IO_VRML.color(sw, Rudder.color, bitmap.convertJPG(Rudder.texture_filename, Rudder.qualified_texture_filename, dirOut, true), false);
                    IO_VRML.endObject(sw);
                }

                // Equipment boxes use each item's own VRML location instead of pos and get no
                // texture.
                for (int i = 1; i <= Equipment.nb_servos; i++)
                {
                    IO_VRML.startObject(sw, "Equipment");
                    IO_VRML.locate(sw, electro[i].VRMLLocationGet);
                    IO_VRML.boxMesh(sw, electro[i].VolumeGet);
                    IO_VRML.color(sw, electro[i].ColorGet, "", false);
                    IO_VRML.endObject(sw);
                }


                IO_VRML.endFile(sw);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                sw.Close();
                fs.Close();
            }
        }
        /***************** DXF *****************/

        public static void saveDXF_vtop(string filename)
        {

            FileStream fs = File.Open(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            openDXF(sw);

            for (int i = 1; i <= MainWing.nb_pan; i++)
                WingA[i].saveDXF_vtop(sw);

            Stab.saveDXF_vtop(sw);
            Rudder.saveDXF_vtop(sw);
            Fuselage.saveDXF_vtop(sw);

            closeDXF(sw);

            fs.Close();
        }

        public static void saveDXF_side(string filename)
        {
            FileStream fs = File.Open(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            openDXF(sw);

            // Only the first wing panel is drawn in the side view.
            WingA[1].saveDXF_side(sw);
            Stab.saveDXF_side(sw);
            Rudder.saveDXF_side(sw);
            Fuselage.saveDXF_side(sw);
            Equipment.saveDXF_side(sw);

            closeDXF(sw);

        }

        /// <summary>
        /// Panels, stab, rudder and fuselage are drawn; equipment is not included in this view.
        /// </summary>
        public static void saveDXF_front(string filename)
        {
            FileStream fs = File.Open(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            openDXF(sw);

            for (int i = 1; i <= MainWing.nb_pan; i++)
                WingA[i].saveDXF_front(sw);

            Stab.saveDXF_front(sw);
            Rudder.saveDXF_front(sw);
            Fuselage.saveDXF_front(sw);
            closeDXF(sw);
        }

        /// <summary>
        /// This view contains only the fuselage and the equipment.
        /// </summary>
        public static void saveDXF_htop(string filename)
        {
            FileStream fs = File.Open(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);


            openDXF(sw);

            Fuselage.saveDXF_htop(sw);
            Equipment.saveDXF_htop(sw);

            closeDXF(sw);
        }



        /// <summary>
        /// Starts a minimal DXF that has only an ENTITIES section: group code 0 opens a section and
        /// group code 2 names it.
        /// </summary>
        public static void openDXF(StreamWriter sw)
        {
            sw.WriteLine(0);
            sw.WriteLine("SECTION");
            sw.WriteLine(2);
            sw.WriteLine("ENTITIES");
        }

        /// <summary>
        /// Ends the ENTITIES section and the file. Closing the StreamWriter also closes the stream
        /// under it.
        /// </summary>
        public static void closeDXF(StreamWriter sw)
        {
            sw.WriteLine(0);
            sw.WriteLine("ENDSEC");
            sw.WriteLine(0);
            sw.WriteLine("EOF");
            sw.Close();
        }

        /// <summary>
        /// In DXF, group code 8 is the layer, codes 10, 20 and 30 are the start point, and codes
        /// 11, 21 and 31 are the end point. Numbers take a dot whatever the user's culture.
        /// </summary>
        public static void lineDXF(StreamWriter sw, Object x1, Object y1, Object z1, Object x2, Object Y2, Object z2, string layerName)
        {
            sw.WriteLine(0);
            sw.WriteLine("LINE");
            sw.WriteLine(8);
            sw.WriteLine(layerName); //layer
            sw.WriteLine(10);
            sw.WriteLine(Convert.ToString(x1, CultureInfo.InvariantCulture)); //x1
            sw.WriteLine(20);
            sw.WriteLine(Convert.ToString(y1, CultureInfo.InvariantCulture)); //y1
            sw.WriteLine(30);
            sw.WriteLine(Convert.ToString(z1, CultureInfo.InvariantCulture)); //z1
            sw.WriteLine(11);
            sw.WriteLine(Convert.ToString(x2, CultureInfo.InvariantCulture)); //x2
            sw.WriteLine(21);
            sw.WriteLine(Convert.ToString(Y2, CultureInfo.InvariantCulture)); //y2
            sw.WriteLine(31);
            sw.WriteLine(Convert.ToString(z2, CultureInfo.InvariantCulture)); //z2


        }

        /// <summary>
        /// Draws from the stored pen position to the given point, then moves the pen there. Passing
        /// draw = false only moves it, which sets the start of a new polyline; the first call of a
        /// drawing should do that, or it starts from whatever point a previous call left.
        /// </summary>
        public static void lineDXFto(StreamWriter sw, Object x2, Object Y2, Object z2, bool draw, string layerName)
        {
            if (draw)
                lineDXF(sw, x1, y1, z1, x2, Y2, z2, layerName);
            x1 = x2;
            y1 = Y2;
            z1 = z2;
        }



        #region zoom

        /// <summary>
        /// Starts from 100000, so an empty call returns 100000, and when every value is above
        /// 100000 the result is still 100000.
        /// </summary>
        static double min(params double[] v)
        {
            double n = 100000;
            for (int i = 0; i <= v.GetUpperBound(0); i++)
                if (v[i] < n)
                    n = v[i];
            return n;

        }

        /// <summary>
        /// Mirror of min: it starts from -100000, so an empty call or all values below -100000 give
        /// -100000.
        /// </summary>
        static double max(params double[] v)
        {
            double n = -100000;
            for (int i = 0; i <= v.GetUpperBound(0); i++)
                if (v[i] > n)
                    n = v[i];
            return n;

        }

        /// <summary>
        /// Fits the top view. r is the farthest spanwise reach of any panel or the stab, and the
        /// horizontal range is taken as symmetric from -r to r. t and b are the front-most and
        /// rear-most lengthwise coordinates of the fuselage, the panels and the stab. The scale is
        /// 0.95 of the smaller of the two fitting ratios, so the whole extent fits with a margin.
        /// </summary>
        public static void zoomVTopGet(int w, int h, double zoom, double yoff)
        {
            double b, t, l, r, w1, len1;
            int i;
            double absx;


            double xoff = 0, yoff1 = 0;

            l = -10000000;
            // The loop keeps the largest span + shift over the panels, which is the outermost wing
            // tip.
            for (i = 1; i <= MainWing.nb_pan; i++)
                if (WingA[i].span + WingA[i].shift > l)
                    l = WingA[i].span + WingA[i].shift;

            // len1 and w1 are the largest and smallest pos1 + pos2 over the panels.
            len1 = -10000000;
            for (i = 1; i <= MainWing.nb_pan; i++)
                if (WingA[i].pos1 + WingA[i].pos2 > len1)
                    len1 = WingA[i].pos1 + WingA[i].pos2;

            w1 = 10000000;
            for (i = 1; i <= MainWing.nb_pan; i++)
                if (WingA[i].pos1 + WingA[i].pos2 < w1)
                    w1 = WingA[i].pos1 + WingA[i].pos2;


            r = max(l, Stab.span + Stab.shift);
            absx = -r;

            t = min(Fuselage.startpoint - 0 * Fuselage.pos_offset, w1, Stab.pos1 + Stab.pos2, Stab.pos1 + Stab.length1);
            b = max(Fuselage.lengthPoint - 0 * Fuselage.pos_offset, len1, Stab.pos1 + Stab.pos2 + Stab.length2, Stab.pos1 + Stab.length1);
            // For example, w = 800, h = 600, r = 700, t = 0 and b = 1000 give 0.571 and 0.6, so
            // zoom = 0.543. Because r + absx is 0, xoff is w/2 = 400, and yoff = (600 - 1000 ×
            // 0.543) / 2 ≈ 28.6, which places 0 at 28.6 and 1000 at 571.4 under a mapping of yoff
            // + v × zoom. If b equals t, the double division gives infinity and min picks the
            // other ratio.
            xoff = w / (r - absx);
            yoff1 = h / (b - t);
            main.zoom = min(xoff, yoff1) * 0.95;
            main.xoff = (w - (r + absx) * main.zoom) / 2;


            main.yoff = (h - (b + t) * main.zoom) / 2;

        }

        /// <summary>
        /// Fits the front view. It uses the same symmetric horizontal range as the top view, and a
        /// vertical range from the lowest to the highest point of the panels, the stab, the
        /// fuselage and the rudder.
        /// </summary>
        public static void zoomFrontGet(int w, int h, double zoom, double yoff)
        {
            double b, t, r, absx, span;

            int i;
            double ii, jj, kk;
            double xoff = 0, yoff1 = 0;
            // Here length × thickness / 2 is taken on each side of the elevation. The lowest point
            // starts from panel 1's root and is then compared with each panel's tip, at elevation1
            // + elevation2.
            ii = WingA[1].elevation1 - WingA[1].length1 * WingA[1].thickness1 / 2;
            for (i = 1; i <= MainWing.nb_pan; i++)
            {
                jj = WingA[i].elevation1 + WingA[i].elevation2 - WingA[i].length2 * WingA[i].thickness2 / 2;
                if (jj < ii)
                    ii = jj;
            }


            kk = WingA[1].elevation1 + WingA[1].length1 * WingA[1].thickness1 / 2;
            for (i = 1; i <= MainWing.nb_pan; i++)
            {
                jj = WingA[i].elevation1 + WingA[i].elevation2 + WingA[i].length2 * WingA[i].thickness2 / 2;
                if (jj > kk)
                    kk = jj;
            }


            span = -10000000;
            for (i = 1; i <= MainWing.nb_pan; i++)
                if (WingA[i].span + WingA[i].shift > span)
                    span = WingA[i].span + WingA[i].shift;

            r = max(span, Stab.span + Stab.shift);
            absx = -r;

            // The rudder runs vertically from shift up to shift + span.
            t = min(Fuselage.minElevationPoint(), ii, Stab.elevation1 + Stab.elevation2 - Stab.length2 * Stab.thickness2 / 2, Rudder.shift);

            b = max(Fuselage.maxElevationPoint(), kk, Stab.elevation1 + Stab.elevation2 + Stab.length2 * Stab.thickness2 / 2, Rudder.shift + Rudder.span);



            xoff = w / (r - absx);
            yoff1 = h / (b - t);
            main.zoom = min(xoff, yoff1) * 0.95;


            main.xoff = (w - (r + absx) * main.zoom) / 2;

            // The + here, unlike the top view's −, centres (b + t)/2 at h/2 for a mapping of yoff
            // − v × zoom, with vertical values growing upward on screen.
            main.yoff = (h + (b + t) * main.zoom) / 2;

        }

        /// <summary>
        /// Fits the side view in one of two ways. A pending focusZoom centres on the fuselage's
        /// current section and is cleared after one use. Otherwise the fit covers either the
        /// fuselage alone or, on the rudder tab, the fuselage, wings, stab and rudder.
        /// </summary>
        public static void zoomSideGet(int w, int h, double zoom, double xoff, double yoff)
        {

            double r, t, b, l;
            double yoff1 = 0;

            int i;
            double ii, jj, kk;
            // kk is the smallest pos1 + pos2 over the panels, and ii is the largest pos1 + pos2 +
            // length2.
            kk = 10000000;
            for (i = 1; i <= MainWing.nb_pan; i++)
            {
                ii = WingA[i].pos1 + WingA[i].pos2;
                if (ii < kk)
                    kk = ii;
            }
            ii = -10000000;
            for (i = 1; i <= MainWing.nb_pan; i++)
            {
                jj = WingA[i].pos1 + WingA[i].pos2 + WingA[i].length2;
                if (jj > ii)
                    ii = jj;
            }



            // The zoom comes from the section height alone, at 0.9 of h. l equals r, so the
            // horizontal centre is the position posGet() + pos_offset.
            if (main.focusZoom)
            {
                t = Fuselage.elevationGet();
                b = t + Fuselage.heightGet();

                main.zoom = 0.9 * h / (b - t);
                l = Fuselage.posGet() + Fuselage.pos_offset;
                r = l;

                main.xoff = (w - (l + r) * main.zoom) / 2;
                main.yoff = (h + (b + t) * main.zoom) / 2;

                main.focusZoom = false;

                return;
            }




            // When the rudder tab is selected, the wings, stab and fin are included, and otherwise
            // only the fuselage. Here r holds the front-most coordinate and l the rear-most.
            if (main.Parameters.SelectedIndex == (int)RC_CAD.TabName.tRudder)
            {
                r = min(Fuselage.startpoint, kk, Stab.pos1 + Stab.pos2, Stab.pos1 + Stab.length1);
                l = max(Fuselage.lengthPoint, ii, Stab.pos1 + Stab.pos2 + Stab.length2, Rudder.pos1 + Rudder.length1, Rudder.pos1 + Rudder.pos2 + Rudder.length2);
                t = min(Fuselage.minElevationPoint(), Rudder.shift);
                b = max(Fuselage.maxElevationPoint(), Rudder.shift + Rudder.span);
            }
            else
            {
                r = Fuselage.startpoint;
                l = Fuselage.lengthPoint;
                t = Fuselage.minElevationPoint();
                b = Fuselage.maxElevationPoint();
            }



            // The horizontal extent runs from r (front) to l (rear). For example, r = 0, l = 1000,
            // t = -50, b = 150 and w = h = 500 give 0.5 and 2.5, so zoom = 0.475, xoff = (500 -
            // 475) / 2 = 12.5 and yoff = (500 + 47.5) / 2 ≈ 273.8.
            xoff = w / (l - r);
            yoff1 = h / (b - t);
            main.zoom = min(xoff, yoff1) * 0.95;
            main.xoff = (w - (l + r) * main.zoom) / 2;
            main.yoff = (h + (b + t) * main.zoom) / 2;

        }

        /// <summary>
        /// Fits the horizontal top view of the fuselage. It works like zoomSideGet, but the
        /// vertical range is the fuselage width centred on -shift.
        /// </summary>
        public static void zoomHtopGet(int w, int h, double zoom, double xoff, double yoff)
        {
            double r, t, b, l, xoff1 = 0, yoff1 = 0;


            if (main.focusZoom)
            {

                l = Fuselage.posGet() + Fuselage.pos_offset;
                r = l;
                // The focus case uses the current section's width, while the full view below uses
                // maxWidthPoint, the widest section.
                t = -Fuselage.shift - Fuselage.widthGet() / 2;
                b = -Fuselage.shift + Fuselage.widthGet() / 2;

                main.zoom = 0.9 * h / (b - t);
                main.xoff = (w - (l + r) * main.zoom) / 2;
                main.yoff = (h + (b + t) * main.zoom) / 2;

                main.focusZoom = false;

                return;

            }

            r = Fuselage.startpoint;
            l = Fuselage.lengthPoint;
            t = -Fuselage.shift - Fuselage.maxWidthPoint() / 2;
            b = -Fuselage.shift + Fuselage.maxWidthPoint() / 2;

            xoff1 = w / (l - r);
            yoff1 = h / (b - t);
            main.zoom = min(xoff1, yoff1) * 0.95;


            main.xoff = (w - (l + r) * main.zoom) / 2;
            main.yoff = (h + (b + t) * main.zoom) / 2;

        }




        #endregion



        /*******************************UNITS MANAGEMENT**************************/
        public static double toInch(double x)
        {
            return (x / 25.4);
        }
        public static double toMillimeter(double x)
        {
            return (x * 25.4);
        }
    }
}
