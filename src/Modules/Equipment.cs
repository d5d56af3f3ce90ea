/*
 * Keeps the list of servos, receivers and battery packs placed in the plane in the shared
 * Plane.electro array, from index 1. It forwards drawing, mouse hit-testing, unit switching,
 * rescaling, saving and DXF export to each ElectroBox in turn. It also fills three combo boxes on
 * the main form with catalogue sizes and weights, and keeps a spec table matching each combo, so
 * that shapeSet can copy the chosen entry onto the selected box. main and prefs must be set before
 * init, which sizes the array, creates one box and builds the combos. read replaces all boxes from
 * a stream written by save.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace RcCADcs.Modules
{
    public static class Equipment
    {
        /// <summary>
        /// Count of boxes in use; init and read size Plane.electro to nb_servos + 1, and every loop
        /// here runs from 1 to nb_servos, so slot 0 is never touched.
        /// </summary>
        public static int nb_servos;
        /// <summary>
        /// Index into Plane.electro of the box that shapeSet and the testPosition methods act on;
        /// init sets it to 1, and it must stay between 1 and nb_servos or those methods read
        /// outside the boxes in use.
        /// </summary>
        public static int sel_servo;
        /// <summary>
        /// Entries in each spec table; each is reset to 0 together with its combo, so entry n
        /// always pairs with combo item n - 1.
        /// </summary>
        public static int nb_servos_type;
        public static int nb_receiver_type;
        public static int nb_accu_type;

        /// <summary>
        /// One catalogue entry, shared by the servo, receiver and battery tables. The sizes are in
        /// the units current when the entry was added; the weight is stored as given and never
        /// converted.
        /// </summary>
        struct ServoSpecType
        {
            public double height; // vertical side height
            public double width; // thickness of the structure 
            public double length; // length of the structure 
            public double weight;
        }

        /// <summary>
        /// Indexed from 1 like Plane.electro; slot 0 is never written, so it holds an all-zero
        /// entry.
        /// </summary>
        static ServoSpecType[] servoSpec;
        static ServoSpecType[] receiverSpec;
        static ServoSpecType[] accuSpec;

        /// <summary>
        /// Both must be assigned before init or any create...Combo call, since the set...Features
        /// methods read prefs.units and add items to main's combo boxes.
        /// </summary>
        public static Prefs prefs;        
        public static RC_CAD main;
        public static RC_CAD Main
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

        public static Prefs Preferences
        {
            get
            {
                return prefs;
            }

            set
            {
                prefs = value;
            }
        }        

        /// <summary>
        /// Order matters: the box is created and given main before the combos are built. With one
        /// box the array has two slots, [0] empty and [1] the new box.
        /// </summary>
        public static void init()
        {
            nb_servos = 1;
            sel_servo = 1;

            Array.Resize(ref Plane.electro, nb_servos + 1);
            for (int n = 1; n <= nb_servos; n++)
            {
                Plane.electro[n] = new ElectroBox();
                Plane.electro[n].Main = main; 
            }

            createServosCombo();

            createReceiverCombo();

            createAccuCombo();
        }

        /// <summary>
        /// Resizes the array to nb_new + 1 and creates only the box the array grows by; Array.Resize
        /// keeps the earlier boxes. nb_servos is left unchanged, so the caller has to set it.
        /// </summary>
        public static void updateArrays(int nb_new)
        {
            Array.Resize(ref Plane.electro, nb_new + 1);
            if (Plane.electro[nb_new] == null) Plane.electro[nb_new] = new ElectroBox();
        }

        /// <summary>
        /// Writes the count on its own line, then each box in index order; read expects exactly
        /// this layout.
        /// </summary>
        public static void save(StreamWriter sw)
        {
            sw.WriteLine(nb_servos);
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].save(sw);
        }

        /// <summary>
        /// Mirrors save: the first line is the count, then each box reads its own lines in order. A
        /// missing or non-numeric first line makes int.Parse throw before nb_servos or the array
        /// change.
        /// </summary>
        public static void read(StreamReader sr)
        {
            nb_servos = int.Parse(sr.ReadLine());

            // Resize keeps the old boxes, but the loop that follows replaces every slot from 1
            // with a fresh box, so nothing from before the read survives.
            Array.Resize(ref Plane.electro, nb_servos + 1);

            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n] = new ElectroBox();

            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].read(sr);
        }

        /// <summary>
        /// Scales the placed boxes only; the spec tables are not touched.
        /// </summary>
        public static void rescale(double k)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].rescale(k);
        }

        /// <summary>
        /// Clearing the combo and resetting the count together keeps combo item i paired with
        /// servoSpec[i + 1]. Nineteen entries are added, the first being Custom. Calling it again
        /// rebuilds the table in whatever units prefs then holds.
        /// </summary>
        public static void createServosCombo()
        {
            nb_servos_type = 0;
            main.ServosCombo.Items.Clear();

            // Arguments are length, width, height and weight, in that order, so Custom stores
            // length 25, width 15, height 25 and weight 15; the second entry stores length 26,
            // width 13, height 24 and weight 14.
            setServosFeatures("Custom", 25, 15, 25, 15);
            setServosFeatures("HS60", 26, 13, 24, 14);
            setServosFeatures("HS80", 28, 13.7, 28, 17.5);
            setServosFeatures("HS101", 34, 13.8, 32, 26.5);
            setServosFeatures("HS300", 41, 20, 36, 44.5);
            setServosFeatures("S3001", 40.4, 19.8, 36, 45.1);
            setServosFeatures("S3002", 31, 16, 30.2, 35);
            setServosFeatures("S3003", 40.4, 19.8, 36, 37.2);
            setServosFeatures("S3101", 28, 13, 29.7, 17);
            setServosFeatures("S5102", 28, 13, 29, 22);

            setServosFeatures("Micro3BB", 32, 15, 33, 24);
            setServosFeatures("SuperFlBB", 42.5, 11, 41, 24);
            setServosFeatures("MicroMc", 32, 15, 33, 28);
            setServosFeatures("RoyalBB", 41, 21, 40, 46);
            setServosFeatures("EuropaBB", 39, 19, 36, 46);
            setServosFeatures("RoyalMc", 41, 21, 40, 46);
            setServosFeatures("ProfiMc", 39, 19, 36, 49);
            setServosFeatures("PowerMc", 47, 23, 47, 82);
            setServosFeatures("JumboMc", 60, 30, 60, 162);
        }

        /// <summary>
        /// Appends one entry: the count is raised first and the array resized to count + 1, so the
        /// new entry lands at index count, matching the combo item added last. In inch mode the
        /// three sizes go through toInch. Any other units value leaves the entry all zero, yet the
        /// name is still added.
        /// </summary>
        private static void setServosFeatures(string name, double l, double w, double h, double g)
        {
            nb_servos_type++;
            Array.Resize(ref servoSpec, nb_servos_type + 1);
            
            GeneralFunctions gf = new GeneralFunctions();

            switch (prefs.units)
            {
                case Prefs.unitType.millimeters:
                    {
                        servoSpec[nb_servos_type].height = h;
                        servoSpec[nb_servos_type].width = w;
                        servoSpec[nb_servos_type].length = l;
                        servoSpec[nb_servos_type].weight = g;
                        break;
                    }
                case Prefs.unitType.inches:
                    {
                        servoSpec[nb_servos_type].height = gf.toInch(h);
                        servoSpec[nb_servos_type].width = gf.toInch(w);
                        servoSpec[nb_servos_type].length = gf.toInch(l);
                        servoSpec[nb_servos_type].weight = g;
                        break;
                    }
            }
            
            main.ServosCombo.Items.Add(name);  
        }

        /// <summary>
        /// Builds twelve receiver entries. The argument order here is height, width, length,
        /// weight, unlike the servo list: Custom stores height 15, width 25, length 25 and weight
        /// 0.
        /// </summary>
        public static void createReceiverCombo()
        {
            nb_receiver_type = 0;
            main.ReceiverCombo.Items.Clear();            

            setReceiverFeatures("Custom", 15, 25, 25, 0);
            setReceiverFeatures("Supreme", 19.28, 33.74, 55.43, 0);
            setReceiverFeatures("Micro535", 19.28, 26.51, 45.79, 0);
            setReceiverFeatures("Platinum", 21.69, 36.15, 57.84, 0);
            setReceiverFeatures("Pico4", 16, 16, 42, 12);
            setReceiverFeatures("Micro5/7", 16, 29, 53, 30);
            setReceiverFeatures("Mini9", 21, 39, 51, 33);
            setReceiverFeatures("MiniDS", 21, 39, 51, 42);
            setReceiverFeatures("RX12", 25, 41, 70, 64);
            setReceiverFeatures("C12", 15, 36, 53, 29);
            setReceiverFeatures("C16", 21, 36, 62, 45);
            setReceiverFeatures("C18", 21, 36, 51, 45);
        }

        /// <summary>
        /// Same append rule as setServosFeatures: entry nb_receiver_type pairs with combo item
        /// nb_receiver_type - 1, and the sizes are converted only in inch mode.
        /// </summary>
        private static void setReceiverFeatures(string name, double h, double w, double l, double g)
        {
            nb_receiver_type++;
            Array.Resize(ref receiverSpec, nb_receiver_type + 1);

            GeneralFunctions gf = new GeneralFunctions();

            switch (prefs.units)
            {
                case Prefs.unitType.millimeters:
                    {
                        receiverSpec[nb_receiver_type].height = h;
                        receiverSpec[nb_receiver_type].width = w;
                        receiverSpec[nb_receiver_type].length = l;
                        receiverSpec[nb_receiver_type].weight = g;
                        break;
                    }
                case Prefs.unitType.inches:
                    {
                        receiverSpec[nb_receiver_type].height = gf.toInch(h);
                        receiverSpec[nb_receiver_type].width = gf.toInch(w);
                        receiverSpec[nb_receiver_type].length = gf.toInch(l);
                        receiverSpec[nb_receiver_type].weight = g;
                        break;
                    }
            }

            main.ReceiverCombo.Items.Add(name);
        }

        /// <summary>
        /// Three battery entries, with arguments in height, width, length, weight order, as for the
        /// receivers.
        /// </summary>
        public static void createAccuCombo()
        {
            nb_accu_type = 0;
            main.AccuCombo.Items.Clear();
            
            setAccuFeatures("Custom", 20, 20, 100, 100);
            setAccuFeatures("7Elts-1000SRC", 24, 47, 130, 320);
            setAccuFeatures("7Elts-2000SRC", 23, 46, 152, 420);
        }

        /// <summary>
        /// Same append and unit rule as the other two tables, writing into accuSpec and AccuCombo.
        /// </summary>
        private static void setAccuFeatures(string name, double h, double w, double l, double g)
        {
            nb_accu_type++;
            Array.Resize(ref accuSpec, nb_accu_type + 1);            

            GeneralFunctions gf = new GeneralFunctions();

            switch (prefs.units)
            {
                case Prefs.unitType.millimeters:
                    {
                        accuSpec[nb_accu_type].height = h;
                        accuSpec[nb_accu_type].width = w;
                        accuSpec[nb_accu_type].length = l;
                        accuSpec[nb_accu_type].weight = g;
                        break;
                    }
                case Prefs.unitType.inches:
                    {
                        accuSpec[nb_accu_type].height = gf.toInch(h);
                        accuSpec[nb_accu_type].width = gf.toInch(w);
                        accuSpec[nb_accu_type].length = gf.toInch(l);
                        accuSpec[nb_accu_type].weight = g;
                        break;
                    }
            }

            main.AccuCombo.Items.Add(name);
        }

        /// <summary>
        /// Converts only the placed boxes; the spec tables keep the units they were built in until
        /// their combos are rebuilt.
        /// </summary>
        public static void switchToInches()
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].switchToInches();
        }

        public static void switchToMillimeters()
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].switchToMillimeters();
        }

        /// <summary>
        /// Draws every box in the side view with the same zoom and offsets.
        /// </summary>
        public static void drawSide(double zoom, double xoff, double yoff)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].drawSide(zoom, xoff, yoff, ElectroBox.ElectroSelect.@out);
        }

        /// <summary>
        /// Id is the combo's zero-based index, so Id + 1 picks the entry added with that item: Id 0
        /// is Custom. The table is chosen by the selected box's type, so Id must come from the
        /// matching combo. Id -1 reads slot 0 and sets all four values to zero. A box type not
        /// listed is left unchanged.
        /// </summary>
        public static void shapeSet(int Id)
        {
            switch (Plane.electro[sel_servo].box)
            {
                case ElectroBox.boxType.servo:
                    {
                        Plane.electro[sel_servo].width = servoSpec[Id + 1].width;
                        Plane.electro[sel_servo].height = servoSpec[Id + 1].height;
                        Plane.electro[sel_servo].length = servoSpec[Id + 1].length;
                        Plane.electro[sel_servo].weight = servoSpec[Id + 1].weight;
                        break;
                    }
                case ElectroBox.boxType.accumulator:
                    {
                        Plane.electro[sel_servo].width = accuSpec[Id + 1].width;
                        Plane.electro[sel_servo].height = accuSpec[Id + 1].height;
                        Plane.electro[sel_servo].length = accuSpec[Id + 1].length;
                        Plane.electro[sel_servo].weight = accuSpec[Id + 1].weight;
                        break;
                    }
                case ElectroBox.boxType.receiver:
                    {
                        Plane.electro[sel_servo].width = receiverSpec[Id + 1].width;
                        Plane.electro[sel_servo].height = receiverSpec[Id + 1].height;
                        Plane.electro[sel_servo].length = receiverSpec[Id + 1].length;
                        Plane.electro[sel_servo].weight = receiverSpec[Id + 1].weight;
                        break;
                    }
            }
        }

        /// <summary>
        /// Every box receives the click; whether it marks itself selected is decided inside
        /// ElectroBox.
        /// </summary>
        public static void selectsSide(float x, float y)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].selectsSide(x, y);
        }

        /// <summary>
        /// The selected box is tested first. The others are re-tested only when that test returns
        /// something other than out; otherwise they keep their previous paint value.
        /// </summary>
        public static void testPositionSide(float x, float y)
        {
            // refresh ONLY the selected object
            Plane.electro[sel_servo].paint = Plane.electro[sel_servo].testPositionSide(x, y);
            if (Plane.electro[sel_servo].paint != ElectroBox.ElectroSelect.@out) // an object has been validated
            {
                // change the others
                for (int n = 1; n <= nb_servos; n++)
                    if (n != sel_servo)
                        Plane.electro[n].paint = Plane.electro[n].testPositionSide(x, y);                
            }
        }

        /// <summary>
        /// Resets each box's stored mouse values for the side view.
        /// </summary>
        public static void initMouseValSide()
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].initMouseValSide();
        }

        /// <summary>
        /// Each box receives the shared writer and its own index, starting at 1.
        /// </summary>
        public static void saveDXF_side(StreamWriter sw)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].saveDXF_side(sw, n);
        }

        /// <summary>
        /// Top-view counterpart of drawSide.
        /// </summary>
        public static void drawHTop(double zoom, double xoff, double yoff)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].drawHTop(zoom, xoff, yoff, ElectroBox.ElectroSelect.@out);
        }

        public static void selectsHTop(float x, float y)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].selectsHTop(x, y);
        }

        /// <summary>
        /// Same two-step test as testPositionSide, for the top view.
        /// </summary>
        public static void testPositionHTop(float x, float y)
        {
            // refresh ONLY the selected object
            Plane.electro[sel_servo].paint = Plane.electro[sel_servo].testPositionHTop(x, y);
            if (Plane.electro[sel_servo].paint != ElectroBox.ElectroSelect.@out) // an object has been validated
            {
                // change the others
                for (int n = 1; n <= nb_servos; n++)
                    if (n != sel_servo)
                        Plane.electro[n].paint = Plane.electro[n].testPositionHTop(x, y);
            }
        }

        public static void initMouseValHTop()
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].initMouseValHTop();
        }

        /// <summary>
        /// Top-view counterpart of saveDXF_side, again passing indexes from 1.
        /// </summary>
        public static void saveDXF_htop(StreamWriter sw)
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].saveDXF_htop(sw, n);
        }

        /// <summary>
        /// Sets every box's paint to out, so paint() returns false until a box is tested again.
        /// </summary>
        public static void setSelectOut()
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].paint = ElectroBox.ElectroSelect.@out;
        }

        public static void create()
        {
            for (int n = 1; n <= nb_servos; n++)
                Plane.electro[n].create();
        }

        /// <summary>
        /// With val false, it clears every box's selected flag and returns false. With val true, it
        /// changes nothing and returns whether at least one box is selected: flags false, true,
        /// false give true.
        /// </summary>
        public static Boolean selected(Boolean val) 
        {
            Boolean s = false;

            if (!val)
                for (int n = 1; n <= nb_servos; n++)
                    Plane.electro[n].selected = false;
            else
            {
                s = false;
                for (int n = 1; n <= nb_servos; n++)
                    if (Plane.electro[n].selected == true)
                        s = true;
            }
            return s;
        }

        /// <summary>
        /// True as soon as one box has a paint value other than out, and the loop stops at that
        /// box. With no boxes it returns false.
        /// </summary>
        public static Boolean paint() 
        {
            Boolean psb = false;
            for (int n = 1; n <= nb_servos; n++)
                if (Plane.electro[n].paint != ElectroBox.ElectroSelect.@out)
                {
                    psb = true;
                    break;
                }
            return psb;
        }
    }
}
