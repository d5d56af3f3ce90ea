/*
 * Holds two forms. Bitmap is a fixed dialog with a progress bar and a picture box, and its methods
 * load an image file and write it back as JPEG. frmSplash is the start-up screen, and its Load
 * handler starts the program: it shows the assembly version, checks the screen font height, and
 * builds the main RC_CAD window with a Prefs and a DemoMessage screen. It then runs that window's
 * init, reads the preferences and runs the demo check, showing any exception in a message box. Any
 * key press closes the splash screen.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace RcCADcs
{
    /// <summary>
    /// Fixed-size dialog with no maximize or minimize box; both controls are public so callers can
    /// drive them directly.
    /// </summary>
    public class Bitmap : System.Windows.Forms.Form
    {

    #region " Windows Form Designer generated code "

        private System.ComponentModel.IContainer components;
        
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.
        //Do not modify it using the code editor.

        [System.Diagnostics.DebuggerStepThrough()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        public System.Windows.Forms.ProgressBar ProgressBar1;
        public System.Windows.Forms.PictureBox pictureBox1;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Bitmap));
            this.ProgressBar1 = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.Location = new System.Drawing.Point(13, 348);
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(487, 23);
            this.ProgressBar1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(13, 13);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(487, 329);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // Bitmap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 383);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ProgressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Bitmap";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Loading Bitmap...";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

    #endregion

        public Bitmap()
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();

            //Add any initialization after the InitializeComponent() call
        }

        /// <summary>
        /// Returns the file name written, or "" when tex is empty; tex must not be null. dirout and
        /// the name are joined with the platform's separator.
        /// </summary>
        public String convertJPG(String tex, String titlename, String dirout, Boolean rot)
        {            
            // Stays empty when tex is empty, which lets callers tell that nothing was written.
            String tmpname = "";

            if (!tex.Equals(""))
            {
                // tex is a full image path. The second argument asks GDI+ to apply any
                // colour-management data in the file. A missing or unreadable file throws here.
                System.Drawing.Image image = System.Drawing.Image.FromFile(tex, true);

                // Turns the image 270 degrees and mirrors it horizontally, which swaps its width
                // and height; rot true keeps the image as loaded.
                if (!rot)
                    image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);

                int resultWidth = image.Width;
                int resultHeight = image.Height;

                double power_of_twoX = System.Math.Log(resultWidth) / System.Math.Log(2);
                if ((int)power_of_twoX != power_of_twoX)
                    resultWidth = (int)(System.Math.Pow(2, System.Math.Round(power_of_twoX)));

                double power_of_twoY = System.Math.Log(resultHeight) / System.Math.Log(2);
                if ((int)power_of_twoY != power_of_twoY)
                    resultHeight = (int)(System.Math.Pow(2, System.Math.Round(power_of_twoY)));

                // Replaces the last three characters with jpg, so wing.bmp becomes wing.jpg. A
                // name shorter than three characters makes Substring throw.
                tmpname = titlename.Substring(0, titlename.Length - 3) + "jpg";

                System.Drawing.Imaging.ImageFormat frmt = System.Drawing.Imaging.ImageFormat.Jpeg;
                // Path.Combine joins the folder and the name; the data is JPEG whatever the source
                // format was.
                image.Save(Path.Combine(dirout, tmpname), frmt);
                // Releases the lock that Image.FromFile holds on the source file.
                image.Dispose();
            }
            return tmpname;
        }

        /// <summary>
        /// Writes JPEG into dirout under titlename, without rotating. Nothing is written when tex is
        /// empty.
        /// </summary>
        public void saveTarget(String tex, String titlename, String dirout)
        {
            if (!tex.Equals(""))
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(tex, true);

                int resultWidth = image.Width;
                int resultHeight = image.Height;

                double power_of_twoX = System.Math.Log(resultWidth) / System.Math.Log(2);
                if ((int)power_of_twoX != power_of_twoX)
                    resultWidth = (int)(System.Math.Pow(2, System.Math.Round(power_of_twoX)));

                double power_of_twoY = System.Math.Log(resultHeight) / System.Math.Log(2);
                if ((int)power_of_twoY != power_of_twoY)
                    resultHeight = (int)(System.Math.Pow(2, System.Math.Round(power_of_twoY)));

                System.Drawing.Imaging.ImageFormat frmt = System.Drawing.Imaging.ImageFormat.Jpeg;
                // titlename is used as given, so the file keeps whatever extension the caller
                // passed even though the data is JPEG.
                image.Save(Path.Combine(dirout, titlename), frmt);
                image.Dispose();
            }
        }
    }
}

// splash screen
namespace RcCADcs
{
    /// <summary>
    /// Shown without a control box, an icon or a taskbar entry. Its Load handler creates the main
    /// window, so this form has to be loaded first.
    /// </summary>
    public class frmSplash : System.Windows.Forms.Form
    {

#region " Windows Form Designer generated code "

        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.
        //Do not modify it using the code editor.

        [System.Diagnostics.DebuggerStepThrough()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        public System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.PictureBox Image1;
        public System.Windows.Forms.Label lblCopyright;
        public System.Windows.Forms.Label lblPlatform;
        public System.Windows.Forms.Label Label1;
        public System.Windows.Forms.Label lblVersion;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplash));
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.Image1 = new System.Windows.Forms.PictureBox();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblPlatform = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.Image1)).BeginInit();
            this.SuspendLayout();
            // 
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Location = new System.Drawing.Point(34, 108);
            this.Frame1.Name = "Frame1";
            this.Frame1.Padding = new System.Windows.Forms.Padding(0);
            this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame1.Size = new System.Drawing.Size(91, 57);
            this.Frame1.TabIndex = 9;
            this.Frame1.TabStop = false;
            // 
            // Image1
            // 
            this.Image1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Image1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Image1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Image1.Image = ((System.Drawing.Image)(resources.GetObject("Image1.Image")));
            this.Image1.Location = new System.Drawing.Point(12, 3);
            this.Image1.Name = "Image1";
            this.Image1.Size = new System.Drawing.Size(511, 343);
            this.Image1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.Image1.TabIndex = 11;
            this.Image1.TabStop = false;
            // 
            // lblCopyright
            // 
            this.lblCopyright.BackColor = System.Drawing.SystemColors.Control;
            this.lblCopyright.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCopyright.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCopyright.Location = new System.Drawing.Point(356, 349);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblCopyright.Size = new System.Drawing.Size(165, 17);
            this.lblCopyright.TabIndex = 13;
            this.lblCopyright.Text = "Copyright 1998-2011";
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblPlatform
            // 
            this.lblPlatform.AutoSize = true;
            this.lblPlatform.BackColor = System.Drawing.SystemColors.Control;
            this.lblPlatform.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblPlatform.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPlatform.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPlatform.Location = new System.Drawing.Point(12, 349);
            this.lblPlatform.Name = "lblPlatform";
            this.lblPlatform.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblPlatform.Size = new System.Drawing.Size(169, 14);
            this.lblPlatform.TabIndex = 15;
            this.lblPlatform.Text = "Windows XP/Vista/Windows 7";
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Location = new System.Drawing.Point(426, 364);
            this.Label1.Name = "Label1";
            this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label1.Size = new System.Drawing.Size(95, 17);
            this.Label1.TabIndex = 12;
            this.Label1.Text = "www.plane-designer.example";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.BackColor = System.Drawing.SystemColors.Control;
            this.lblVersion.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblVersion.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblVersion.Location = new System.Drawing.Point(12, 364);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblVersion.Size = new System.Drawing.Size(94, 19);
            this.lblVersion.TabIndex = 14;
            this.lblVersion.Text = "Version 3.0";
            // 
            // frmSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(534, 394);
            this.ControlBox = false;
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblPlatform);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.Image1);
            this.Controls.Add(this.Frame1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmSplash";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmSplash_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmSplash_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.Image1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

#endregion

        public string demostate;
        /// <summary>
        /// Set in frmSplash_Load from smallFontsMode: true unless the screen font is taller than 16
        /// units.
        /// </summary>
        public Boolean smallFontsVariable;
        public Boolean smallFontsChecked;
        /// <summary>
        /// The main window, created in frmSplash_Load with this form passed in; null until Load has
        /// run.
        /// </summary>
        public RC_CAD main;

        private const short MM_TEXT = 1; // 1 logical unit is mapped to 1 device pixel, positive x is to the right, and positive y is down.

        public frmSplash()
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();

            //Add any initialization after the InitializeComponent() call            
        }

        /// <summary>
        /// Any key closes the splash screen.
        /// </summary>
        private void frmSplash_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Scales a control's position and size by kx across and ky down, truncating each to an
        /// int: Left 100 with kx 1.25 becomes 125, and Width 95 with kx 1.1 becomes 104.
        /// </summary>
        private void resize(double kx, double ky, Control ctl)
        {
            ctl.Left = (int)(ctl.Left * kx);
            ctl.Top = (int)(ctl.Top * ky);
            ctl.Width = (int)(ctl.Width * kx);
            ctl.Height = (int)(ctl.Height * ky);
        }

        /// <summary>
        /// Appends s as one line to logs.txt in the current working directory, creating the file if
        /// it is absent. Closing the writer flushes the line.
        /// </summary>
        public void monitorLoad(String s)
        {
            string TempLogFilePath = "logs.txt";

            FileStream TempLog;
            StreamWriter TempWriter;

            TempLog = File.Open(TempLogFilePath, FileMode.Append);
            TempWriter = new StreamWriter(TempLog);
            TempWriter.WriteLine(s);
            TempWriter.Close();
            TempLog.Close(); 
        }
        
        /// <summary>
        /// Everything runs inside one try, so a failure at any step skips all the later steps and
        /// only shows its message.
        /// </summary>
        private void frmSplash_Load(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Deletes any log.txt left in the working directory.
                if (System.IO.File.Exists("log.txt"))
                    System.IO.File.Delete("log.txt");

                // Refresh and DoEvents paint the splash image now, before the slower steps below
                // hold up the message loop.
                Image1.Refresh();
                Application.DoEvents();
                
                smallFontsVariable = smallFontsMode();                                                

                // Builds Major.Minor.Revision and leaves out the build number, so version a.b.c.d
                // is shown as Version a.b.d.
                Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                String runningVer = "Version " + ver.Major + "." + ver.Minor + "." + ver.Revision;
                lblVersion.Text = runningVer;

                // Shown here, inside Load, so that it is visible while the main window is built.
                this.Show();

                // create the objects
                Prefs prefsScreen = new Prefs();
                DemoMessage demoScreen = new DemoMessage();                
                // The main window receives this splash form and both helper screens. Then, in
                // order, main.init runs, the tab named tWing is selected, the preferences screen
                // is hidden, the preferences are read and the demo check runs.
                main = new RC_CAD(this, prefsScreen, demoScreen);

                // init
                main.init();

                // choice for the combo
                main.Parameters.SelectedIndex = (int)RC_CAD.TabName.tWing;

                // hide the Preferences screen
                prefsScreen.Visible = false;

                // read the preferences                
                prefsScreen.readAll();

                // demo check
                demoScreen.checkItForOpen();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }        

        /// <summary>
        /// Returns false only when tmHeight exceeds 16. smallFonts is set true before the native
        /// calls, so a later exception, such as a missing prefs.txt, keeps the value reached so far
        /// and only shows an error box.
        /// </summary>
        public Boolean smallFontsMode()
        {
            Boolean smallFonts = false;

            try
            {
                IntPtr hDCScreen, hWnd;

                int previousMapMode;

                TEXTMETRIC tm;
                tm = new TEXTMETRIC();

                smallFonts = true;

                // Reads the metrics of the font in the desktop window's DC. MM_TEXT makes one
                // logical unit one pixel, and the second SetMapMode call restores the mode the
                // first one returned before the DC is released.
                hWnd = GetDesktopWindow();
                hDCScreen = GetWindowDC(hWnd);
                previousMapMode = SetMapMode((int)hDCScreen, MM_TEXT);
                GetTextMetrics(hDCScreen, out tm);
                previousMapMode = SetMapMode((int)hDCScreen, previousMapMode);
                ReleaseDC(hWnd, hDCScreen);                

                // Compares only the low 16 bits of tmHeight: a height of 16 pixels still counts as
                // small fonts, and 17 does not.
                if ((short)(tm.tmHeight) > 16)
                    smallFonts = false;

                FileStream fileout;

                // Only checks that prefs.txt in the RcCad folder under the user's application data
                // can be opened; the file is closed at once.
                fileout = File.Open(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RcCad/prefs.txt", FileMode.Open);
                fileout.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
            return smallFonts;
        }

        /// <summary>
        /// Win32 entry points for reading the screen font's metrics.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint wCmd);

        [DllImport("User32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        /// <summary>
        /// CharSet.Unicode binds this to GetTextMetricsW, whose layout the struct below follows.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern Boolean GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int SetMapMode(int hDC, int nMapMode);

        [DllImport("User32.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

        // The layout of gdi32's TEXTMETRICW: eleven 32-bit values, four characters, five bytes.
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TEXTMETRIC
        {
            /// <summary>
            /// Character height in logical units, which are pixels under MM_TEXT; smallFontsMode
            /// reads this field.
            /// </summary>
            public Int32 tmHeight;
            public Int32 tmAscent;
            public Int32 tmDescent;
            public Int32 tmInternalLeading;
            public Int32 tmExternalLeading;
            public Int32 tmAveCharWidth;
            public Int32 tmMaxCharWidth;
            public Int32 tmWeight;
            public Int32 tmOverhang;
            public Int32 tmDigitizedAspectX;
            public Int32 tmDigitizedAspectY;
            public char tmFirstChar;
            public char tmLastChar;
            public char tmDefaultChar;
            public char tmBreakChar;
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        }
    }
}
