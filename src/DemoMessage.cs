/*
 * Shows a fixed dialog that says a feature is locked, displays the machine's disk serial with a
 * suffix, takes a typed key and opens a purchase page. On load it may enlarge itself once per
 * process when the splash screen reports small fonts, then fills the serial box from Prefs. Ok
 * sets the dialog result, then checkItForOpen compares Prefs.ComputeIt with the assembly version
 * sum and writes "Open" or "" into the main form's No tag. Main, Preferences and SplashScreen must
 * be set before the form loads or Ok is pressed, because both paths use them without null checks.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RcCADcs;
namespace RcCADcs
{
	public class DemoMessage : System.Windows.Forms.Form
	{

		#region "Members"
		#region "Designer Code"
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.GetKeyCommand = new System.Windows.Forms.Button();
			this.OkCommand = new System.Windows.Forms.Button();
			this.LicenceFrame = new System.Windows.Forms.GroupBox();
			this.IdText = new System.Windows.Forms.TextBox();
			this.KeyText = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.LicenceFrame.SuspendLayout();
			this.SuspendLayout();
			// 
			// GetKeyCommand
			// 
			this.GetKeyCommand.BackColor = System.Drawing.SystemColors.Control;
			this.GetKeyCommand.Cursor = System.Windows.Forms.Cursors.Default;
			this.GetKeyCommand.ForeColor = System.Drawing.SystemColors.ControlText;
			this.GetKeyCommand.Location = new System.Drawing.Point(6, 92);
			this.GetKeyCommand.Name = "GetKeyCommand";
			this.GetKeyCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.GetKeyCommand.Size = new System.Drawing.Size(284, 33);
			this.GetKeyCommand.TabIndex = 10;
			this.GetKeyCommand.Text = "Get the unlock Key";
			this.GetKeyCommand.UseVisualStyleBackColor = false;
			this.GetKeyCommand.Click += new System.EventHandler(this.GetKeyCommand_Click);
			// 
			// OkCommand
			// 
			this.OkCommand.BackColor = System.Drawing.SystemColors.Control;
			this.OkCommand.Cursor = System.Windows.Forms.Cursors.Default;
			this.OkCommand.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.OkCommand.ForeColor = System.Drawing.SystemColors.ControlText;
			this.OkCommand.Location = new System.Drawing.Point(9, 207);
			this.OkCommand.Name = "OkCommand";
			this.OkCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.OkCommand.Size = new System.Drawing.Size(277, 33);
			this.OkCommand.TabIndex = 8;
			this.OkCommand.Text = "Ok";
			this.OkCommand.UseVisualStyleBackColor = false;
			this.OkCommand.Click += new System.EventHandler(this.OkCommand_Click);
			// 
			// LicenceFrame
			// 
			this.LicenceFrame.BackColor = System.Drawing.SystemColors.Control;
			this.LicenceFrame.Controls.Add(this.IdText);
			this.LicenceFrame.Controls.Add(this.KeyText);
			this.LicenceFrame.Controls.Add(this.Label1);
			this.LicenceFrame.Controls.Add(this.Label2);
			this.LicenceFrame.ForeColor = System.Drawing.SystemColors.ControlText;
			this.LicenceFrame.Location = new System.Drawing.Point(3, 130);
			this.LicenceFrame.Name = "LicenceFrame";
			this.LicenceFrame.Padding = new System.Windows.Forms.Padding(0);
			this.LicenceFrame.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.LicenceFrame.Size = new System.Drawing.Size(289, 69);
			this.LicenceFrame.TabIndex = 9;
			this.LicenceFrame.TabStop = false;
			this.LicenceFrame.Text = "Licence Information";
			// 
			// IdText
			// 
			this.IdText.AcceptsReturn = true;
			this.IdText.BackColor = System.Drawing.SystemColors.Control;
			this.IdText.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.IdText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
			this.IdText.Location = new System.Drawing.Point(20, 32);
			this.IdText.MaxLength = 0;
			this.IdText.Name = "IdText";
			this.IdText.ReadOnly = true;
			this.IdText.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.IdText.Size = new System.Drawing.Size(113, 20);
			this.IdText.TabIndex = 3;
			// 
			// KeyText
			// 
			this.KeyText.AcceptsReturn = true;
			this.KeyText.BackColor = System.Drawing.SystemColors.Window;
			this.KeyText.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.KeyText.ForeColor = System.Drawing.SystemColors.WindowText;
			this.KeyText.Location = new System.Drawing.Point(152, 32);
			this.KeyText.MaxLength = 0;
			this.KeyText.Name = "KeyText";
			this.KeyText.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.KeyText.Size = new System.Drawing.Size(113, 20);
			this.KeyText.TabIndex = 2;
			// 
			// Label1
			// 
			this.Label1.BackColor = System.Drawing.SystemColors.Control;
			this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label1.Location = new System.Drawing.Point(28, 20);
			this.Label1.Name = "Label1";
			this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Label1.Size = new System.Drawing.Size(101, 13);
			this.Label1.TabIndex = 5;
			this.Label1.Text = "Disk Serial Number";
			// 
			// Label2
			// 
			this.Label2.BackColor = System.Drawing.SystemColors.Control;
			this.Label2.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label2.Location = new System.Drawing.Point(196, 20);
			this.Label2.Name = "Label2";
			this.Label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Label2.Size = new System.Drawing.Size(33, 13);
			this.Label2.TabIndex = 4;
			this.Label2.Text = "Key";
			// 
			// Label3
			// 
			this.Label3.BackColor = System.Drawing.SystemColors.Control;
			this.Label3.Cursor = System.Windows.Forms.Cursors.Default;
			this.Label3.Font = new System.Drawing.Font("Arial", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label3.Location = new System.Drawing.Point(12, 9);
			this.Label3.Name = "Label3";
			this.Label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.Label3.Size = new System.Drawing.Size(276, 65);
			this.Label3.TabIndex = 11;
			this.Label3.Text = "This function is not available in this Demo version: Please, enter the unlock Key" +
				" corresponding to your Disk Serial Number.";
			// 
			// DemoMessage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(304, 254);
			this.ControlBox = false;
			this.Controls.Add(this.GetKeyCommand);
			this.Controls.Add(this.OkCommand);
			this.Controls.Add(this.LicenceFrame);
			this.Controls.Add(this.Label3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DemoMessage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Activation Required";
			this.Load += new System.EventHandler(this.DemoMessage_Load);
			this.LicenceFrame.ResumeLayout(false);
			this.LicenceFrame.PerformLayout();
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		public System.Windows.Forms.Button GetKeyCommand;
		public System.Windows.Forms.Button OkCommand;
		public System.Windows.Forms.GroupBox LicenceFrame;
		public System.Windows.Forms.TextBox IdText;
		public System.Windows.Forms.Label Label1;
		public System.Windows.Forms.Label Label2;
		public System.Windows.Forms.Label Label3;
		public System.Windows.Forms.TextBox KeyText;
		/// <summary>
		/// Scaled by the same 1.23 factor as the controls on the first small-font load.
		/// </summary>
		public int max_height;
		public bool AlreadyPaid;
		public bool InternetConnected;
		public bool ForThisComputer;
		public bool CancelWizard;
		#endregion

		#region "Methods"
		public DemoMessage()
		{
			InitializeComponent();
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

		private Prefs prefs;
		public Prefs Preferences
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

		/// <summary>
		/// Static, so the 1.23 enlargement happens at most once per process, whichever DemoMessage
		/// instance loads first.
		/// </summary>
		private static bool changed = false;
		private void DemoMessage_Load(System.Object sender, System.EventArgs e)
		{
			if (splashScreen.smallFontsVariable && changed != true)
			{
				// Each value is multiplied and then truncated; for example, GetKeyCommand's width
				// 284 becomes 349 and its Left 6 becomes 7.
				double ratio_x = 1.23;
				double ratio_y = 1.23;
				this.Width = (int)((this.Width) * ratio_x);
				this.Height = (int)((this.Height) * ratio_y);
				// Only direct children of the form move, so the boxes and labels inside
				// LicenceFrame keep their positions relative to the frame.
				foreach (System.Windows.Forms.Control c in Controls)
				{
					if (c.GetType() != typeof(System.Windows.Forms.PictureBox))
					{
						c.Left = (int)((c.Left) * ratio_x);
						c.Top = (int)((c.Top) * ratio_y);
						c.Width = (int)((c.Width) * ratio_x);
						c.Height = (int)((c.Height) * ratio_y);
					}
				}
				max_height = (int)((max_height) * ratio_y);
				changed = true;
			}
			// GetVolSerNo returns 123456789 when the volume query fails, and GetSerial returns -1
			// when an exception escapes, so the box can show either value followed by "V3".
			IdText.Text = (prefs.GetSerial().ToString().Trim()) + "V3";
		}


		/// <summary>
		/// Applies the same truncating scale as the load loop to a single control.
		/// </summary>
		private void resize(double kx, double ky, System.Windows.Forms.Control ctl)
		{
			ctl.Left = (int)(ctl.Left * kx);
			ctl.Top = (int)(ctl.Top * ky);
			ctl.Width = (int)(ctl.Width * kx);
			ctl.Height = (int)(ctl.Height * ky);
		}


		public void checkItForOpen()
		{
			bool DSDD;
            int TestIt;
            int ResultS;
			System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			// ComputeIt also updates the shared DSDD flag through IO_VRML.setdsdd, so DSDD must be
			// read after this call.
			TestIt = prefs.ComputeIt(prefs.GetSerial());
			DSDD = prefs.DSDD;
			// Stored here so that writeAll saves the key as typed.
			prefs.key_entered = KeyText.Text;
            //the sum of the three numbers after V.
            ResultS = version.Major + version.Minor + version.Revision;
			if (TestIt == ResultS && DSDD == true)
			{
				(main).No.Tag = "Open";
			}
			else
			{
				(main).No.Tag = "";
			}

		}

		private void GetKeyCommand_Click(Object sender,System.EventArgs e)
		{
			Process.Start("http://www.shop.example/Exe_PurchaseV2.htm");
		}


		/// <summary>
		/// The dialog is ended with its result (which also re-enables its owner under Mono) before
		/// checking. The thank-you message appears only when DSDD is true, and a wrong key closes
		/// the dialog without any message.
		/// </summary>
		private void OkCommand_Click(Object sender,System.EventArgs e)
		{
			DialogResult=DialogResult.OK;
			checkItForOpen();
			if(prefs.DSDD)
			{
				MessageBox.Show("You entered the correct key" + "\r" + "Thanks for your purchase !" + "\r" + "Load and fuselage creations are now enabled.");
				(main).No.Tag = "Open";
			}
		}
		#endregion


    }
}
