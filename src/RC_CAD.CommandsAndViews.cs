/*
 * Handles the main CAD form's menu commands (new, open, save, print, colour, render, view
 * switching, preferences and help) and redraws the 2-D side, front, top and horizontal-top views.
 * The field mode selects which init*View method refreshDrawingArea calls. Each of those calls
 * initDrawArea first, which clears DrawArea, paints that mode's background picture and, unless
 * LockZoom is checked, resets size, zoom and offsets before the parts draw themselves. Printing
 * runs one PrintDocument per selected output kind, and doc_PrintPage uses the PrintSelect flags
 * and page counters that Print_Click sets up. The wing panel controls keep MainWing.sel_part,
 * MainWing.nb_pan and the panel scroll bar in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using RcCADcs.Class_Modules;
using RcCADcs.Modules;
using Tao.OpenGl;
using Tao.Platform.Windows;

namespace RcCADcs
{
    public partial class RC_CAD : Form
    {
        //-------------- Form variables and constants -------------
        private Pixel[] old_pictureLocation = new Pixel[5];
        /// <summary>
        /// Per-view background picture state: each of these five-slot arrays is indexed by
        /// (int)mode, so each view mode keeps its own picture, position and size.
        /// </summary>
        private double[] pictureSizeFactor = new double[5];
        private Pixel[] pictureSize = new Pixel[5];
        /// <summary>
        /// Top-left corner, in DrawArea pixels, where initDrawArea draws the picture; pictureSize
        /// gives the drawn width and height.
        /// </summary>
        private Pixel[] pictureLocation = new Pixel[5];
        /// <summary>
        /// initDrawArea opens pictureName for a mode only when its slot here is true;
        /// ClearBitmap_Click clears the current slot and New_Click clears all of them.
        /// </summary>
        private Boolean[] pictureLoaded = new Boolean[5];
        /// <summary>
        /// Path handed to Image.FromFile on every redraw of that view, so the file must still exist
        /// while the picture is shown.
        /// </summary>
        private String[] pictureName = new String[5];

        /// <summary>
        /// Gives access to the SymWingSections instance created in the constructor.
        /// </summary>
        public SymWingSections SymWingSections
        {
            get { return symWingSections; }
            set { this.symWingSections = value; }
        }

        //---------------------------------------------------------
        public RC_CAD(frmSplash screen, Prefs pref, DemoMessage demo)
        {
            // The designer controls are built before anything below touches them.
            this.InitializeComponent();
            this.splashScreen = screen;
            this.prefs = pref;
            this.demoMessage = demo;

            this.symWingSections = new SymWingSections();
            this.bitmap = new Bitmap();
            this.objectList = new ObjectList(this);

            this.objectList.loadObjects();
            // The OpenGL contexts of renderControl are set up last, after the controls and the
            // object list exist.
            this.renderControl.InitializeContexts();
        }

        //------------------ Menu Item Event Handlers ---------------------

        //Reset project command

        private void New_Click(System.Object sender, System.EventArgs e)
        {
                // The project is reset only when the user answers Yes.
                if (System.Windows.Forms.MessageBox.Show("Do you really want to reset your project ?", "Atention", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Every view's picture goes with the project; ClearBitmap_Click clears the
                    // current one and its tools.
                    Array.Clear(this.pictureLoaded, 0, this.pictureLoaded.Length);
                    this.ClearBitmap_Click(this.ClearBitmap, e);
                    // Units return to millimetres before the model is reinitialised and the panels
                    // are rewritten.
                    this.prefs.units = Prefs.unitType.millimeters;
                    Plane.init();
                    this.objectList.update();
                    this.updateWingInterface();
                    this.updateStabInterface();
                    // The section zoom is fitted to the size of DrawSectionArea before the
                    // fuselage panel is rewritten.
                    Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
                    this.updateFuselageInterface();
                    this.updateRudderInterface();
                    this.updateServosInterface();

                    // If the preferences still have the inches option checked, its close handler
                    // runs with this event.
                    if (this.prefs.InchesOption.Checked)
                        this.prefs.CloseCommand_Click(sender, e);
                    
                    // The reset project is shown in the top view and rendered in 3-D.
                    this.initVTopView();
                    Rendering.renderPlane(true);
                }
        }

        //Open command

        private void No_Click(System.Object sender, System.EventArgs e)
        {

            // An empty Tag on the No item shows the demo message and opens nothing.
            if (No.Tag.ToString().Equals(""))
            {
                demoMessage.ShowDialog();
                return;
            }

            int serial = prefs.ComputeIt(prefs.GetSerial());
            bool demo = prefs.DSDD;
            System.Version applicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (serial == applicationVersion.Major + applicationVersion.Minor + applicationVersion.Revision)
            {
                if (demo)
                {
                    // The current view's background picture is dropped before anything is opened.
                    this.ClearBitmap_Click(this.ClearBitmap, new System.EventArgs());
                    // Both names are cleared first so a cancelled dialog leaves FileName empty,
                    // which the checks below rely on.
                    CommonDialogOpen.FileName = "";
                    CommonDialogSave.FileName = "";
                    // The order of the filter list fixes FilterIndex: 1 is a project, 2 an
                    // airfoil, 3 a texture image.
                    CommonDialogOpen.Filter = "RcCad Project (*.rcd)|*.rcd| Airfoil (*.xy)|*.xy| Texture Image (*.bmp;*.jpg)|*.bmp;*.jpg";
                    CommonDialogSave.Filter = "RcCad Project (*.rcd)|*.rcd| Airfoil (*.xy)|*.xy| Texture Image (*.bmp;*.jpg)|*.bmp;*.jpg";
                    CommonDialogOpen.ShowDialog();
                    CommonDialogSave.FileName = CommonDialogOpen.FileName;
                    if (!CommonDialogOpen.FileName.Equals(""))
                    {
                        switch (CommonDialogOpen.FilterIndex)
                        {

                            case 1:
                                // Opens Project file.
                                if (savedProject == false && MessageBox.Show("The current project has not been saved and will be lost" + '\r' + "Do you want to proceed ?", "Answer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                                    return;
                                // The object list is hidden and the plane reset before the .rcd
                                // file is loaded, so nothing of the previous project remains.
                                // Answering No to the warning returns before this, and also before
                                // the panels and views are refreshed.
                                objectList.Hide();
                                Plane.init();
                                Plane.OpenRcdFile(CommonDialogOpen.FileName);
                                objectList.update();
                                break;
                            case 2:
                                // Opens airfoil file.
                                Plane.OpenAirfoilFile(CommonDialogOpen.FileName);
                                break;
                            // A texture goes to the part edited on the active tab. texture_loaded
                            // is cleared on each affected surface, and qualified_texture_filename
                            // keeps just the file name from the full path, so a path ending in
                            // wood.jpg stores wood.jpg.
                            case 3:
                                // Opens texture image.
                                switch (this.Parameters.SelectedIndex)
                                {
                                    case (int)TabName.tFuselage:
                                        Fuselage.fuselageMeshSection[Fuselage.sel_fus].texture_loaded = false;
                                        Fuselage.fuselageMeshSection[Fuselage.sel_fus].texture_filename = CommonDialogOpen.FileName;
                                        Fuselage.fuselageMeshSection[Fuselage.sel_fus].qualified_texture_filename = System.IO.Path.GetFileName(CommonDialogOpen.FileName);
                                        break;
                                    // Wing and stab clear the flag on both their left and right
                                    // halves; the wing uses the selected panel MainWing.sel_part
                                    // and the fuselage uses Fuselage.sel_fus.
                                    case (int)TabName.tWing:
                                        Plane.WingA[MainWing.sel_part].LeftGetSet.texture_loaded = false;
                                        Plane.WingA[MainWing.sel_part].RightGetSet.texture_loaded = false;
                                        Plane.WingA[MainWing.sel_part].texture_filename = CommonDialogOpen.FileName;
                                        Plane.WingA[MainWing.sel_part].qualified_texture_filename = System.IO.Path.GetFileName(CommonDialogOpen.FileName);
                                        break;
                                    case (int)TabName.tStab:
                                        Plane.Stab.LeftGetSet.texture_loaded = false;
                                        Plane.Stab.RightGetSet.texture_loaded = false;
                                        Plane.Stab.texture_filename = CommonDialogOpen.FileName;
                                        Plane.Stab.qualified_texture_filename = System.IO.Path.GetFileName(CommonDialogOpen.FileName);
                                        break;
                                    case (int)TabName.tRudder:
                                        Plane.Rudder.texture_loaded = false;
                                        Plane.Rudder.texture_filename = CommonDialogOpen.FileName;
                                        Plane.Rudder.qualified_texture_filename = System.IO.Path.GetFileName(CommonDialogOpen.FileName);
                                        break;

                                }
                                break;
                        }
                    }
                    // A cancelled texture dialog (empty name with the texture filter still chosen)
                    // clears the texture file name of the active tab's part. FilterIndex keeps the
                    // dialog's last selection when it is cancelled.
                    if (String.IsNullOrEmpty(CommonDialogOpen.FileName) && CommonDialogOpen.FilterIndex == 3)
                    {
                        switch (this.Parameters.SelectedIndex)
                        {
                            case (int)TabName.tFuselage:
                                Fuselage.fuselageMeshSection[Fuselage.sel_fus].texture_filename = "";
                                break;
                            case (int)TabName.tWing:
                                Plane.WingA[MainWing.sel_part].texture_filename = "";
                                break;
                            case (int)TabName.tStab:
                                Plane.Stab.texture_filename = "";
                                break;
                            case (int)TabName.tRudder:
                                Plane.Rudder.texture_filename = "";
                                break;
                        }
                    }
                    // Panels and views are refreshed after each kind of file, and also after a
                    // cancelled dialog.
                    this.updateWingInterface();
                    this.updateStabInterface();
                    Fuselage.zoomSectionSet(DrawSectionArea.Width, DrawSectionArea.Height);
                    this.updateFuselageInterface();
                    this.updateRudderInterface();
                    this.updateServosInterface();
                    this.initVTopView();
                    Rendering.renderPlane(true);
                }
            }

        }

        //Save command

        private void Save_Click(System.Object sender, System.EventArgs e)
        {
            // The version is passed to the project and VRML writers along with the file name.
            System.Version applicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // Both names are cleared so a cancelled save leaves an empty name and writes nothing;
            // the save dialog opens on the project filter each time.
            CommonDialogOpen.FileName = "";
            CommonDialogSave.FileName = "";
            CommonDialogOpen.FilterIndex = 1;
            CommonDialogSave.FilterIndex = 1;
            CommonDialogSave.OverwritePrompt = true;

            // Save filters: 1 is a project, 2 VRML 2.0, 3 DXF. The open dialog gets the same list.
            CommonDialogOpen.Filter = "RcCad Project (*.rcd)|*.rcd|VRML2.0 Format (*.wrl)|*.wrl|DXF Format (*.dxf)|*.dxf";
            CommonDialogSave.Filter = "RcCad Project (*.rcd)|*.rcd|VRML2.0 Format (*.wrl)|*.wrl|DXF Format (*.dxf)|*.dxf";

            CommonDialogSave.ShowDialog();

            // The chosen name is copied to the open dialog, whose FileName is what the writers
            // below receive.
            CommonDialogOpen.FileName = CommonDialogSave.FileName;

            if (!CommonDialogSave.FileName.Equals(""))
            {
                switch (CommonDialogSave.FilterIndex)
                {
                    // Only a project save marks the project as saved; VRML and DXF exports leave
                    // savedProject unchanged.
                    case 1:
                        // Saves Project.
                        Plane.SaveRcdFile(applicationVersion, CommonDialogOpen.FileName);
                        this.savedProject = true;
                        break;
                    case 2:
                        // Saves VRML.
                        Plane.createFile(applicationVersion, CommonDialogOpen.FileName);
                        break;
                    case 3:
                        // Saves DXF.
                        int serial = prefs.ComputeIt(prefs.GetSerial());
                        bool demo = prefs.DSDD;

                        if (serial == applicationVersion.Major + applicationVersion.Minor + applicationVersion.Revision)
                        {
                            if (demo)
                            {
                                // Only the current view is exported, with one writer per mode; a
                                // mode outside these four writes nothing.
                                switch (this.mode)
                                {
                                    case RC_CAD.Modes.vtop:
                                        Plane.saveDXF_vtop(CommonDialogOpen.FileName);
                                        break;
                                    case RC_CAD.Modes.htop:
                                        Plane.saveDXF_htop(CommonDialogOpen.FileName);
                                        break;
                                    case RC_CAD.Modes.Side:
                                        Plane.saveDXF_side(CommonDialogOpen.FileName);
                                        break;
                                    case RC_CAD.Modes.front:
                                        Plane.saveDXF_front(CommonDialogOpen.FileName);
                                        break;
                                }   
                            }
                            else
                            {
                                demoMessage.ShowDialog();
                            }

                            return;
                        }
                        else
                        {
                            demoMessage.ShowDialog();
                        }

                        break;
                }
            }

        }


        //Used in printing to translate hundredths of an inch into mm or inches
        //translates bounds from hundredths of an inch to the page unit
        private static RectangleF TranslateBounds(Graphics g, Rectangle bounds)
        {
            // The page unit is millimetres or inches (doc_PrintPage): a width of 850 hundredths
            // becomes 215.9 mm or 8.5 inches.
            float perHundredth = (g.PageUnit == GraphicsUnit.Millimeter ? 25.4f : 1f) / 100;
            return new RectangleF(bounds.X * perHundredth, bounds.Y * perHundredth, bounds.Width * perHundredth, bounds.Height * perHundredth);
        }
        //Used in printing to get real bounds.
        private RectangleF GetRealPageBounds(PrintPageEventArgs e, bool preview)
        {
            // A preview uses the whole page bounds unchanged.
            if (preview) return (RectangleF)e.PageBounds;
            // The printable area in hundredths of an inch, the input TranslateBounds expects. A
            // printer that reports none (Mono) gives the whole page.
            RectangleF ret = e.PageSettings.PrintableArea;
            if (ret.Width <= 0 || ret.Height <= 0) ret = e.PageBounds;
            // Only the size is kept and the origin is set to (0, 0): a printable area of 820 x
            // 1060 at (15, 20) becomes (0, 0, 820, 1060).
            return new RectangleF(0, 0, ret.Width, ret.Height);
        }
        //Print command
        private void Print_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                //select the unprinted planes
                printSelect = new PrintSelect();
                // PrintSelect sets which outputs to print (side, fuselage sections, top, front,
                // horizontal top) and whether printing is cancelled.
                printSelect.ShowDialog();

                // Cancelling the printer dialog cancels the printing too.
                if (PrintDialogPrint.ShowDialog() != DialogResult.OK)
                    printSelect.cancel = true;

                if (!printSelect.cancel)
                {
                    // Each pass prints one document. doc_PrintPage serves the first flag still
                    // set, in the order side, front sections, vtop, front, htop, and clears it on
                    // that kind's last page, so the loop ends once each chosen kind has been
                    // printed.
                    while ((printSelect.Side == true || printSelect.frontSections == true || printSelect.htop == true || printSelect.vtop == true || printSelect.front == true))
                    {
                        PrintDocument doc = new PrintDocument();
                        doc.PrintPage += new PrintPageEventHandler(this.doc_PrintPage);
                        doc.EndPrint += new PrintEventHandler(this.doc_EndPrint);
                        // The 1-based page counters restart at 1 for each document; doc_PrintPage
                        // advances the one that belongs to the kind it is printing.
                        imaxSide = 1;
                        imaxHTop = 1;
                        i_sectionsPrint = 1;
                        i_maxPrint = 1;

                        // The printer chosen in the dialog is used.
                        doc.PrinterSettings = PrintDialogPrint.PrinterSettings;
                        // Print runs doc_PrintPage for each page until HasMorePages is false, then
                        // doc_EndPrint.
                        doc.Print();                        
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception from the dialogs or from printing ends the loop and is shown in a
                // message box.
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void doc_EndPrint(object sender, PrintEventArgs e)
        {
            // Printing the top or front kind switches mode and redraws DrawArea, so the screen
            // returns to the top view after each document.
            initVTopView();
        }

        //prints one page, triggered by each call to doc.print
        private void doc_PrintPage(object sender, PrintPageEventArgs e)
        {
            int i, j;
            double h;
            int nb_pagesSide, nb_pagesHTop;

            // Page units follow the project units; the side, sections and horizontal-top branches
            // draw at scale 1.0 in these units.
            if (prefs.units == Prefs.unitType.millimeters)
            {
                e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            }
            else
            {
                e.Graphics.PageUnit = GraphicsUnit.Inch;
            }


            // Printable size from GetRealPageBounds, converted from hundredths of an inch to the
            // page unit.
            RectangleF rectPageBounds = GetRealPageBounds(e, false);
            rectPageBounds = TranslateBounds(e.Graphics, Rectangle.Truncate(rectPageBounds));

            // After TranslateBounds these are the printable width and height in page units.
            float pageWidth = rectPageBounds.Width;
            float pageHeight = rectPageBounds.Height;

#region Print side ortho

            if (printSelect.Side)
            {
                // Pages needed to cover the fuselage length: with a length of 500 and a page width
                // of 190, 500 / 190 truncates to 2, and adding 1 gives 3 pages. An exact multiple
                // still gets one extra page.
                nb_pagesSide = (int)(Fuselage.lengthPoint / pageWidth) + 1;
                if (imaxSide <= nb_pagesSide)
                {
                    // Page i is shifted left by (i - 1) page widths, so page 2 shows the stretch
                    // from 190 to 380. All four parts use the same offsets so that they line up.
                    Fuselage.printSide(e, 1.0f, -(imaxSide - 1) * pageWidth, pageHeight + Fuselage.minElevationPoint());
                    Plane.WingA[1].computeSidePoints(1.0f, -(imaxSide - 1) * pageWidth, pageHeight + Fuselage.minElevationPoint());
                    Plane.WingA[1].printSide(e);
                    Plane.Stab.computeSidePoints(1.0f, -(imaxSide - 1) * pageWidth, pageHeight + Fuselage.minElevationPoint());
                    Plane.Stab.printSide(e);
                    Plane.Rudder.printSide(e, 1.0f, -(imaxSide - 1) * pageWidth, pageHeight + Fuselage.minElevationPoint());

                    // HasMorePages makes the same document ask for the next side page; on the last
                    // page the Side flag drops and the next pass of Print_Click moves on.
                    if (imaxSide == nb_pagesSide)
                        e.HasMorePages = false;
                    else
                        e.HasMorePages = true;
                    printSelect.Side = e.HasMorePages;
                    imaxSide++;
                }
                else
                {
                    // A counter already past the page count ends the side output without drawing.
                    printSelect.Side = false;
                    e.HasMorePages = false;
                }
            }
#endregion

#region Print fuselage sections front view

            else if (printSelect.frontSections)
            {
                // h is the middle of the fuselage's elevation range; adding half the page height
                // puts each section's centre on the page's centre.
                h = (Fuselage.minElevationPoint() + Fuselage.maxElevationPoint()) / 2.0f;
                if (i_sectionsPrint <= Fuselage.nb_sections)
                {
                    // A cross through the page centre marks where each section sits, one section
                    // per page.
                    Pen cross = new Pen(Color.Black, 0.5F);
                    e.Graphics.DrawLine(cross, pageWidth / 2, 0, pageWidth / 2, pageHeight);
                    e.Graphics.DrawLine(cross, 0, pageHeight / 2, pageWidth, pageHeight / 2);
                    cross.Dispose();

                    Fuselage.printFront(e, i_sectionsPrint, 1.0f, pageWidth / 2, h + pageHeight / 2);

                    // Sections are numbered 1 to nb_sections; with nb_sections at 0 the else
                    // branch ends this output at once.
                    if (i_sectionsPrint == Fuselage.nb_sections)
                        e.HasMorePages = false;
                    else e.HasMorePages = true;

                    printSelect.frontSections = e.HasMorePages;
                    i_sectionsPrint++;
                }
                else
                {
                    printSelect.frontSections = false;
                    e.HasMorePages = false;
                }
            }
#endregion

#region Print VTop
            else if (printSelect.vtop)
            {
                // The top view is set up on screen so zoom and xoff are those of the screen view,
                // and r scales them to the page: a page width of 190 over a 950-pixel area gives r
                // = 0.2. This kind prints on a single page.
                this.mode = RC_CAD.Modes.vtop;
                this.initDrawArea();
                this.r = pageWidth / DrawArea.ClientRectangle.Width;

                //fuselage
                Fuselage.printVTop(e, this.zoom * r, this.xoff * r, 0);
                MainWing.printVTop(e, this.zoom * r, this.xoff * r, 0);
                Plane.Stab.printVTop(e, this.zoom * r, this.xoff * r, 0);
                e.HasMorePages = false;
                printSelect.vtop = false;
            }
#endregion

#region Print front
            else if (printSelect.front)
            {
                // Scaled like the top view, but every section of every fuselage is drawn;
                // Fuselage.sel_fus is left on the last fuselage afterwards.
                this.mode = RC_CAD.Modes.front;
                this.initDrawArea();
                this.r = pageWidth / DrawArea.ClientRectangle.Width;
                for (j = 1; j <= Fuselage.nb_fus; j++)
                {
                    Fuselage.sel_fus = j;
                    for (i = 1; i <= Fuselage.nb_sections; i++)
                    {
                        Fuselage.printFront(e, i, this.zoom * r, this.xoff * r, this.yoff * r);
                    }
                }

                MainWing.printFront(e, this.zoom * r, this.xoff * r, this.yoff * r);
                Plane.Stab.printFront(e, this.zoom * r, this.xoff * r, this.yoff * r);
                Plane.Rudder.printFront(e, this.zoom * r, this.xoff * r, this.yoff * r);
                e.HasMorePages = false;
                printSelect.front = false;
            }
#endregion

#region Print top

            else if (printSelect.htop)
            {
                // Horizontal-top pages are counted and shifted like the side pages, with the
                // drawing centred at half the page height; only the fuselage is printed.
                nb_pagesHTop = (int)(Fuselage.lengthPoint / pageWidth) + 1;
                if (i_maxPrint <= nb_pagesHTop)
                {
                    Fuselage.printHTop(e, 1.0f, -(i_maxPrint - 1) * pageWidth, pageHeight / 2);

                    if (i_maxPrint == nb_pagesHTop)
                    {
                        e.HasMorePages = false;
                        printSelect.htop = false;
                    }
                    else
                    {
                        e.HasMorePages = true;
                        printSelect.htop = true;
                    }
                    i_maxPrint++;
                }
                else
                {
                    printSelect.htop = false;
                    e.HasMorePages = false;
                }
            }
            #endregion
            else
                e.HasMorePages = false;
        }

        //Palette Command
        private void Palette_Click(System.Object sender, System.EventArgs e)
        {
            RGB color;
            // The dialog opens on the colour of the active tab's part, and Color.FromArgb throws
            // if a component is outside 0 to 255. On any other tab the dialog keeps its last
            // colour and the choice is not stored.
            switch (this.Parameters.SelectedIndex)
            {
                case (int)TabName.tFuselage:
                    CommonDialogColor.Color = Color.FromArgb((int)Fuselage.color.r, (int)Fuselage.color.g, (int)Fuselage.color.b);
                    break;

                case (int)TabName.tWing:
                    CommonDialogColor.Color = Color.FromArgb((int)Plane.WingA[MainWing.sel_part].color.r, (int)Plane.WingA[MainWing.sel_part].color.g, (int)Plane.WingA[MainWing.sel_part].color.b);
                    break;

                case (int)TabName.tStab:
                    CommonDialogColor.Color = Color.FromArgb((int)Plane.Stab.color.r, (int)Plane.Stab.color.g, (int)Plane.Stab.color.b);
                    break;

                case (int)TabName.tRudder:
                    CommonDialogColor.Color = Color.FromArgb((int)Plane.Rudder.color.r, (int)Plane.Rudder.color.g, (int)Plane.Rudder.color.b);
                    break;
            }
            // When the dialog is cancelled the part keeps its colour.
            if (CommonDialogColor.ShowDialog() != DialogResult.OK)
                return;
            // The chosen colour is copied into an RGB value and stored on the same part that the
            // first switch picked.
            color.b = CommonDialogColor.Color.B;
            color.g = CommonDialogColor.Color.G;
            color.r = CommonDialogColor.Color.R;

            switch (this.Parameters.SelectedIndex)
            {
                case (int)TabName.tFuselage:
                    Fuselage.color = color;
                    break;

                case (int)TabName.tWing:
                    Plane.WingA[MainWing.sel_part].color = color;
                    break;

                case (int)TabName.tStab:
                    Plane.Stab.color = color;
                    break;

                case (int)TabName.tRudder:
                    Plane.Rudder.color = color;
                    break;
            }
            Rendering.renderPlane(true);
        }

        //Opengl Rendering Command
        private void Render_Click(System.Object sender, System.EventArgs e)
        {
            // The model is rebuilt before the 3-D view is drawn. The Render check mark flips
            // afterwards, and refreshDrawingArea renders again only while it is checked.
            Plane.create();
            Rendering.renderPlane(true);
            this.Render.Checked = !this.Render.Checked;
        }

        private void Side_Click(System.Object sender, System.EventArgs e)
        {
            // Each view command checks its own button through its init method and unchecks the
            // other three; the side view switches to the fuselage tab.
            this.Parameters.SelectedIndex = (int)TabName.tFuselage;
            this.Front.Checked = false;
            this.HTop.Checked = false;
            this.VTop.Checked = false;
            this.initSideView();
        }

        private void Front_Click(Object sender, EventArgs e)
        {
            // The front and top views switch to the wing tab.
            this.Parameters.SelectedIndex = (int)TabName.tWing;
            this.Side.Checked = false;
            this.HTop.Checked = false;
            this.VTop.Checked = false;
            this.initFrontView();
        }

        private void VTop_Click(Object sender, EventArgs e)
        {
            this.Parameters.SelectedIndex = (int)TabName.tWing;
            this.Front.Checked = false;
            this.Side.Checked = false;
            this.HTop.Checked = false;
            this.initVTopView();
        }

        private void HTop_Click(Object sender, EventArgs e)
        {
            // The horizontal-top view leaves the selected tab as it is.
            this.Front.Checked = false;
            this.Side.Checked = false;
            this.VTop.Checked = false;
            this.initHTopView();
        }

        //General Preferences command
        private void PrefsButton_Click(System.Object sender, System.EventArgs e)
        {
            // After the preferences dialog closes, all panels are rewritten so they show its
            // changes, and the view returns to the top view.
            this.prefs.ShowDialog();
            this.updateWingInterface();
            this.updateStabInterface();
            this.updateFuselageInterface();
            this.updateRudderInterface();
            this.updateServosInterface();
            this.initVTopView();
        }
        //Object list manager command
        private void Manager_Click(System.Object sender, System.EventArgs e)
        {
            this.objectList.ShowDialog();
        }

        //Toggle control surfaces flying animation
        private void FlyingPreview_Click(System.Object sender, System.EventArgs e)
        {
            // Starts Flying.simul when the animation is off; otherwise it only clears
            // Flying.enabled.
            if (!Flying.enabled)
            {
                Flying.simul();
            }
            else
                Flying.enabled = false;
        }


        //Shows help document
        private void Help_Click(System.Object sender, System.EventArgs e)
        {
            // The help file is expected in the application folder. It is handed to the desktop's
            // opener by name, as Mono's shell execution stops before reaching it.
            Process.Start("xdg-open", "\"" + Application.StartupPath + "/RCCAD.chm\"");
        }

        //Delete background image
        private void ClearBitmap_Click(System.Object sender, System.EventArgs e)
        {
            // Only the current view's picture flag is cleared, and it is cleared before the redraw
            // so that initDrawArea skips the picture. The picture tools are then disabled and the
            // zoom lock released.
            this.pictureLoaded[(int)mode] = false;
            this.refreshDrawingArea();
            this.MoveBitmap.Enabled = false;
            this.SizeBitmap.Enabled = false;
            this.ClearBitmap.Enabled = false;
            this.LockZoom.Enabled = false;
            this.LockZoom.Checked = false;
        }
        //---------------------------------------------------------------
        //              computings and drawings
        //---------------------------------------------------------------
        public void refreshDrawingArea()
        {
            // Redraws the 2-D view for the current mode; a mode outside the four cases redraws
            // nothing.
            switch (this.mode)
            {
                case RC_CAD.Modes.Side:
                    this.initSideView();
                    break;

                case RC_CAD.Modes.front:
                    this.initFrontView();
                    break;

                case RC_CAD.Modes.vtop:
                    this.initVTopView();
                    break;

                case RC_CAD.Modes.htop:
                    this.initHTopView();
                    break;
            }
            // The 3-D render is refreshed only while the Render item is checked.
            if (this.Render.Checked)
            {
                Rendering.renderPlane(true);
            }
        }
        /// <summary>
        /// open the VTop view
        /// </summary>
        public void initVTopView()
        {
            try
            {
                // Shift and Ctrl state is reset on entry, as in the other view inits.
                shiftkey = false;
                ctrlkey = false;
                this.VTop.Checked = true;
                // Horizontal top cannot be chosen from this view, and insert/remove is disabled at
                // the end.
                this.HTop.Enabled = false;
                mode = RC_CAD.Modes.vtop;
                this.initDrawArea();
                // The wing is drawn with its out selection and the stab as a whole; the fuselage
                // and rudder compute their points for the current zoom and offsets before drawing.
                MainWing.drawVTop(zoom, xoff, yoff, SymWingSections.WingSelect.@out);
                Plane.Stab.drawVTop(zoom, xoff, yoff, -1, -1, -1, -1, SymWingSections.WingSelect.whole);
                Fuselage.computeVTopPoints(zoom, xoff, yoff);
                Fuselage.drawVTop(MeshSections.MeshSelect.@out);
                Plane.Rudder.computeVTopPoints(zoom, xoff, yoff);
                Plane.Rudder.drawVTop();
                this.InsRem.Enabled = false;
            }
            catch (System.Exception ex)
            {
                // Drawing errors are shown in a message box, and the view is left as far as it
                // got.
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void initHTopView()
        {
            try
            {
                this.FuselageVTopFrame.Visible = false;
                shiftkey = false;
                ctrlkey = false;
                this.HTop.Enabled = true;
                this.HTop.Checked = true;
                mode = RC_CAD.Modes.htop;
                // The horizontal-top view shows only the width smoothing command; the side view
                // shows the top and bottom ones instead.
                SmoothTopCommand.Visible = false;
                SmoothDownCommand.Visible = false;
                SmoothWidthCommand.Visible = true;
                this.initDrawArea();

                // The equipment tab draws the fuselage in blue, the same choice the side view
                // makes.
                if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
                {
                    Fuselage.drawHTop(zoom, xoff, yoff, -1, MeshSections.MeshSelect.blue);
                }
                else
                {
                    Fuselage.drawHTop(zoom, xoff, yoff, -1, MeshSections.MeshSelect.whole_section);
                }

                // Equipment is drawn here on every tab, unlike in the side view, followed by the
                // first wing and the stab.
                Equipment.drawHTop(zoom, xoff, yoff);
                Plane.WingA[1].computeHTopPoints(zoom, xoff, yoff);
                Plane.WingA[1].drawHTop();
                Plane.Stab.computeHTopPoints(zoom, xoff, yoff);
                Plane.Stab.drawHTop();
                this.InsRem.Enabled = true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Unlike the two top-view inits, this method catches no exceptions, so they reach the
        /// caller.
        /// </summary>
        public void initSideView()
        {
            this.FuselageVTopFrame.Visible = false;
            shiftkey = false;
            ctrlkey = false;
            this.Side.Checked = true;
            this.HTop.Enabled = true;
            SmoothTopCommand.Visible = true;
            SmoothDownCommand.Visible = true;
            SmoothWidthCommand.Visible = false;
            mode = RC_CAD.Modes.Side;
            this.initDrawArea();

            // With the equipment tab the equipment is drawn and the fuselage and rudder are shown in
            // blue. Otherwise whole sections are drawn and insert/remove is enabled.
            if (this.Parameters.SelectedIndex == (int)TabName.tEquipment)
            {
                Equipment.drawSide(zoom, xoff, yoff);
                Fuselage.drawSide(zoom, xoff, yoff, -1, MeshSections.MeshSelect.blue);
                Plane.Rudder.drawSide(zoom, xoff, yoff, -1, -1, -1, -1, VertWingSection.RudderSelect.blue);
            }
            else
            {
                Fuselage.drawSide(zoom, xoff, yoff, -1, MeshSections.MeshSelect.whole_section);
                Plane.Rudder.drawSide(zoom, xoff, yoff, -1, -1, -1, -1, VertWingSection.RudderSelect.whole);
                this.InsRem.Enabled = true;
            }

            // The first wing and the stab compute their side points for the current zoom and
            // offsets before drawing, whichever tab is selected.
            Plane.WingA[1].computeSidePoints(zoom, xoff, yoff);
            Plane.WingA[1].drawSide(zoom, xoff, yoff);
            Plane.Stab.computeSidePoints(zoom, xoff, yoff);
            Plane.Stab.drawSide(zoom, xoff, yoff);
        }

        /// <summary>
        /// Each view init calls this first: it clears DrawArea to white, paints the mode's
        /// background picture and, unless LockZoom is checked, resets size, zoom and offsets for
        /// the mode.
        /// </summary>
        public void initDrawArea()
        {
            Graphics g = DrawArea.CreateGraphics();
            g.Clear(Color.White);
            g.Dispose();
            // The background picture is drawn first so the parts are painted over it. The picture
            // file is read from disk on every redraw and released after drawing.
            if (pictureLoaded[(int)mode] == true)
            {
                Graphics n = DrawArea.CreateGraphics();
                using (Image picture = Image.FromFile(pictureName[(int)mode]))
                    n.DrawImage(picture, (float)pictureLocation[(int)mode].x, (float)pictureLocation[(int)mode].y, (float)pictureSize[(int)mode].x, (float)pictureSize[(int)mode].y);
                n.Dispose();
            }

            // With LockZoom checked, the current size, zoom and offsets are kept.
            if (!this.LockZoom.Checked)
            {
                // zoom restarts at 0.2 and the area fills the screen's working area. With a
                // working width of 1920 and DrawArea.Left at 200, the width is 1920 - 200 - 10 =
                // 1710 and xoff is 1710 / 2 = 855; an odd width such as 1711 also gives 855 by
                // integer division.
                zoom = 0.2;
                DrawArea.Width = Screen.PrimaryScreen.WorkingArea.Width - DrawArea.Left - 10;
                DrawArea.Height = Screen.PrimaryScreen.WorkingArea.Height / 2 - Bar.Height;
                xoff = DrawArea.Width / 2;

                // Plane's zoom routine for the mode gets the new width and height together with
                // zoom and yoff; the side and horizontal-top routines also take xoff.
                switch (this.mode)
                {
                    case RC_CAD.Modes.vtop:
                        Plane.zoomVTopGet(DrawArea.Width, DrawArea.Height, zoom, yoff);
                        break;

                    case RC_CAD.Modes.front:
                        Plane.zoomFrontGet(DrawArea.Width, DrawArea.Height, zoom, yoff);
                        break;

                    case RC_CAD.Modes.Side:
                        Plane.zoomSideGet(DrawArea.Width, DrawArea.Height, zoom, xoff, yoff);
                        break;

                    case RC_CAD.Modes.htop:
                        Plane.zoomHtopGet(DrawArea.Width, DrawArea.Height, zoom, xoff, yoff);
                        break;
                }
            }

        }

        public void initFrontView()
        {
            this.FuselageVTopFrame.Visible = false;
            shiftkey = false;
            ctrlkey = false;
            this.Front.Checked = true;
            // As in the top view, horizontal top is disabled and insert/remove is turned off at
            // the end.
            this.HTop.Enabled = false;
            mode = RC_CAD.Modes.front;
            this.initDrawArea();

            // The rudder is drawn with its out selection, after the fuselage and rudder compute
            // their front points.
            MainWing.drawFront(zoom, xoff, yoff);
            Plane.Stab.drawFront(zoom, xoff, yoff, -1, -1, -1, -1);
            Fuselage.computeFrontPoints(zoom, xoff, yoff);
            Fuselage.drawFront(zoom, xoff, yoff);
            Plane.Rudder.computeFrontPoints(zoom, xoff, yoff);
            Plane.Rudder.drawFront(RcCADcs.VertWingSection.RudderSelect.@out);
            this.InsRem.Enabled = false;
        }

        //Updates the main wing parameters in the interface
        public void updateWingInterface()
        {
            // Lengths, elevations, positions, span and shift go through Formatter; the two
            // thickness values use plain ToString.
            this.LengthEText.Text = Formatter(MainWing.getLength2());
            this.LengthBText.Text = Formatter(MainWing.getLength1());
            this.ElevationEText.Text = Formatter(MainWing.getElevation2());
            this.ElevationBText.Text = Formatter(MainWing.getElevation1());
            this.PosEText.Text = Formatter(MainWing.getPos2());
            this.PosBText.Text = Formatter(MainWing.getPos1());
            this.ThicknessEText.Text = MainWing.getThickness2().ToString();
            this.ThicknessBText.Text = MainWing.getThickness1().ToString();
            // The span field adds the shift and doubles the result: span 600 and shift 50 give
            // 1300.
            this.SpanText.Text = Formatter((MainWing.getSpan() + MainWing.getShift()) * 2);
            this.ShiftText.Text = Formatter(MainWing.getShift());
            // A user can only scroll up to Maximum - LargeChange + 1, so this makes nb_pan the
            // highest value the user can reach: 3 panels with LargeChange 10 give Maximum 12,
            // reachable up to 3.
            this.IndexWingsScroll.Maximum = MainWing.nb_pan + IndexWingsScroll.LargeChange - 1;
            // Value must lie between Minimum and Maximum or the scroll bar throws, so sel_part has
            // to be a valid panel index here.
            this.IndexWingsScroll.Value = MainWing.sel_part;
            // Setting Value raises no Scroll, so the panel number is shown here.
            this.IdWingLabel.Text = MainWing.sel_part + "";
        }

        private void IndexWingsScrollChange(int value)
        {
            // Selects the panel and rewrites the panel fields; the rewrite sets the scroll bar
            // Value back to the same panel.
            MainWing.sel_part = value;
            this.IdWingLabel.Text = MainWing.sel_part + "";
            this.updateWingInterface();
        }

        private void IndexWingsScroll_Scroll(System.Object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // NewValue is the position the scroll bar is moving to.
            IndexWingsScrollChange(e.NewValue);
        }

        private void LengthBText_KeyUp(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            double length;
            // Text that does not parse in the current culture's number format leaves the length
            // unchanged, but the view is still redrawn.
            if (double.TryParse(this.LengthBText.Text, out length))
                MainWing.setLength1(length);
            this.refreshDrawingArea();
        }

        private void LengthEText_KeyUp(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            double length;
            // Same handling as LengthBText_KeyUp, for the other length.
            if (double.TryParse(this.LengthEText.Text, out length))
                MainWing.setLength2(length);
            this.refreshDrawingArea();
        }

        private void IndexWingMinusButton_Click(System.Object sender, System.EventArgs e)
        {
            // At least one panel is kept: the highest-numbered panel is dropped and the new last
            // panel is selected.
            if (MainWing.nb_pan > 1)
            {
                MainWing.nb_pan--;
                // Maximum is lowered before Value is set, and the new Value nb_pan stays within
                // range.
                this.IndexWingsScroll.Maximum = MainWing.nb_pan + IndexWingsScroll.LargeChange - 1;
                this.IndexWingsScroll.Value = MainWing.nb_pan;
                this.IndexWingsScrollChange(IndexWingsScroll.Value);
            }
            this.refreshDrawingArea();
        }

        private void IndexWingPlusButton_Click(System.Object sender, System.EventArgs e)
        {
            // The count is raised and initNewPart runs, then Maximum is raised before Value, so
            // the new last panel can be selected and shown.
            MainWing.nb_pan++;
            MainWing.initNewPart();
            this.IndexWingsScroll.Maximum = MainWing.nb_pan + IndexWingsScroll.LargeChange - 1;
            this.IndexWingsScroll.Value = MainWing.nb_pan;
            this.IndexWingsScrollChange(IndexWingsScroll.Value);
            this.refreshDrawingArea();
        }
    }

}
