/*
 * Dialog with five toggle buttons choosing which views to print, reported through public fields.
 * Each CheckedChanged handler copies its box into the matching field, and the caller reads cancel
 * to learn whether Print was pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace RcCADcs{
	public class PrintSelect : System.Windows.Forms.Form{
		//Indicates the print all selected views or cancel. cancel stays true unless Print is
		//clicked, so closing the dialog any other way cancels.
		public bool Side, htop, frontSections, vtop, front, cancel = true;
		public System.Windows.Forms.Button PrintCommand;
		public System.Windows.Forms.Button CancelCommand;
		public System.Windows.Forms.CheckBox CheckSections;
		public System.Windows.Forms.CheckBox CheckFront;
		public System.Windows.Forms.CheckBox CheckVtop;
		public System.Windows.Forms.CheckBox CheckHtop;
		public System.Windows.Forms.ToolTip ToolTip1;
		public System.Windows.Forms.CheckBox CheckSide;
	
		private System.ComponentModel.IContainer components;

		public PrintSelect() : base(){
			InitializeComponent();
		}

		/// <summary>
		/// Reads no boxes; the fields already hold their states from the CheckedChanged handlers.
		/// </summary>
		private void PrintCommand_Click(object sender, System.EventArgs e){
			cancel = false;
			Close();
		}
		/// <summary>
		/// Copies all five states before closing, so the fields match the boxes even though cancel
		/// is set.
		/// </summary>
		private void CancelCommand_Click(object sender, System.EventArgs e)	{
			Side = CheckSide.Checked;
			htop = CheckHtop.Checked;
			frontSections = CheckSections.Checked;
			vtop = CheckVtop.Checked;
			front = CheckFront.Checked;
			cancel = true;			Close();
		}
		private void CheckSide_CheckedChanged(object sender, System.EventArgs e)	{
			Side = CheckSide.Checked;
		}
		private void CheckHtop_CheckedChanged(object sender, System.EventArgs e)	{
			htop = CheckHtop.Checked;
		}
		private void CheckSections_CheckedChanged(object sender, System.EventArgs e)	{
			frontSections = CheckSections.Checked;
		}
		private void CheckVtop_CheckedChanged(object sender, System.EventArgs e)	{
			vtop = CheckVtop.Checked;
		}
		private void CheckFront_CheckedChanged(object sender, System.EventArgs e)	{
			front = CheckFront.Checked;		}
		protected override void Dispose(bool disposing){
			if (disposing){
				if (components != null){
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The five boxes use button appearance with images from the form's resources, laid out
		/// left to right as Side, Htop, Sections, Vtop, Front.
		/// </summary>
		private void InitializeComponent(){
			components = new System.ComponentModel.Container();
			var resources =new System.ComponentModel.ComponentResourceManager(typeof(PrintSelect));
			this.PrintCommand = new System.Windows.Forms.Button();
			this.CancelCommand = new System.Windows.Forms.Button();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);			this.CheckSections = new System.Windows.Forms.CheckBox();
			this.CheckFront = new System.Windows.Forms.CheckBox();
			this.CheckVtop = new System.Windows.Forms.CheckBox();
			this.CheckHtop = new System.Windows.Forms.CheckBox();
			this.CheckSide = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// PrintCommand
			// 
			this.PrintCommand.BackColor = System.Drawing.SystemColors.Control;
			this.PrintCommand.Cursor = System.Windows.Forms.Cursors.Default;
			this.PrintCommand.ForeColor = System.Drawing.SystemColors.ControlText;
			this.PrintCommand.Location = new System.Drawing.Point(63, 68);
			this.PrintCommand.Name = "PrintCommand";
			this.PrintCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.PrintCommand.Size = new System.Drawing.Size(85, 25);
			this.PrintCommand.TabIndex = 13;
			this.PrintCommand.Text = "Print";
			this.PrintCommand.UseVisualStyleBackColor = false;
			this.PrintCommand.Click += new System.EventHandler(this.PrintCommand_Click);
			// 
			// CancelCommand
			// 
			this.CancelCommand.BackColor = System.Drawing.SystemColors.Control;
			this.CancelCommand.Cursor = System.Windows.Forms.Cursors.Default;
			this.CancelCommand.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CancelCommand.Location = new System.Drawing.Point(155, 68);
			this.CancelCommand.Name = "CancelCommand";
			this.CancelCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CancelCommand.Size = new System.Drawing.Size(85, 25);
			this.CancelCommand.TabIndex = 12;
			this.CancelCommand.Text = "Cancel";
			this.CancelCommand.UseVisualStyleBackColor = false;
			this.CancelCommand.Click += new System.EventHandler(this.CancelCommand_Click);
			// 
			// CheckSections
			// 
			this.CheckSections.Appearance = System.Windows.Forms.Appearance.Button;
			this.CheckSections.BackColor = System.Drawing.SystemColors.Control;
			this.CheckSections.Cursor = System.Windows.Forms.Cursors.Default;
			this.CheckSections.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CheckSections.Image = ((System.Drawing.Image)(resources.GetObject("CheckSections.Image")));
			this.CheckSections.Location = new System.Drawing.Point(123, 12);
			this.CheckSections.Name = "CheckSections";
			this.CheckSections.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CheckSections.Size = new System.Drawing.Size(49, 37);
			this.CheckSections.TabIndex = 11;
			this.CheckSections.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.CheckSections.UseVisualStyleBackColor = false;
			this.CheckSections.CheckedChanged += new System.EventHandler(this.CheckSections_CheckedChanged);
			// 
			// CheckFront
			// 
			this.CheckFront.Appearance = System.Windows.Forms.Appearance.Button;
			this.CheckFront.BackColor = System.Drawing.SystemColors.Control;
			this.CheckFront.Cursor = System.Windows.Forms.Cursors.Default;
			this.CheckFront.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CheckFront.Image = ((System.Drawing.Image)(resources.GetObject("CheckFront.Image")));
			this.CheckFront.Location = new System.Drawing.Point(235, 12);
			this.CheckFront.Name = "CheckFront";
			this.CheckFront.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CheckFront.Size = new System.Drawing.Size(49, 37);
			this.CheckFront.TabIndex = 10;
			this.CheckFront.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.CheckFront.UseVisualStyleBackColor = false;
			this.CheckFront.CheckedChanged += new System.EventHandler(this.CheckFront_CheckedChanged);
			// 
			// CheckVtop
			// 
			this.CheckVtop.Appearance = System.Windows.Forms.Appearance.Button;
			this.CheckVtop.BackColor = System.Drawing.SystemColors.Control;
			this.CheckVtop.Cursor = System.Windows.Forms.Cursors.Default;
			this.CheckVtop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CheckVtop.Image = ((System.Drawing.Image)(resources.GetObject("CheckVtop.Image")));
			this.CheckVtop.Location = new System.Drawing.Point(179, 12);
			this.CheckVtop.Name = "CheckVtop";
			this.CheckVtop.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CheckVtop.Size = new System.Drawing.Size(49, 37);
			this.CheckVtop.TabIndex = 9;
			this.CheckVtop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.CheckVtop.UseVisualStyleBackColor = false;
			this.CheckVtop.CheckedChanged += new System.EventHandler(this.CheckVtop_CheckedChanged);
			// 
			// CheckHtop
			// 
			this.CheckHtop.Appearance = System.Windows.Forms.Appearance.Button;
			this.CheckHtop.BackColor = System.Drawing.SystemColors.Control;
			this.CheckHtop.Cursor = System.Windows.Forms.Cursors.Default;
			this.CheckHtop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CheckHtop.Image = ((System.Drawing.Image)(resources.GetObject("CheckHtop.Image")));
			this.CheckHtop.Location = new System.Drawing.Point(67, 12);
			this.CheckHtop.Name = "CheckHtop";
			this.CheckHtop.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CheckHtop.Size = new System.Drawing.Size(49, 37);
			this.CheckHtop.TabIndex = 8;
			this.CheckHtop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.CheckHtop.UseVisualStyleBackColor = false;
			this.CheckHtop.CheckedChanged += new System.EventHandler(this.CheckHtop_CheckedChanged);
			// 
			// CheckSide
			// 
			this.CheckSide.Appearance = System.Windows.Forms.Appearance.Button;
			this.CheckSide.BackColor = System.Drawing.SystemColors.Control;
			this.CheckSide.Cursor = System.Windows.Forms.Cursors.Default;
			this.CheckSide.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CheckSide.Image = ((System.Drawing.Image)(resources.GetObject("CheckSide.Image")));
			this.CheckSide.Location = new System.Drawing.Point(11, 12);
			this.CheckSide.Name = "CheckSide";
			this.CheckSide.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CheckSide.Size = new System.Drawing.Size(49, 37);
			this.CheckSide.TabIndex = 7;
			this.CheckSide.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.CheckSide.UseVisualStyleBackColor = false;
			this.CheckSide.CheckedChanged += new System.EventHandler(this.CheckSide_CheckedChanged);
			// 
			// PrintSelect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(294, 104);
			this.Controls.Add(this.PrintCommand);
			this.Controls.Add(this.CancelCommand);
			this.Controls.Add(this.CheckSections);
			this.Controls.Add(this.CheckFront);
			this.Controls.Add(this.CheckVtop);
			this.Controls.Add(this.CheckHtop);
			this.Controls.Add(this.CheckSide);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Location = new System.Drawing.Point(3, 19);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintSelect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Views for Print Out";
			this.ResumeLayout(false);
		}
	}
}
