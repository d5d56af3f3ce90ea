/*
 * Handles mouse input for the form's two drawing surfaces and the background picture shown behind
 * the 2D views. On the 2D DrawArea, a press records the press point, hit-tests the plane parts for
 * the current view mode and picks the matching parameter tab; moves that follow redraw the view,
 * drag the picture with Alt held and refresh the panels of the selected parts. On the 3D render
 * control, MouseDown starts a rotate, distance or pan edit, MouseMove previews it through
 * Rendering.setUpView, and MouseUp writes the final value and ends the edit, so the three handlers
 * must run in that order. The per-mode arrays pictureName, pictureLoaded, pictureLocation,
 * pictureSize and pictureSizeFactor are indexed by the current Modes value and hold the picture
 * state of each view.
 */
namespace RcCADcs
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class RC_CAD : Form
    {
        /// <summary>
        /// Runs on every press in the 2D view, so even a press that only opens the context menu
        /// marks the project as unsaved.
        /// </summary>
        public void DrawArea_MouseDown(object sender, MouseEventArgs e)
        {
            Graphics graphics;
            this.savedProject = false;
            // With Alt held, the picture's current location is kept as the drag start; MouseMove
            // adds the pointer offset from xloc/yloc to it. For example, a picture at x 100
            // pressed at 50 and dragged to 70 moves to 120.
            if (this.altkey)
            {
                this.old_pictureLocation[(int) this.mode].x = this.pictureLocation[(int) this.mode].x;
                this.old_pictureLocation[(int) this.mode].y = this.pictureLocation[(int) this.mode].y;
            }
            // The loaded picture is reopened from its file and redrawn on a white background at
            // its stored location and size before any hit test runs.
            if (this.pictureLoaded[(int) this.mode])
            {
                this.firstPictureRefresh = true;
                graphics = this.DrawArea.CreateGraphics();
                graphics.Clear(System.Drawing.Color.White);
                using (System.Drawing.Image picture = System.Drawing.Image.FromFile(this.pictureName[(int) this.mode]))
                    graphics.DrawImage(picture, (float) this.pictureLocation[(int) this.mode].x, (float) this.pictureLocation[(int) this.mode].y, (float) this.pictureSize[(int) this.mode].x, (float) this.pictureSize[(int) this.mode].y);
                graphics.Dispose();
            }
            // A right press only shows the context menu at the pointer, so xloc/yloc and every
            // part's selection state stay as they were.
            if (e.Button == MouseButtons.Right)
            {
                this.contextMenu1.Show(this.DrawArea, new Point(e.X, e.Y));
            }
            else
            {
                // The press point is kept for the picture drag in MouseMove.
                this.xloc = e.X;
                this.yloc = e.Y;
                switch (this.mode)
                {
                    case Modes.Side:
                        // While the equipment tab is selected, a press acts on equipment instead
                        // of the fuselage and rudder.
                        if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
                        {
                            Modules.Equipment.testPositionSide(e.X, e.Y);
                            Modules.Equipment.initMouseValSide();
                        }
                        else
                        {
                            // The fuselage hit result is kept in paint so the Ctrl checks below
                            // and the tab selection after the switch can read it.
                            Modules.Fuselage.paint = Modules.Fuselage.testPositionSide(e.X, e.Y);
                            Modules.Fuselage.initMouseValSide();
                            if ((Modules.Fuselage.paint == Modules.MeshSections.MeshSelect.inside) && this.ctrlkey)
                            {
                                Modules.Fuselage.insertSection(e.X);
                                Modules.Fuselage.drawSide(this.zoom, this.xoff, this.yoff, -1, Modules.MeshSections.MeshSelect.whole_section);
                                // A WinForms scroll bar's highest reachable value is Maximum -
                                // LargeChange + 1, so this range lets the bar reach nb_sections.
                                // For example, 10 sections with LargeChange 5 give Maximum 14 and
                                // a top value of 10.
                                this.FuselageScroll.Maximum = (Modules.Fuselage.nb_sections + this.FuselageScroll.LargeChange) - 1;
                                if (this.Render.Pressed && (e.Button == MouseButtons.Left))
                                {
                                    Rendering.renderPlane(true);
                                }
                            }
                            // Ctrl with a hit on right_section removes a section, and the side
                            // view is redrawn the same way as after an insert.
                            if ((Modules.Fuselage.paint == Modules.MeshSections.MeshSelect.right_section) && this.ctrlkey)
                            {
                                Modules.Fuselage.removeSection();
                                Modules.Fuselage.drawSide(this.zoom, this.xoff, this.yoff, -1, Modules.MeshSections.MeshSelect.whole_section);
                                this.FuselageScroll.Maximum = (Modules.Fuselage.nb_sections + this.FuselageScroll.LargeChange) - 1;
                                if (this.Render.Pressed && (e.Button == MouseButtons.Left))
                                {
                                    Rendering.renderPlane(true);
                                }
                            }
                            // The rudder is hit-tested in the side view whether or not a fuselage
                            // section was inserted or removed.
                            Modules.Plane.Rudder.paint = Modules.Plane.Rudder.testPositionSide(e.X, e.Y);
                            Modules.Plane.Rudder.initMouseValSide();
                        }
                        break;

                    // The top view with vtop mode tests the fuselage, the main wing and the
                    // stabilizer at the press point.
                    case Modes.vtop:
                        Modules.Fuselage.paint = Modules.Fuselage.testPositionVTop(e.X, e.Y);
                        Modules.Fuselage.initMouseValVTop();
                        Modules.MainWing.testPaintVTop(e.X, e.Y);
                        Modules.Plane.Stab.paint = Modules.Plane.Stab.testPositionVTop(e.X, e.Y);
                        Modules.Plane.Stab.initMouseValVTop();
                        break;

                    case Modes.front:
                        Modules.MainWing.testPaintFront(e.X, e.Y);
                        Modules.Plane.Stab.paint = Modules.Plane.Stab.testPositionFront(e.X, e.Y);
                        Modules.Plane.Stab.initMouseValFront();
                        Modules.Plane.Rudder.paint = Modules.Plane.Rudder.testPositionFront(e.X, e.Y);
                        Modules.Plane.Rudder.initMouseValFront();
                        break;

                    // In the htop view with the equipment tab open, only equipment is hit-tested;
                    // otherwise the fuselage is tested, with Ctrl inserting or removing sections
                    // as in the side view.
                    case Modes.htop:
                        if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
                        {
                            Modules.Equipment.testPositionHTop(e.X, e.Y);
                            Modules.Equipment.initMouseValHTop();
                        }
                        else
                        {
                            Modules.Fuselage.paint = (Modules.MeshSections.MeshSelect) Modules.Fuselage.testPositionHTop(e.X, e.Y);
                            Modules.Fuselage.initMouseValHTop();
                            if ((Modules.Fuselage.paint == Modules.MeshSections.MeshSelect.inside) && this.ctrlkey)
                            {
                                Modules.Fuselage.insertSection(e.X);
                                Modules.Fuselage.drawHTop(this.zoom, this.xoff, this.yoff, -1, Modules.MeshSections.MeshSelect.whole_section);
                                this.FuselageScroll.Maximum = (Modules.Fuselage.nb_sections + this.FuselageScroll.LargeChange) - 1;
                                if (this.Render.Pressed && (e.Button == MouseButtons.Left))
                                {
                                    Rendering.renderPlane(true);
                                }
                            }
                            // Here removal is triggered by a hit on whole_section, whereas the
                            // side view uses right_section.
                            if ((Modules.Fuselage.paint == Modules.MeshSections.MeshSelect.whole_section) && this.ctrlkey)
                            {
                                Modules.Fuselage.removeSection();
                                Modules.Fuselage.drawHTop(this.zoom, this.xoff, this.yoff, -1, Modules.MeshSections.MeshSelect.whole_section);
                                this.FuselageScroll.Maximum = (Modules.Fuselage.nb_sections + this.FuselageScroll.LargeChange) - 1;
                                if (this.Render.Pressed && (e.Button == MouseButtons.Left))
                                {
                                    Rendering.renderPlane(true);
                                }
                            }
                        }
                        break;
                }
                // These checks run in sequence, and each hit overrides the tab chosen by the one
                // before it. When several parts are hit, the rudder's tab wins over the
                // fuselage's, the fuselage's over the stabilizer's, and the stabilizer's over the
                // wing's.
                if (Modules.Plane.WingA[1].paint != SymWingSections.WingSelect.@out)
                {
                    this.Parameters.SelectedTab = this.TabPage_Wing;
                }
                if (Modules.Plane.Stab.paint != SymWingSections.WingSelect.@out)
                {
                    this.Parameters.SelectedTab = this.TabPage_Stab;
                }
                if (Modules.Fuselage.paint != Modules.MeshSections.MeshSelect.@out)
                {
                    // The extra fuselage frame is shown only when the fuselage is picked in the
                    // vtop view, and is hidden in every other view.
                    if (this.mode == Modes.vtop)
                    {
                        this.FuselageVTopFrame.Visible = true;
                    }
                    else
                    {
                        this.FuselageVTopFrame.Visible = false;
                    }
                    this.Parameters.SelectedTab = this.TabPage_Fuselage;
                }
                if (Modules.Plane.Rudder.paint != SymWingSections.WingSelect.@out)
                {
                    this.Parameters.SelectedTab = this.TabPage_Rudder;
                }
            }
        }

        /// <summary>
        /// Runs only when the pointer has really moved. It updates the background picture, lets
        /// each part react to the new position for the current mode, refreshes the panels of
        /// selected parts and renders the 3D view again.
        /// </summary>
        private void DrawArea_MouseMove(object sender, MouseEventArgs e)
        {
            int x = e.X;
            int y = e.Y;
            // Events at the same position as the last one are ignored, so repeated events with no
            // movement do not trigger a full redraw.
            if ((this.oldMousePos.x != x) || (this.oldMousePos.y != y))
            {
                this.oldMousePos.x = x;
                this.oldMousePos.y = y;
                Graphics screenGraphics = null;
                System.Drawing.Bitmap image = null;
                Graphics graphics = null;
                if (this.pictureLoaded[(int) this.mode])
                {
                    // An Alt+left drag moves the picture. The new frame is drawn into an
                    // off-screen bitmap of the DrawArea's size and copied to the screen in one
                    // DrawImage call, so the screen only gets the finished frame; the bitmap and
                    // both Graphics are disposed after each move.
                    if (this.altkey && (e.Button == MouseButtons.Left))
                    {
                        this.pictureLocation[(int) this.mode].x = this.old_pictureLocation[(int) this.mode].x + (x - this.xloc);
                        this.pictureLocation[(int) this.mode].y = this.old_pictureLocation[(int) this.mode].y + (y - this.yloc);
                        screenGraphics = this.DrawArea.CreateGraphics();
                        image = new System.Drawing.Bitmap(this.DrawArea.Width, this.DrawArea.Height);
                        graphics = Graphics.FromImage(image);
                        graphics.Clear(System.Drawing.Color.White);
                        using (System.Drawing.Image picture = System.Drawing.Image.FromFile(this.pictureName[(int) this.mode]))
                            graphics.DrawImage(picture, (float) this.pictureLocation[(int) this.mode].x, (float) this.pictureLocation[(int) this.mode].y, (float) this.pictureSize[(int) this.mode].x, (float) this.pictureSize[(int) this.mode].y);
                        screenGraphics.DrawImage(image, 0, 0);
                        graphics.Dispose();
                        screenGraphics.Dispose();
                        image.Dispose();
                        GC.Collect();
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        screenGraphics = this.DrawArea.CreateGraphics();
                        using (System.Drawing.Image picture = System.Drawing.Image.FromFile(this.pictureName[(int) this.mode]))
                            screenGraphics.DrawImage(picture, (float) this.pictureLocation[(int) this.mode].x, (float) this.pictureLocation[(int) this.mode].y, (float) this.pictureSize[(int) this.mode].x, (float) this.pictureSize[(int) this.mode].y);
                        screenGraphics.Dispose();
                    }
                }
                this.DrawArea.Focus();
                switch (this.mode)
                {
                    // With the equipment tab open in the side view, equipment follows the pointer
                    // while the fuselage and rudder are only drawn with the blue highlight.
                    // Otherwise the fuselage and rudder follow the pointer. In both cases the wing
                    // and stabilizer are redrawn.
                    case Modes.Side:
                        if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
                        {
                            Modules.Equipment.selectsSide(x, y);
                            Modules.Fuselage.drawSide(this.zoom, this.xoff, this.yoff, -1, Modules.MeshSections.MeshSelect.blue);
                            Modules.Plane.Rudder.drawSide(this.zoom, this.xoff, this.yoff, -1, -1, -1, -1, VertWingSection.RudderSelect.blue);
                        }
                        else
                        {
                            Modules.Fuselage.selectsSide(x, y);
                            Modules.Plane.Rudder.selectsSide(x, y);
                        }
                        Modules.Plane.WingA[1].drawSide(this.zoom, this.xoff, this.yoff);
                        Modules.Plane.Stab.drawSide(this.zoom, this.xoff, this.yoff);
                        this.updateFuselageInterface();
                        // The servo panel is refreshed here only when the equipment tab is active.
                        if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
                        {
                            this.updateServosInterface();
                        }
                        break;

                    case Modes.front:
                        Modules.MainWing.selectsFront(x, y);
                        Modules.Plane.Stab.selectsFront(x, y);
                        Modules.Fuselage.drawFront(this.zoom, this.xoff, this.yoff);
                        Modules.Plane.Rudder.selectsFront(x, y);
                        break;

                    // In the vtop view the wing, stabilizer and fuselage react to the pointer, and
                    // the rudder is only redrawn.
                    case Modes.vtop:
                        Modules.MainWing.selectsVTop(x, y);
                        Modules.Plane.Stab.selectsVTop(x, y);
                        Modules.Fuselage.selectsVTop(x, y);
                        Modules.Plane.Rudder.drawVTop();
                        break;

                    case Modes.htop:
                        if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
                        {
                            Modules.Equipment.selectsHTop(x, y);
                            Modules.Fuselage.drawHTop(this.zoom, this.xoff, this.yoff, -1, Modules.MeshSections.MeshSelect.blue);
                        }
                        else
                        {
                            Modules.Fuselage.selectsHTop(x, y);
                            Modules.Equipment.drawHTop(this.zoom, this.xoff, this.yoff);
                            this.updateFuselageInterface();
                        }
                        Modules.Plane.WingA[1].drawHTop();
                        Modules.Plane.Stab.drawHTop();
                        break;
                }
                // The panel of each part still selected is refreshed; the main wing and equipment
                // report selection through paint() calls, and the other parts through their paint
                // fields.
                if (Modules.MainWing.paint())
                {
                    this.updateWingInterface();
                }
                if (Modules.Plane.Stab.paint != SymWingSections.WingSelect.@out)
                {
                    this.updateStabInterface();
                }
                if (Modules.Fuselage.paint != Modules.MeshSections.MeshSelect.@out)
                {
                    this.updateFuselageInterface();
                }
                if (Modules.Plane.Rudder.paint != SymWingSections.WingSelect.@out)
                {
                    this.updateRudderInterface();
                }
                if (Modules.Equipment.paint())
                {
                    this.updateServosInterface();
                }
                // The pointer shape is recalculated only when the left button is up, so it stays
                // the same during a left drag.
                if (e.Button != MouseButtons.Left)
                {
                    this.setMousePointer();
                }
                if (this.Render.Pressed && (e.Button == MouseButtons.Left))
                {
                    Rendering.renderPlane(true);
                }
                // firstPictureRefresh is set by MouseDown and cleared after the first move that
                // follows it.
                this.firstPictureRefresh = false;
                Rendering.renderPlane(true);
            }
        }

        /// <summary>
        /// Names the four 2D views. The values 1 to 4 are cast to int to index the per-mode picture
        /// arrays, so those arrays need at least five elements; no mode uses index 0.
        /// </summary>
        public enum Modes
        {
            vtop = 1,
            front = 2,
            Side = 3,
            htop = 4
        }

        /// <summary>
        /// The implicit values 0 to 4 are compared directly with Parameters.SelectedIndex, so the
        /// tab order in the TabControl must match this order; tEquipment is 2.
        /// </summary>
        public enum TabName
        {
            tFuselage,
            tRudder,
            tEquipment,
            tStab,
            tWing
        }

        /// <summary>
        /// Coordinates are scaled by mouse_mul before use.
        /// </summary>
        private void renderControl_MouseMove(object sender, MouseEventArgs e)
        {
            int x = (int) (mouse_mul * e.X);
            int y = (int) (mouse_mul * e.Y);
            try
            {
                // Outside flying mode, each active edit previews its new value: the pointer
                // position minus the offset stored at MouseDown. The other view values stay at
                // their committed *_set values, and nothing is stored until MouseUp.
                if (!Class_Modules.Flying.enabled)
                {
                    if (Rendering.rotationEdit)
                    {
                        // At the press point, x - x_rot_old equals x_rot_set, so the view does not
                        // jump. For example, with x_rot_set 30 and a press at 100, x_rot_old is
                        // 70, and moving to 120 previews 50.
                        Rendering.setUpView((float) Rendering.x_pan_set, (float) Rendering.y_pan_set, (float) Rendering.y_trans_set, (float) (x - Rendering.x_rot_old), (float) (y - Rendering.y_rot_old));
                        Rendering.renderPlane(false);
                    }
                    if (Rendering.distanceEdit)
                    {
                        Rendering.setUpView((float) Rendering.x_pan_set, (float) Rendering.y_pan_set, (float) (y - Rendering.y_trans_old), (float) Rendering.x_rot_set, (float) Rendering.y_rot_set);
                        Rendering.renderPlane(false);
                    }
                    if (Rendering.panEdit)
                    {
                        // Vertical pan is negated because screen y grows downward; MouseDown
                        // stores y_pan_old as y + y_pan_set, so at the press point this
                        // expression gives back y_pan_set unchanged.
                        Rendering.setUpView((float) (x - Rendering.x_pan_old), (float) (-y + Rendering.y_pan_old), (float) Rendering.y_trans_set, (float) Rendering.x_rot_set, (float) Rendering.y_rot_set);
                        Rendering.renderPlane(false);
                    }
                }
                else if (!Class_Modules.Flying.Joystick)
                {
                    if (Class_Modules.Flying.firstPass)
                    {
                        Class_Modules.Flying.nx = x;
                        Class_Modules.Flying.ny = y;
                        Class_Modules.Flying.firstPass = false;
                    }
                    // Both operands are integers, so the division truncates. A pointer 1000 pixels
                    // left of the screen centre gives 2, and any offset under 500 pixels gives 0.
                    Class_Modules.Flying.rotx = (-x + Screen.PrimaryScreen.Bounds.Width/2)/500;
                    Class_Modules.Flying.roty = (y - Screen.PrimaryScreen.Bounds.Height/2)/500;
                }
            }
            catch (Exception exception)
            {
                // Any exception in the handler is shown in a message box instead of being passed
                // to the caller.
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Outside flying mode, the button and modifiers choose the edit: left starts rotation,
        /// Shift+left starts distance and right starts panning. The press stores the offset between
        /// the pointer and the committed value.
        /// </summary>
        private void renderControl_MouseDown(object sender, MouseEventArgs e)
        {
            int x = (int) (mouse_mul * e.X);
            int y = (int) (mouse_mul * e.Y);
            try
            {
                if (!Class_Modules.Flying.enabled)
                {
                    // Only Shift alone counts as the distance modifier; Shift with Ctrl or Alt is
                    // not equal to Keys.Shift, so it starts rotation.
                    if ((e.Button == MouseButtons.Left) && (Control.ModifierKeys != Keys.Shift))
                    {
                        Rendering.x_rot_old = x - Rendering.x_rot_set;
                        Rendering.y_rot_old = y - Rendering.y_rot_set;
                        Rendering.rotationEdit = true;
                    }
                    if ((e.Button == MouseButtons.Left) && (Control.ModifierKeys == Keys.Shift))
                    {
                        Rendering.y_trans_old = y - Rendering.y_trans_set;
                        Rendering.distanceEdit = true;
                    }
                    if (e.Button == MouseButtons.Right)
                    {
                        Rendering.x_pan_old = x - Rendering.x_pan_set;
                        // The vertical pan offset adds instead of subtracting because the pan's y
                        // is used negated in MouseMove and MouseUp.
                        Rendering.y_pan_old = y + Rendering.y_pan_set;
                        Rendering.panEdit = true;
                    }
                }
                else
                {
                    // In flying mode the buttons change speed instead of the view: left halves it
                    // and right multiplies it by 1.5. Repeated clicks compound, so two left clicks
                    // leave a quarter of the speed.
                    if (e.Button == MouseButtons.Left)
                    {
                        Class_Modules.Flying.speed *= 0.5;
                    }
                    if (e.Button == MouseButtons.Right)
                    {
                        Class_Modules.Flying.speed *= 1.5;
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Commits each active edit from the release point using the same formula as the preview,
        /// then clears all three edit flags, including in flying mode.
        /// </summary>
        private void renderControl_MouseUp(object sender, MouseEventArgs e)
        {
            int x = (int) (mouse_mul * e.X);
            int y = (int) (mouse_mul * e.Y);
            try
            {
                if (Rendering.rotationEdit)
                {
                    Rendering.x_rot_set = x - Rendering.x_rot_old;
                    Rendering.y_rot_set = y - Rendering.y_rot_old;
                }
                // The new distance is kept only if five times the offset lies strictly between
                // -1000 and 9000, so the offset must be above -200 and below 1800. An offset of
                // 1900 keeps the old y_trans_set, even though the drag preview showed the new
                // value.
                if (Rendering.distanceEdit && ((((y - Rendering.y_trans_old) * 5.0) > -1000.0) && (((y - Rendering.y_trans_old) * 5.0) < 9000.0)))
                {
                    Rendering.y_trans_set = y - Rendering.y_trans_old;
                }
                if (Rendering.panEdit)
                {
                    Rendering.x_pan_set = x - Rendering.x_pan_old;
                    Rendering.y_pan_set = -y + Rendering.y_pan_old;
                }
                // All flags are cleared after the values are stored, so later moves do not change
                // the view until the next press.
                Rendering.rotationEdit = false;
                Rendering.distanceEdit = false;
                Rendering.panEdit = false;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The picture feature depends on prefs.DSDD; when it is false, only demoMessage is shown.
        /// </summary>
        private void LoadBitmap_Click(object sender, EventArgs e)
        {
            if (this.prefs.DSDD)
            {
                this.CommonDialogOpen.Filter = "Picture File (*.bmp; *.ico; *.rle; *.wmf;*.emf;*.gif;*.jpg)|*.bmp; *.ico; *.rle; *.wmf;*.emf;*.gif;*.jpg";
                this.CommonDialogSave.Filter = "Picture File (*.bmp; *.ico; *.rle; *.wmf;*.emf;*.gif;*.jpg)|*.bmp; *.ico; *.rle; *.wmf;*.emf;*.gif;*.jpg";
                // The file names are emptied before the dialog opens, so a cancelled dialog leaves
                // an empty name, which the check below treats as no picture.
                this.CommonDialogOpen.FileName = "";
                this.CommonDialogSave.FileName = "";
                this.CommonDialogOpen.ShowDialog();
                this.CommonDialogSave.FileName = this.CommonDialogOpen.FileName;
                this.pictureName[(int) this.mode] = this.CommonDialogOpen.FileName;
                if (!this.pictureName[(int) this.mode].Equals(""))
                {
                    // The current picture is cleared before the new one is marked as loaded.
                    this.ClearBitmap_Click(this.ClearBitmap, new EventArgs());
                    this.pictureLoaded[(int) this.mode] = true;
                    this.MoveBitmap.Enabled = true;
                    this.SizeBitmap.Enabled = true;
                    this.ClearBitmap.Enabled = true;
                    System.Drawing.Image image = System.Drawing.Image.FromFile(this.pictureName[(int) this.mode]);
                    this.pictureSize[(int) this.mode].x = image.Width;
                    this.pictureSize[(int) this.mode].y = image.Height;
                    // The picture starts at its own pixel size, centred in the DrawArea. For
                    // example, a 400x200 image in an 800x600 area is placed at 200,200.
                    this.pictureLocation[(int) this.mode].x = this.DrawArea.Width/2 - (this.pictureSize[(int) this.mode].x/2.0);
                    this.pictureLocation[(int) this.mode].y = this.DrawArea.Height/2 - (this.pictureSize[(int) this.mode].y/2.0);
                    // 100 means full size, matching the percentage used by SizeBitmap.
                    this.pictureSizeFactor[(int) this.mode] = 100.0;
                    Graphics graphics = this.DrawArea.CreateGraphics();
                    graphics.Clear(System.Drawing.Color.White);
                    graphics.DrawImage(image, (float) this.pictureLocation[(int) this.mode].x, (float) this.pictureLocation[(int) this.mode].y, (float) this.pictureSize[(int) this.mode].x, (float) this.pictureSize[(int) this.mode].y);
                    graphics.Dispose();
                    image.Dispose();
                    this.LockZoom.Enabled = true;
                }
                else
                {
                    // After a cancel, the mode has no picture, and its pictureName stays empty.
                    this.pictureLoaded[(int) this.mode] = false;
                    this.LockZoom.Enabled = false;
                }
            }
            else
            {
                this.demoMessage.ShowDialog();
            }
        }

        private void SizeBitmap_Click(object sender, EventArgs e)
        {
            // The factor is a percentage of the image file's own size, so 50 halves both
            // dimensions no matter what size was set before. Input that is not a number leaves
            // the size unchanged.
            InputBoxResult result = InputBox.Show("Size (%)", "Enter a resizing factor", this.pictureSizeFactor[(int) this.mode].ToString());
            double factor;
            if (!result.Text.Equals("") && double.TryParse(result.Text, out factor))
            {
                this.pictureSizeFactor[(int) this.mode] = factor;
                // The file is opened only to read its pixel dimensions. The new size is stored but
                // not drawn here; it appears at the next redraw that uses pictureSize.
                System.Drawing.Image image = System.Drawing.Image.FromFile(this.pictureName[(int) this.mode]);
                this.pictureSize[(int) this.mode].x = (image.Width*this.pictureSizeFactor[(int) this.mode])/100.0;
                this.pictureSize[(int) this.mode].y = (image.Height*this.pictureSizeFactor[(int) this.mode])/100.0;
                image.Dispose();
            }
        }

        /// <summary>
        /// Disabling the timer inside its own tick makes it fire once, so initVTopView runs once
        /// each time the timer is enabled.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            this.initVTopView();
            this.timer3.Enabled = false;
        }
    }
}
