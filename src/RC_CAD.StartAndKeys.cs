/*
 * This partial form class handles startup, the drawing-area context menu, keyboard modifiers,
 * mouse release and cursor choice. init passes shared objects to the static modules, lays out the
 * panels from the primary screen's working area, creates the plane, refreshes every tab and starts
 * the timers that animate the first render. Key presses made while the cursor is over DrawArea set
 * the shiftkey, ctrlkey and altkey flags or switch views. Releasing a key clears those flags and
 * runs DrawArea_MouseUp, which deselects the parts, redraws the current view and lets
 * setMousePointer pick the cursor from the selection and the flags.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RcCADcs.Class_Modules;
using RcCADcs.Modules;
using Tao.OpenGl;
using Tao.Platform.Windows;

namespace RcCADcs
{
    public partial class RC_CAD : System.Windows.Forms.Form
    {
        /// <summary>
        /// The servo that is still selected is redrawn in the out state before sel_servo changes,
        /// so its highlight is removed. Drawing after the assignment would hit the newly chosen
        /// servo and leave the old one highlighted.
        /// </summary>
        private void IndexServosScrollChange(int newScrollValue)
        {
            Plane.electro[Equipment.sel_servo].drawSide(zoom, xoff, yoff, ElectroBox.ElectroSelect.@out);

            Equipment.sel_servo = newScrollValue;

            IdEquipLabel.Text = (Equipment.sel_servo).ToString();
            refreshDrawingArea();
            updateServosInterface();
        }

        /// <summary>
        /// Each of the three combo handlers passes only the selected index to Equipment.shapeSet,
        /// not which combo raised the event, and then refreshes the servos panel.
        /// </summary>
        private void AccuCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Equipment.shapeSet(AccuCombo.SelectedIndex);
            updateServosInterface();
        }

        private void ReceiverCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Equipment.shapeSet(ReceiverCombo.SelectedIndex);
            updateServosInterface();
        }

        private void ServosCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Equipment.shapeSet(ServosCombo.SelectedIndex);
            updateServosInterface();
        }

        /// <summary>
        /// setValuesOnClasses runs first, so the static modules hold the form, prefs, bitmap and
        /// object list before Plane.init, Plane.create and Rendering.init are called further down.
        /// </summary>
        public void init()
        {
            setValuesOnClasses();
            
            this.Text = "RcCad V" + Application.ProductVersion + " Beta";
            splashScreen.Visible = true;
            
            // A separator is added only when the directory lacks one. A drive root such as C:\
            // already ends in a backslash, while C:\RcCad needs "\\" before RCCAD.chm.
            if (Directory.GetCurrentDirectory().EndsWith("\\"))
                helpProvider1.HelpNamespace = Directory.GetCurrentDirectory() + "RCCAD.chm";
            else
                helpProvider1.HelpNamespace = Directory.GetCurrentDirectory() + "\\RCCAD.chm";
            
            Logo.Width = Parameters.ItemSize.Width - 3;
            // Both branches apply the same rule. The logo is shown only when the working area is
            // taller than 800 pixels; otherwise it is hidden and the tabs move up to sit directly
            // under Bar.
            if (splashScreen.smallFontsVariable)
            {	if (Screen.PrimaryScreen.WorkingArea.Height > 800)
                    Logo.Visible = true;
                else
                {
                    Logo.Visible = false;
                    Parameters.Top = Bar.Height;
                }
            }
            else
            {	if (Screen.PrimaryScreen.WorkingArea.Height > 800)
                    Logo.Visible = true;
                else
                {
                    Logo.Visible = false;
                    Parameters.Top = Bar.Height;
                }
            }
            // DrawArea fills the lower half to the right of the tabs, with a 10-pixel right
            // margin. On a 1920×1040 working area with Parameters 300 wide and Bar 40 high: Left
            // 300, Width 1610, Top 520, Height 480.
            DrawArea.Left = Parameters.Width;
            DrawArea.Width = Screen.PrimaryScreen.WorkingArea.Width - DrawArea.Left - 10;
            DrawArea.Top = Screen.PrimaryScreen.WorkingArea.Height / 2;
            DrawArea.Height = Screen.PrimaryScreen.WorkingArea.Height / 2 - Bar.Height;
			
			if (splashScreen.smallFontsVariable){
				resizeForSmallFonts();
			}
			
			// The form starts with nothing selected and with no pending center update.
			selected = false;
			centerUpdate = false;

			RcCADcs.Modules.Plane.init();
			
			objectList.loadObjects();
			
			// Fits the fuselage section zoom to the section preview area before any fuselage is
			// drawn.
			Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
			
			// All modifier flags start cleared, so the first click is a plain edit. The first wing
			// part is preselected and the top view is active.
			shiftkey = false;
			ctrlkey = false;
			altkey = false;
			MainWing.sel_part = 1;
			mode = Modes.vtop;
			
			// The freshly created plane counts as saved, so nothing is reported as unsaved before
			// the first edit.
			RcCADcs.Modules.Plane.create();
			savedProject = true;
			
			// Only the picture slot of the starting mode is reset here: no picture, origin 0,0 and
			// a 100 % size factor. The move, size and clear buttons stay disabled until a picture
			// is loaded.
			pictureLoaded[(int)mode] = false;
			pictureLocation[(int)mode].x = 0; pictureLocation[(int)mode].y = 0;
			pictureSizeFactor[(int)mode] = 100;
			MoveBitmap.Enabled = false;
			SizeBitmap.Enabled = false;
			ClearBitmap.Enabled = false;

			updateWingInterface();
			updateStabInterface();
			updateFuselageInterface();
			updateRudderInterface();
			updateServosInterface();
			
			initVTopView();
			
			// The 3D render area occupies the upper half, from Bar.Height down to the middle, with
			// the same left edge and width as DrawArea. DrawArea.Left already equals
			// Parameters.Width at this point.
			renderControl.Left = Parameters.Width;
			renderControl.Width = Screen.PrimaryScreen.WorkingArea.Width - DrawArea.Left - 10;
			renderControl.Height = Screen.PrimaryScreen.WorkingArea.Height / 2 - Bar.Height;
			renderControl.Top = Bar.Height;
			Rendering.init();
			// Timer1_Tick lowers y_trans_set by 100 on each tick. The value 800 is replaced by 100
			// before the render call below.
			Rendering.y_trans_set = 800;
			
			Timer1.Enabled = true;
			
			Rendering.y_trans_set = 100;
			Rendering.renderPlane(true);
			timer3.Enabled = true;
        }

        private void RC_CAD_Load(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The items are added in this order and given these Index values. menuItem6_Click
            // reaches the Lock Zoom item as MenuItems[5], so inserting or reordering items would
            // make it update the wrong check mark.
            contextMenu1 = new ContextMenu();
            MenuItem menuItem1 = new MenuItem();
            MenuItem menuItem2 = new MenuItem();
            MenuItem menuItem3 = new MenuItem();
            MenuItem menuItem4 = new MenuItem();
            MenuItem menuItem5 = new MenuItem();
            MenuItem menuItem6 = new MenuItem();
            MenuItem menuItem7 = new MenuItem();

            // Initialize contextMenu1
            contextMenu1.MenuItems.AddRange(new MenuItem[]{menuItem1, menuItem2, menuItem3, menuItem4, menuItem5, menuItem6, menuItem7});
             
            // Initialize menuItem1
            menuItem1.Index = 0;
            menuItem1.Text = "Change Direction (Shift + Click)";
            menuItem1.Click += menuItem1_Click;

            menuItem2.Index = 1;
            menuItem2.Text = "Insert/Remove Section (Ctrl + Click)";
            menuItem2.Click += menuItem2_Click;

            menuItem3.Index = 2;
            menuItem3.Text = "Load Bitmap (O)";
            menuItem3.Click += LoadBitmap_Click;

            menuItem4.Index = 3;
            menuItem4.Text = "Move Bitmap (Alt +Click)";
            menuItem4.Click += menuItem4_Click;

            menuItem5.Index = 4;
            menuItem5.Text = "Size Bitmap (I)";
            menuItem5.Click += menuItem5_Click;

            menuItem6.Index = 5;
            menuItem6.Text = "Lock Zoom";
            menuItem6.Click += menuItem6_Click;

            menuItem7.Index = 6;
            menuItem7.Text = "Clear Bitmap";
            menuItem7.Click += menuItem7_Click;
            DrawArea.ContextMenu = contextMenu1;

            // The guided tour runs only when the splash screen reports "DoIt". It switches to the
            // fuselage tab and the side view before the Ctrl demonstration, so that the
            // demonstration runs in a view where Ctrl is accepted.
            if (splashScreen.demostate.Equals("DoIt"))
            {
                MessageBox.Show("The following demonstration shows how to use" + '\r' + "the Mouse, the Shift and the Control key" + '\r' + "The cursor will move AUTOMATICALLY", "First use Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                MessageBox.Show("MOUSE edits ...", "First use Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Helper.showMouseVTopPos2(this, zoom, xoff, yoff);
                MessageBox.Show("SHIFT button for horizontal moves ...", "First use Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Helper.showShiftVTopPos2(this, zoom, xoff, yoff);

                Parameters.SelectedIndex = (int)TabName.tFuselage;
                initSideView();
                MessageBox.Show("CTRL key for insert/remove sections ...", "First use Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Helper.showCtrlSidePos(this, zoom, xoff, yoff);
            }
        }
        private void menuItem7_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The menu entry does exactly what the ClearBitmap button does.
            ClearBitmap_Click(eventSender, eventArgs);
        }
        private void menuItem6_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The check mark on the menu item follows the LockZoom checkbox, so the two controls
            // never disagree.
            LockZoom.Checked = !LockZoom.Checked;
            contextMenu1.MenuItems[5].Checked = LockZoom.Checked;
        }
        private void menuItem5_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // An empty or non-numeric answer leaves the size factor unchanged. The factor is a
            // percentage: 50 on an 800×600 picture gives 400×300. As with the I key, there is
            // nothing to size before a picture is loaded.
            if (!pictureLoaded[(int) mode])
                return;
            InputBoxResult result = InputBox.Show("Size (%)", "Enter a resizing factor", Convert.ToString(pictureSizeFactor[(int) mode]));
            if (result.Text.Equals(""))
                return;
            double sizeFactor;
            if (!double.TryParse(result.Text, out sizeFactor))
                return;
            pictureSizeFactor[(int) mode] = sizeFactor;
            
            // The file is reopened on each resize so the scaling always starts from the picture's
            // own pixel size, not from an earlier scaled size.
            Image img = Image.FromFile(pictureName[(int) mode]);
            
            pictureSize[(int) mode].x = img.Width * pictureSizeFactor[(int) mode] / 100;
            pictureSize[(int) mode].y = img.Height * pictureSizeFactor[(int) mode] / 100;
            
            // The scaled picture is painted straight onto the control's surface rather than
            // assigned to Image. A later repaint of DrawArea does not keep it, which is why other
            // paths call refreshDrawingArea.
            DrawArea.Image = null;
            
            System.Drawing.Graphics formGraphics = DrawArea.CreateGraphics();
            formGraphics.DrawImage(img, (float) pictureLocation[(int) mode].x, (float) pictureLocation[(int) mode].y, (float) pictureSize[(int) mode].x, (float) pictureSize[(int) mode].y);
            formGraphics.Dispose();
            // Disposing the image also releases the file lock that Image.FromFile holds until
            // disposal.
            img.Dispose();

        }
        private void menuItem4_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Sets the same flag that holding Alt sets in RC_CAD_KeyDown. DrawArea_MouseUp and the
            // key-release handlers clear it again.
            altkey = true;
        }
        private void menuItem2_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Insert/remove mode toggles and always cancels direction mode, so the two never stay
            // active together.
            ctrlkey = !ctrlkey;
            shiftkey = false;
        }
        private void menuItem1_Click(System.Object eventSender, System.EventArgs eventArgs)
        {
            // Direction mode toggles only while the cursor is not Default, which is the same test
            // RC_CAD_KeyDown uses before accepting Shift. Insert/remove mode is always cancelled.
            if (DrawArea.Cursor != Cursors.Default)
            {
                shiftkey = !shiftkey;
            }
            ctrlkey = false;
        }

        /// <summary>
        /// Hands the static modules their references to this form, prefs, the bitmap, demoMessage,
        /// objectList and the splash screen. prefs and demoMessage are also linked to each other
        /// and to the splash screen.
        /// </summary>
        private void setValuesOnClasses()
        {
            Flying.Main = this;
            Flying.Preferences = prefs;
            Flying.demo = demoMessage;

            ElectroBox.Preferences = prefs;
            MeshSections.Preferences = prefs;
            MeshSections.Main = this;
            MeshSections.bitmapGetSet = bitmap;
            VertWingSection.Main = this;

            Equipment.Main = this;
            Equipment.Preferences = prefs;

            Fuselage.objectListGetSet = objectList;
            Fuselage.Main = this;

            IO_VRML.demoMessageGetSet = demoMessage;

            RcCADcs.Modules.Plane.Preferences = prefs;
            RcCADcs.Modules.Plane.objectListGetSet = objectList;
            RcCADcs.Modules.Plane.Main = this;
            RcCADcs.Modules.Plane.BitMap = bitmap;

            Rendering.Main = this;
            Rendering.Preferences = prefs;
            Rendering.objectListGetSet = objectList;

            WingSection.bitmap = bitmap;
            MainWing.Main = this;

            VertWingSection.bitmap = bitmap;

            prefs.Main = this;
            prefs.SplashScreen = splashScreen;
            prefs.DemoMessageGetSet = demoMessage;

            demoMessage.Preferences = prefs;
            demoMessage.SplashScreen = splashScreen;
            demoMessage.Main = this;
        }

        private void resizeForSmallFonts()
        {
        }

        private void Bar_DoubleClick(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The name chosen in the open dialog is copied into the save dialog, so a later save
            // defaults to the same file. A cancelled dialog copies whatever name it already held.
            CommonDialogOpen.ShowDialog();
            CommonDialogSave.FileName = CommonDialogOpen.FileName;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // "No" is the default button, so pressing Enter keeps the application open.
            if (MessageBox.Show("Do you really want to quit RcCad ?", "Application closing...", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }
        protected override void OnResize(System.EventArgs e)
        {
            // Any return to Normal size is forced back to Maximized. Minimizing still works,
            // because Minimized is not Normal.
            if (WindowState == System.Windows.Forms.FormWindowState.Normal)
                WindowState = System.Windows.Forms.FormWindowState.Maximized;
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Wing panels and fuselage sections are indexed from 1 to their counts, so slot 0 is
            // left untouched. Links between panels are cleared before each panel itself.
            for (int i = 1; i <= MainWing.nb_pan; i++)
            {
                Plane.WingA[i].LeftGetSet = null;
                Plane.WingA[i].RightGetSet = null;
                Plane.WingA[i] = null;
            }

            for (int i = 1; i <= Fuselage.nb_fus; i++)
                Fuselage.fuselageMeshSection[i] = null;

            // Rendering is shut down first, then preferences are written before the prefs form is
            // closed.
            Rendering.terminate();
            prefs.writeAll();
            splashScreen.Close();
            prefs.Close();
        }



        private void Timer1_Tick(Object eventSender, System.EventArgs eventArgs)
        {
            // From a start of 800 the value goes 700, 600 … 100. The tick that reaches 100 (below
            // 150) disables the timer but still renders once at 100.
            Rendering.y_trans_set = Rendering.y_trans_set - 100;
            if (Rendering.y_trans_set < 150)
            {
                Timer1.Enabled = false;
                if (prefs.InchesOption.Checked)
                    prefs.CloseCommand_Click(null, new System.EventArgs());
            }
            Rendering.setUpView(0, 0, (float)Rendering.y_trans_set, 900, 200);
            Rendering.renderPlane(true);
        }

        private void Timer2_Tick(System.Object eventSender, System.EventArgs eventArgs)
        {
            // The screen point is taken before Helper.pt advances, so the cursor is placed on the
            // previous step's position.
            Point p = PointToScreen(new Point((int)Helper.pt.x, (int)Helper.pt.y));
            // Each tick covers a tenth of the remaining distance. From x 0 toward 100 the steps
            // are 10, 19, 27.1 and so on, which slows down near the target.
            Helper.pt.x = Helper.pt.x + (Helper.target.x - Helper.pt.x) / 10;
            Helper.pt.y = Helper.pt.y + (Helper.target.y - Helper.pt.y) / 10;
            // The animation stops once both axes are within 3 pixels; that last tick does not move
            // the cursor or render.
            if ((Math.Abs(Helper.pt.x - Helper.target.x) < 3) & (Math.Abs(Helper.pt.y - Helper.target.y) < 3))
            {
                Timer2.Enabled = false;
                return;
            }
            Cursor.Position = p;

            Rendering.renderPlane(true);
        }

        private double max(double x1, double x2, double x3, double x4)
        {
            // Ties keep the earlier argument. A NaN in x2 to x4 fails every comparison and is
            // ignored, but a NaN in x1 is returned.
            double maximum = x1;
            if (x2 > maximum) maximum = x2;
            if (x3 > maximum) maximum = x3;
            if (x4 > maximum) maximum = x4;
            return maximum;
        }
        private double min(double x1, double x2, double x3, double x4)
        {
            // Follows the same rules as max: ties keep the earlier argument, and only a NaN in x1
            // can reach the result.
            double minimum = x1;
            if (x2 < minimum) minimum = x2;
            if (x3 < minimum) minimum = x3;
            if (x4 < minimum) minimum = x4;
            return minimum;
        }



        /// <summary>
        /// PreviousTab is set both before and after the switch, so it always ends up as the current
        /// tab. Leaving the fin or equipment tabs is not involved; opening the stab or wing tab
        /// simply clears the fuselage selection.
        /// </summary>
        private void Parameters_SelectedIndexChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
            PreviousTab = Parameters.SelectedIndex;

            switch (Parameters.SelectedIndex)
            {
                case (int)TabName.tWing:
                    Fuselage.selected = false;
                    break;

                case (int)TabName.tStab:
                    Fuselage.selected = false;
                    break;

                case (int)TabName.tFuselage:
                    break;
                case (int)TabName.tRudder:
                    break;

                case (int)TabName.tEquipment:
                    break;
                default:
                    break;
            }
            PreviousTab = Parameters.SelectedIndex;
        }

        private void RC_CAD_KeyDown(System.Object eventSender, KeyEventArgs eventArgs)
        {
            // Keys act only while the mouse is over DrawArea. They are then accepted only when
            // Equipment.paint and MainWing.paint are false and the stab, rudder and fuselage paint
            // states are all out.
            if (DrawArea.Bounds.Contains(PointToClient(Cursor.Position)))
            {

                if (!Equipment.paint() && !MainWing.paint() && Plane.Stab.paint == SymWingSections.WingSelect.@out && Plane.Rudder.paint == SymWingSections.WingSelect.@out && Fuselage.paint == MeshSections.MeshSelect.@out)
                {
                    if (eventArgs.KeyCode == Keys.ShiftKey)
                    {
                        // Shift takes effect only if some part is selected and the cursor is not
                        // Default. The rudder, equipment and the fuselage in the top view get a
                        // vertical-resize cursor; every other part gets a horizontal one.
                        if (Equipment.selected(true) || MainWing.selected() || Plane.Stab.selected || Plane.Rudder.selected | Fuselage.selected)
                        {
                            if (DrawArea.Cursor != Cursors.Default)
                            {
                                if ((!Plane.Rudder.selected && !Equipment.selected(true)) && (!(Fuselage.selected && mode == Modes.vtop)))
                                    //canot change horizontal size of fuselage in vtop
                                    DrawArea.Cursor = Cursors.SizeWE;
                                else
                                    DrawArea.Cursor = Cursors.SizeNS;
                                shiftkey = true;
                            }
                        }

                    }
                    if (eventArgs.KeyCode == Keys.ControlKey)
                    {
                        // Ctrl is accepted only in the side and horizontal-top views. The cross
                        // cursor is set on the first press only, so auto-repeat does not reassign
                        // it.
                        if (mode == Modes.Side || mode == Modes.htop)
                        {
                            if (!ctrlkey)
                            {
                                DrawArea.Cursor = Cursors.Cross;
                            }
                            ctrlkey = true;
                        }

                    }
                    if (eventArgs.Alt)
                        altkey = true;
                    switch (eventArgs.KeyCode)
                    {
                        //*********************View top********************
                        case Keys.Z:
                            initVTopView();
                            break;
                        //*********************Front ***************************
                        case Keys.X:
                            initFrontView();
                            break;
                        //********************** Side*************************
                        case Keys.C:
                            initSideView();
                            break;
                        //****************** HTop**********************
                        case Keys.V:
                            initHTopView();
                            break;
                        //********Render**********************************
                        case Keys.S:
                            Rendering.renderPlane(true);
                            break;
                        //********Picture ******************
                        case Keys.O:
                            LoadBitmap_Click(LoadBitmap, new System.EventArgs());
                            break;
                        case Keys.I:
                            if (pictureLoaded[(int) mode])
                                SizeBitmap_Click(SizeBitmap, new System.EventArgs());
                            break;
                        //********Zoom**********************************
                        case Keys.A:
                            focusZoom = true;
                            refreshDrawingArea();
                            break;
                        //****** RERENDER**********************************
                        case Keys.R:
                            if (eventArgs.Control && eventArgs.Shift)
                            {
                                InputBoxResult result = InputBox.Show("Enter max frustrum value [100]", "Special feature for the members of RcCad Expert Group", "100");
                                double expertValue;
                                if (double.TryParse(result.Text, out expertValue))
                                    Rendering.initExpert(expertValue);
                            }
                            break;
                    }
                }
            }
        }

        private void RC_CAD_KeyPress(System.Object eventSender, System.Windows.Forms.KeyPressEventArgs eventArgs)
        {
            // A character key reaches KeyPress after KeyDown, so for example Z first switches the
            // view and then this ends any pending edit, just as a mouse release would.
            if (DrawArea.Bounds.Contains(PointToClient(Cursor.Position)))
            {
                shiftkey = false;
                ctrlkey = false;
                altkey = false;
                DrawArea_MouseUp(DrawArea, new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0));
            }
        }

        private void RC_CAD_KeyUp(System.Object eventSender, KeyEventArgs eventArgs)
                {
            // Releasing any key, including Shift or Ctrl, clears all the modifier flags and
            // replays a button-less mouse release at -1,-1. This ends a modifier action exactly as
            // letting go of the mouse does.
            if (DrawArea.Bounds.Contains(PointToClient(Cursor.Position)))
            {
                shiftkey = false;
                ctrlkey = false;
                altkey = false;
                DrawArea_MouseUp(DrawArea, new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0));
            }
        }

        public void DrawArea_MouseUp(System.Object eventSender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            // Fuselage, stab and rudder are deselected directly; the wing and equipment go through
            // their own calls.
            Fuselage.selected = false;
            MainWing.selectFalse();
            
            RcCADcs.Modules.Plane.Stab.selected = false;

            RcCADcs.Modules.Plane.Rudder.selected = false;
            Equipment.selected(false);
            
            // The picture is redrawn first, so the parts drawn below sit on top of it.
            if (pictureLoaded[(int) mode])
                refreshDrawingArea();

            // Each view unchecks the other view buttons and redraws its parts in the out state. In
            // the side and horizontal-top views the equipment tab resets the equipment selection,
            // and any other tab refits the section zoom.
            switch (mode)
            {
                case Modes.vtop:
                    HTop.Checked = Side.Checked = Front.Checked = false;

                    MainWing.paintOut();
                    MainWing.drawVTop(zoom, xoff, yoff, SymWingSections.WingSelect.@out);

                    RcCADcs.Modules.Plane.Stab.paint = SymWingSections.WingSelect.@out;
                    RcCADcs.Modules.Plane.Stab.drawVTop(zoom, xoff, yoff, -1, -1, -1, -1, SymWingSections.WingSelect.whole);

                    Fuselage.paint = MeshSections.MeshSelect.@out;
                    break;
                case Modes.front:
                    HTop.Checked = VTop.Checked = Side.Checked = false;

                    MainWing.paintOut();
                    MainWing.drawFront(zoom, xoff, yoff);

                    RcCADcs.Modules.Plane.Stab.paint = SymWingSections.WingSelect.@out;
                    RcCADcs.Modules.Plane.Stab.drawFront(zoom, xoff, yoff, -1, -1, -1, -1);

                    RcCADcs.Modules.Plane.Rudder.paint = SymWingSections.WingSelect.@out;
                    break;
                case Modes.Side:
                    HTop.Checked = VTop.Checked = Front.Checked = false;

                    Fuselage.paint = MeshSections.MeshSelect.@out;
                    RcCADcs.Modules.Plane.Rudder.paint = SymWingSections.WingSelect.@out;
                    
                    if (Parameters.SelectedIndex == (int)TabName.tEquipment)
                        Equipment.setSelectOut();
                    else
                        Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
                    break;
                case Modes.htop:
                    Side.Checked = VTop.Checked = Front.Checked = false;

                    Fuselage.paint = MeshSections.MeshSelect.@out;
                    Fuselage.drawHTop(zoom, xoff, yoff, -1, MeshSections.MeshSelect.whole_section);

                    if (Parameters.SelectedIndex == (int)TabName.tEquipment)
                        Equipment.setSelectOut();
                    else
                        Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
                    break;
            }
            // The cursor is chosen before the flags are cleared, so it still reflects a modifier
            // held during a real mouse release. When called from the key-release handlers, the
            // flags are already false.
            setMousePointer();

            shiftkey = false;
            ctrlkey = false;
            altkey = false;
            
            Rendering.renderPlane(true);
            // Clears the firstPictureRefresh flag after every release.
            firstPictureRefresh = false;
        }
        private void setMousePointer()
        {
            // The blocks are separate ifs, not else-ifs. If several parts report selected, the
            // last match wins, in the order wing, stab, fuselage, equipment, rudder. Alt overrides
            // them all at the end.
            if (MainWing.selected())
            {
                if (shiftkey)
                    DrawArea.Cursor = Cursors.SizeWE;
                else if (MainWing.selected_part() == SymWingSections.WingSelect.whole || MainWing.selected_part() == SymWingSections.WingSelect.airfoilE)
                    DrawArea.Cursor = Cursors.SizeNS;
                else
                    DrawArea.Cursor = new Cursor(this.GetType(), "NSShape.cur");
            }
            if (RcCADcs.Modules.Plane.Stab.selected)
            {
                if (shiftkey)
                    DrawArea.Cursor = Cursors.SizeWE;
                else if (RcCADcs.Modules.Plane.Stab.selected_part == SymWingSections.WingSelect.whole || RcCADcs.Modules.Plane.Stab.selected_part == SymWingSections.WingSelect.airfoilE)
                    DrawArea.Cursor = Cursors.SizeNS;
                else
                    DrawArea.Cursor = new Cursor(this.GetType(), "NSShape.cur");
            }
            if (Fuselage.selected)
            {
                // In the top view the fuselage axes are swapped relative to the other views: a
                // plain drag shows a horizontal cursor and Shift shows a vertical one. This
                // matches the Shift handling in RC_CAD_KeyDown.
                if (mode == Modes.vtop)
                {
                    if (shiftkey)
                        DrawArea.Cursor = Cursors.SizeNS;
                    else
                        DrawArea.Cursor = Cursors.SizeWE;
                }
                else
                {
                    if (shiftkey)
                        DrawArea.Cursor = Cursors.SizeWE;
                    else if (Fuselage.selected_part == 0)
                        DrawArea.Cursor = Cursors.SizeNS;
                    else
                        DrawArea.Cursor = new Cursor(this.GetType(), "NSShape.cur");
                }
            }
            if (Equipment.selected(true))
            {
                if (shiftkey)
                    DrawArea.Cursor = Cursors.SizeNS;
                else
                    DrawArea.Cursor = Cursors.SizeWE;
            }
            if (Plane.Rudder.selected)
            {
                if (shiftkey)
                    DrawArea.Cursor = Cursors.SizeNS;
                else if (Plane.Rudder.selected_part == VertWingSection.RudderSelect.whole || Plane.Rudder.selected_part == VertWingSection.RudderSelect.airfoilE)
                    DrawArea.Cursor = Cursors.SizeWE;
                else
                    DrawArea.Cursor = new Cursor(this.GetType(), "EWShape.cur");
            }
            
            // With nothing selected, the cursor returns to Default only when neither Shift nor
            // Ctrl is held. Ctrl shows a cross, and Shift alone leaves the current cursor as it
            // is.
            if (!(MainWing.selected()) && !(RcCADcs.Modules.Plane.Stab.selected) && !(Fuselage.selected) && !(Plane.Rudder.selected) && !(Equipment.selected(true)))
            {
                if (!shiftkey& !ctrlkey)
                    DrawArea.Cursor = Cursors.Default;
                if (ctrlkey == true)
                    DrawArea.Cursor = Cursors.Cross;
            }

            if (altkey)
                DrawArea.Cursor = Cursors.SizeAll;
        }
    }
}
