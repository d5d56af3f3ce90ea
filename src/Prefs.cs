/*
 * Provides a preferences window for units and display scale, and also holds licence helpers: it
 * reads the C: volume serial through Win32, derives a number from it, and saves settings to a text
 * file under the user's application-data folder. Close runs the unit switch across wing, stab,
 * fuselage, rudder and equipment only when the chosen radio differs from the stored units, then
 * rebuilds the combos, the wing tab and the view before applying the scale. readAll and writeAll
 * exchange four lines in a fixed order. Prefs and DemoMessage each hold a reference to the other
 * that is set from outside, and readAll and ComputeIt use it without checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using RcCADcs.Modules;
using System.Text;

namespace RcCADcs
{
	public class Prefs : System.Windows.Forms.Form
	{
		/// <summary>
		/// Win32 FormatMessage flag values; 256 is also used below as a StringBuilder capacity.
		/// </summary>
		public const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 256;
		public const int FORMAT_MESSAGE_IGNORE_INSERTS = 512;
		public const int FORMAT_MESSAGE_FROM_STRING = 1024;
		public const int FORMAT_MESSAGE_FROM_HMODULE = 2048;
		public const int FORMAT_MESSAGE_FROM_SYSTEM = 4096;
		public const int FORMAT_MESSAGE_ARGUMENT_ARRAY = 8192;
		public const int FORMAT_MESSAGE_MAX_WIDTH_MASK = 255;
		private const int ib1 = 1;
		private const int ib3 = 4;
		private const int ib31 = 1073741824;
		private const int ib32 = -2147483648;
		public enum unitType
		{
			millimeters, inches
		}
		public unitType units;
		public unitType prev_units;
		/// <summary>
		/// Static, so every Prefs instance shares one flag through DSDD; ComputeIt passes it by ref
		/// to IO_VRML.setdsdd.
		/// </summary>
		public static bool dsdd;
		public string key_entered = "";
		/// <summary>
		/// Separate from DemoMessage's flag, so each form is enlarged at most once per process.
		/// </summary>
		private static bool changed = false;

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.GroupBox Frame1;
		public System.Windows.Forms.RadioButton InchesOption;
		public System.Windows.Forms.RadioButton MillimetersOption;
		public System.Windows.Forms.TextBox ScaleText;
		public System.Windows.Forms.Label SpanLabel;
		public System.Windows.Forms.PictureBox Image1;
		public System.Windows.Forms.Button CloseCommand;
		public System.Windows.Forms.GroupBox Frame3;
		public System.Windows.Forms.Label Label1;
		public System.Windows.Forms.Button CancelCommand;

		public Prefs()
		{
			InitializeComponent();
		}

		public bool DSDD
		{
			get
			{
				return dsdd;
			}
			set
			{
				dsdd = value;
			}
		}
		private RC_CAD main;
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
		private frmSplash splashScreen;
		public frmSplash SplashScreen
		{
			get
			{
				return splashScreen;
			}
			set
			{
				splashScreen = value;
			}
		}
		DemoMessage demoMessage;
		public DemoMessage DemoMessageGetSet
		{
			get
			{
				return demoMessage;
			}
			set
			{
				demoMessage = value;
			}
		}


		public void CloseCommand_Click(System.Object sender, System.EventArgs e)
		{
			// prev_units keeps the value from before this click, so the switch routines run only
			// on a real change; if neither option is checked, units stays as it was.
			prev_units = units;
			if(InchesOption.Checked)
			{
				this.units = unitType.inches;
				if(prev_units != units)
				{
					MainWing.switchToInches();
					Plane.Stab.switchToInches();
					Fuselage.switchToInches();
					Plane.Rudder.switchToInches();
					Equipment.switchToInches();

				}
			}
			else if(MillimetersOption.Checked)
			{
				this.units = unitType.millimeters;
				if(prev_units != units)
				{
					MainWing.switchToMillimeters();
					Plane.Stab.switchToMillimeters();
					Fuselage.switchToMillimeters();
					Plane.Rudder.switchToMillimeters();
					Equipment.switchToMillimeters();
				}
			}
			 
			// From here on, everything runs on every Close, even when the units did not change.
			Fuselage.zoomSectionSet(main.DrawSectionArea.Width, main.DrawSectionArea.Height);			

			Equipment.createServosCombo();
			Equipment.createReceiverCombo();
			Equipment.createAccuCombo();			

			main.Parameters.SelectedIndex = (int)RC_CAD.TabName.tWing;

			main.updateWingInterface();
			main.initVTopView();

			Plane.create();
			Rendering.setUpView(0.0f,0.0f,200f,900f,200);		
			Rendering.renderPlane(true);
			// Applies the factor typed into ScaleText (set by KeyUp) before both are reset to 100
			// and 1.0, so each Close applies it once; for example, typing 150 passes 1.5.
			Plane.rescale(scale_val);
			ScaleText.Text = ""+100;
			scale_val = 1.0;
			// Shown as a dialog, it ends with its result, which also re-enables its owner under Mono.
			if (this.Modal) this.DialogResult = DialogResult.OK; else this.Hide();
		}

		private void CancelCommand_Click(System.Object sender, EventArgs e)
		{
			// Cancel leaves units unchanged, because only Close writes it, and it discards any
			// typed scale.
			this.DialogResult = DialogResult.Cancel;
			ScaleText.Text = ""+100;
			scale_val = 1.0;
		}

		private void Prefs_Load(System.Object sender, System.EventArgs e)
		{
			if(splashScreen.smallFontsVariable && changed != true)
			{
				double ratio_x = 1.23;
				double ratio_y = 1.23;
				this.Width = (int)((this.Width)*ratio_x);
				this.Height = (int)((this.Height)*ratio_y);
				foreach(System.Windows.Forms.Control c in Controls)
				{
					if(c.GetType() != typeof(System.Windows.Forms.PictureBox))
					{
						c.Left = (int)((c.Left)*ratio_x);
						c.Top = (int)((c.Top)*ratio_y);
						c.Width = (int)((c.Width)*ratio_x);
						c.Height = (int)((c.Height)*ratio_y);
					}
				}
				changed = true;
			}
		// The radios reflect the stored units, but ScaleText is not reset here, only scale_val.
		InchesOption.Checked = units == unitType.inches;
		MillimetersOption.Checked = units == unitType.millimeters;
		scale_val = 1.0;
		}
			
		private void  Prefs_Activated(Object sender, System.EventArgs e)
		{
			// Shows twice the sum of getSpan and getShift through the main form's formatter,
			// refreshed each time the window is activated.
			SpanLabel.Text = main.Formatter(2*(MainWing.getSpan()+MainWing.getShift()));
		}

		/// <summary>
		/// Reads the four lines in the order writeAll writes them: demo state, inches flag,
		/// millimetres flag, key. A missing file or a short file ends in the catch and shows a
		/// message box, and the controls read so far keep their new values; the file is closed
		/// either way.
		/// </summary>
		public void readAll()
		{
            FileStream file_rd = null;
            try
            {
                file_rd = File.Open(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RcCad/prefs.txt", FileMode.Open);
                StreamReader reader = new StreamReader(file_rd);

                String line = reader.ReadLine();
                // writeAll always writes "Done" as this first line.
                splashScreen.demostate = line;
                // writeAll writes these flags as bool text ("True"/"False"), which parseVBBool
                // reads back.
                bool boolean_obj = Program.parseVBBool(reader.ReadLine());
                InchesOption.Checked = boolean_obj;
                boolean_obj = Program.parseVBBool(reader.ReadLine());
                MillimetersOption.Checked = boolean_obj;
                line = reader.ReadLine();
                // A key stored as two literal double quotes is read as empty, and any other line
                // is taken as is.
                if (line.Equals("\"\""))
                    demoMessage.KeyText.Text = "";
                else
                    demoMessage.KeyText.Text = line;
            }
            catch (System.Exception Ex)
            {
                MessageBox.Show("Error: " + Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                if (file_rd != null)
                    file_rd.Close();
            }
        }

        /// <summary>
        /// Replaces the file with the four lines readAll expects; the key comes from key_entered,
        /// set by checkItForOpen, not from KeyText. The folder is not created here, and file errors
        /// are not caught.
        /// </summary>
        public void writeAll()
        {
            FileStream file_wr = File.Open(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/RcCad/prefs.txt", FileMode.Create);
            StreamWriter writer = new StreamWriter(file_wr);
            writer.WriteLine("Done");
            writer.WriteLine(InchesOption.Checked);
            writer.WriteLine(MillimetersOption.Checked);
            writer.WriteLine(key_entered);
            writer.Close();
            file_wr.Close(); 
        }

		/// <summary>
		/// The display scale as a fraction, where 1.0 means 100 percent.
		/// </summary>
		private double scale_val = 1.0;

		/// <summary>
		/// Always queries drive C. It returns -1 only when GetVolSerNo throws, after showing a
		/// message box.
		/// </summary>
		public int GetSerial()
		{
			try
			{
				char C = 'C';
				string VolumeLetter = C.ToString();				
				return GetVolSerNo(VolumeLetter);
			}
			catch(System.Exception ex)
			{
				MessageBox.Show("Error: " + ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
				return -1;

			}

		}

		[DllImport("kernel32.dll")]
		public static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, StringBuilder lpBuffer, int nSize, IntPtr va_list);
		[DllImport("Kernel32.dll", SetLastError = true)]
		public static extern bool GetVolumeInformation(string vol, StringBuilder name, int nameSize,
														out uint serialNum, out uint maxNameLen, out uint flags, 
														StringBuilder fileSysName, int fileSysNameSize);

		/// <summary>
		/// Looks up the system text for a Win32 error code in a 256-character buffer; the length
		/// FormatMessage returns is ignored.
		/// </summary>
		public  string WinAPIError(int lLastDLLError)
		{
			string WinAPIError = null;
			StringBuilder sCause = new StringBuilder(FORMAT_MESSAGE_ALLOCATE_BUFFER);
			int lErrLen;
			int lCurError;

			// Get message for the Windows API error code passed in, into sCause's buffer
			lCurError = lLastDLLError;
			lErrLen = FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS,
									IntPtr.Zero, lCurError, 0, sCause, sCause.Capacity, IntPtr.Zero);

			WinAPIError = sCause.ToString();
			return WinAPIError;
		}

		public int GetVolSerNo(string strDriveLetter)
		{
			uint serialNum = 0;
			uint maxNameLen = 0;
			StringBuilder volumeName = new StringBuilder(FORMAT_MESSAGE_ALLOCATE_BUFFER);
			uint flags = 0;
			StringBuilder fileSysName = new StringBuilder(FORMAT_MESSAGE_ALLOCATE_BUFFER);
			// Turns "C" into "C:\", the root path GetVolumeInformation expects.
			strDriveLetter += @":\";
			bool aBool = GetVolumeInformation(strDriveLetter, volumeName, volumeName.Capacity, out serialNum, out maxNameLen, out flags, fileSysName, fileSysName.Capacity);
			int SerialNumber;
			// The unchecked cast makes serials above int.MaxValue negative, and Math.Abs folds
			// them back: 0xFFFFFFFF becomes -1 and then 1. 0x80000000 becomes int.MinValue,
			// Math.Abs throws OverflowException on it, and GetSerial turns that into -1.
			if (aBool )
				SerialNumber = Math.Abs((int)serialNum);
			else
				SerialNumber = 123456789;
			return SerialNumber;
		}

		/// <summary>
		/// Looks for an optical drive with a fixed volume label and shows a prompt if none is
		/// found. VolumeLabel throws IOException for a drive with no disc, and this method does not
		/// catch it.
		/// </summary>
		public bool CheckCDRom()
		{
			int i;
			bool found = false;
			DriveInfo[] allDrives = DriveInfo.GetDrives();   

			for ( i = 0;i <allDrives.Length;i ++)
			{
				if (allDrives[i].DriveType == DriveType.CDRom)
				{
					if (allDrives[i].VolumeLabel.Equals("_RcCad_"))
					{
						found =  true;
						break;
						}

					}
				}
			if (!found)
			{
				MessageBox.Show("Please insert the RcCad CD-ROM");
				
				}
			return found;
		}

		private void ScaleText_KeyUp(Object sender,KeyEventArgs e)
		{
			double scale_percent;
			// Text that does not parse under the current culture leaves the previous scale in
			// place.
			if (!Double.TryParse(ScaleText.Text, out scale_percent))
				return;
			// For example, 150 gives 1.5, and the label shows 1.5 times the full span.
			scale_val = scale_percent/100.0;
			SpanLabel.Text = main.Formatter(scale_val*2*(MainWing.getSpan() + MainWing.getShift()));
			
		}

		public int ComputeIt(long serial)
		{
			long hx =0;
			double aa=0;
			aa = Convert.ToDouble(serial.ToString().Trim());
			// aa lies in [0, 1], so aa*123465*7896 stays below 974,879,641 and the int cast cannot
			// overflow.
			aa = Math.Abs( Math.Cos(aa*Math.Sin(aa)));
			aa*=123465;
			hx=(int)(aa*7896);
			IO_VRML.setdsdd(ref dsdd,hx);
			System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			double aux = 0;
			// Reads the DemoMessage set through DemoMessageGetSet; text that does not parse leaves
			// aux at 0.
			Double.TryParse(demoMessage.KeyText.Text, out aux);
			// Returns the version sum (Major+Minor+Revision, Build left out) when the parsed key
			// equals hx, and 0 otherwise.
			return (hx == aux? 1: 0) * (version.Major + version.Minor + version.Revision);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Prefs));
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.InchesOption = new System.Windows.Forms.RadioButton();
			this.MillimetersOption = new System.Windows.Forms.RadioButton();
			this.ScaleText = new System.Windows.Forms.TextBox();
			this.SpanLabel = new System.Windows.Forms.Label();
			this.Image1 = new System.Windows.Forms.PictureBox();
			this.CloseCommand = new System.Windows.Forms.Button();
			this.Frame3 = new System.Windows.Forms.GroupBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.CancelCommand = new System.Windows.Forms.Button();
			this.Frame1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Image1)).BeginInit();
			this.Frame3.SuspendLayout();
			this.SuspendLayout();
			// 
			// Frame1
			// 
			this.Frame1.BackColor = System.Drawing.SystemColors.Control;
			this.Frame1.Controls.Add(this.InchesOption);
			this.Frame1.Controls.Add(this.MillimetersOption);
			this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame1.Location = new System.Drawing.Point(12, 12);
			this.Frame1.Name = "Frame1";
			this.Frame1.Padding = new System.Windows.Forms.Padding(0);
			this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Frame1.Size = new System.Drawing.Size(93, 101);
			this.Frame1.TabIndex = 6;
			this.Frame1.TabStop = false;
			this.Frame1.Text = "Units";
			// 
			// InchesOption
			// 
			this.InchesOption.BackColor = System.Drawing.SystemColors.Control;
			this.InchesOption.Cursor = System.Windows.Forms.Cursors.Default;
			this.InchesOption.ForeColor = System.Drawing.SystemColors.ControlText;
			this.InchesOption.Location = new System.Drawing.Point(12, 52);
			this.InchesOption.Name = "InchesOption";
			this.InchesOption.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.InchesOption.Size = new System.Drawing.Size(61, 21);
			this.InchesOption.TabIndex = 2;
			this.InchesOption.TabStop = true;
			this.InchesOption.Text = "Inches";
			this.InchesOption.UseVisualStyleBackColor = false;
			// 
			// MillimetersOption
			// 
			this.MillimetersOption.BackColor = System.Drawing.SystemColors.Control;
			this.MillimetersOption.Cursor = System.Windows.Forms.Cursors.Default;
			this.MillimetersOption.ForeColor = System.Drawing.SystemColors.ControlText;
			this.MillimetersOption.Location = new System.Drawing.Point(12, 24);
			this.MillimetersOption.Name = "MillimetersOption";
			this.MillimetersOption.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.MillimetersOption.Size = new System.Drawing.Size(69, 21);
			this.MillimetersOption.TabIndex = 1;
			this.MillimetersOption.TabStop = true;
			this.MillimetersOption.Text = "Millimeters";
			this.MillimetersOption.UseVisualStyleBackColor = false;
			// 
			// ScaleText
			// 
			this.ScaleText.AcceptsReturn = true;
			this.ScaleText.BackColor = System.Drawing.SystemColors.Window;
			this.ScaleText.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.ScaleText.ForeColor = System.Drawing.SystemColors.WindowText;
			this.ScaleText.Location = new System.Drawing.Point(36, 76);
			this.ScaleText.MaxLength = 0;
			this.ScaleText.Name = "ScaleText";
			this.ScaleText.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.ScaleText.Size = new System.Drawing.Size(34, 20);
			this.ScaleText.TabIndex = 6;
			this.ScaleText.Text = "100";
			this.ScaleText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ScaleText_KeyUp);
			// 
			// SpanLabel
			// 
			this.SpanLabel.BackColor = System.Drawing.SystemColors.Control;
			this.SpanLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this.SpanLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.SpanLabel.Location = new System.Drawing.Point(52, 48);
			this.SpanLabel.Name = "SpanLabel";
			this.SpanLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.SpanLabel.Size = new System.Drawing.Size(41, 17);
			this.SpanLabel.TabIndex = 8;
			this.SpanLabel.Text = "Label2";
			// 
			// Image1
			// 
			this.Image1.BackColor = System.Drawing.Color.Transparent;
			this.Image1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Image1.Image = ((System.Drawing.Image)(resources.GetObject("Image1.Image")));
			this.Image1.Location = new System.Drawing.Point(8, 20);
			this.Image1.Name = "Image1";
			this.Image1.Size = new System.Drawing.Size(129, 30);
			this.Image1.TabIndex = 9;
			this.Image1.TabStop = false;
			// 
			// CloseCommand
			// 
			this.CloseCommand.BackColor = System.Drawing.SystemColors.Control;
			this.CloseCommand.Cursor = System.Windows.Forms.Cursors.Default;
			this.CloseCommand.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CloseCommand.Location = new System.Drawing.Point(45, 152);
			this.CloseCommand.Name = "CloseCommand";
			this.CloseCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CloseCommand.Size = new System.Drawing.Size(89, 29);
			this.CloseCommand.TabIndex = 7;
			this.CloseCommand.Text = "Close";
			this.CloseCommand.UseVisualStyleBackColor = false;
			this.CloseCommand.Click += new System.EventHandler(this.CloseCommand_Click);
			// 
			// Frame3
			// 
			this.Frame3.BackColor = System.Drawing.SystemColors.Control;
			this.Frame3.Controls.Add(this.ScaleText);
			this.Frame3.Controls.Add(this.SpanLabel);
			this.Frame3.Controls.Add(this.Image1);
			this.Frame3.Controls.Add(this.Label1);
			this.Frame3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Frame3.Location = new System.Drawing.Point(112, 12);
			this.Frame3.Name = "Frame3";
			this.Frame3.Padding = new System.Windows.Forms.Padding(0);
			this.Frame3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Frame3.Size = new System.Drawing.Size(151, 101);
			this.Frame3.TabIndex = 9;
			this.Frame3.TabStop = false;
			this.Frame3.Text = "Scale";
			// 
			// Label1
			// 
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Location = new System.Drawing.Point(76, 80);
			this.Label1.Name = "Label1";
			this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Label1.Size = new System.Drawing.Size(13, 13);
			this.Label1.TabIndex = 7;
			this.Label1.Text = "%";
			// 
			// CancelCommand
			// 
			this.CancelCommand.BackColor = System.Drawing.SystemColors.Control;
			this.CancelCommand.Cursor = System.Windows.Forms.Cursors.Default;
			this.CancelCommand.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CancelCommand.Location = new System.Drawing.Point(140, 152);
			this.CancelCommand.Name = "CancelCommand";
			this.CancelCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CancelCommand.Size = new System.Drawing.Size(89, 29);
			this.CancelCommand.TabIndex = 8;
			this.CancelCommand.Text = "Cancel";
			this.CancelCommand.UseVisualStyleBackColor = false;
			this.CancelCommand.Click += new System.EventHandler(this.CancelCommand_Click);
			// 
			// Prefs
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(275, 210);
			this.Controls.Add(this.Frame1);
			this.Controls.Add(this.CloseCommand);
			this.Controls.Add(this.Frame3);
			this.Controls.Add(this.CancelCommand);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Prefs";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Preferences";
			this.Load += new System.EventHandler(this.Prefs_Load);
			this.Activated += new System.EventHandler(this.Prefs_Activated);
			this.Frame1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Image1)).EndInit();
			this.Frame3.ResumeLayout(false);
			this.Frame3.PerformLayout();
			this.ResumeLayout(false);

		}

	}
}
