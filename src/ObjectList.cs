/*
 * Runs a tool window that lists fuselages, one row per fuselage with its id, a Shown/Hidden status
 * and its section count, kept in step with Fuselage.nb_fus and Fuselage.fuselageMeshSection.
 * Loading builds the columns and fills the rows, and each activation re-syncs the row count and
 * the section counts. Show and Hide change the status of the selected rows, and showAll changes
 * every row. Close writes the chosen row, 1-based, into Fuselage.sel_fus and refreshes the main
 * window. save and read store row names and visibility flags in a text stream, and read takes
 * section counts from Fuselage data, which must already be loaded.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Tao.OpenGl;
using System.IO;
using RcCADcs.Modules;

namespace RcCADcs {
    public class ObjectList : System.Windows.Forms.Form {
        /// <summary>
        /// Main window passed to the constructor; Close uses it to redraw and update the fuselage
        /// controls.
        /// </summary>
        RC_CAD Main;
        /// <summary>
        /// While true, update changes nothing; being static, it applies to every instance of this
        /// window.
        /// </summary>
        static bool hide = false;
        #region " Windows Form Designer generated code "
        public ObjectList(RC_CAD rccad) {
            //This call is required by the Windows Form Designer.
            InitializeComponent();

            //Add any initialization after the InitializeComponent() call
            Main = rccad;
        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        public System.Windows.Forms.Button CloseCommand;
        public System.Windows.Forms.Button ShowCommand;
        public System.Windows.Forms.Button HideCommand;
        public System.Windows.Forms.ListView ListView;
        private void InitializeComponent() {
            this.CloseCommand = new System.Windows.Forms.Button();
            this.ShowCommand = new System.Windows.Forms.Button();
            this.HideCommand = new System.Windows.Forms.Button();
            this.ListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();

            this.CloseCommand.BackColor = System.Drawing.SystemColors.Control;
            this.CloseCommand.Cursor = System.Windows.Forms.Cursors.Default;
            this.CloseCommand.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CloseCommand.Location = new System.Drawing.Point(367, 168);
            this.CloseCommand.Name = "CloseCommand";
            this.CloseCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.CloseCommand.Size = new System.Drawing.Size(81, 33);
            this.CloseCommand.TabIndex = 6;
            this.CloseCommand.Text = "Close";
            this.CloseCommand.UseVisualStyleBackColor = false;
            this.CloseCommand.Click += new System.EventHandler(this.CloseCommand_Click);

            this.ShowCommand.BackColor = System.Drawing.SystemColors.Control;
            this.ShowCommand.Cursor = System.Windows.Forms.Cursors.Default;
            this.ShowCommand.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ShowCommand.Location = new System.Drawing.Point(367, 8);
            this.ShowCommand.Name = "ShowCommand";
            this.ShowCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowCommand.Size = new System.Drawing.Size(81, 33);
            this.ShowCommand.TabIndex = 5;
            this.ShowCommand.Text = "Show";
            this.ShowCommand.UseVisualStyleBackColor = false;
            this.ShowCommand.Click += new System.EventHandler(this.ShowCommand_Click);

            this.HideCommand.BackColor = System.Drawing.SystemColors.Control;
            this.HideCommand.Cursor = System.Windows.Forms.Cursors.Default;
            this.HideCommand.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HideCommand.Location = new System.Drawing.Point(367, 47);
            this.HideCommand.Name = "HideCommand";
            this.HideCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.HideCommand.Size = new System.Drawing.Size(81, 33);
            this.HideCommand.TabIndex = 4;
            this.HideCommand.Text = "Hide";
            this.HideCommand.UseVisualStyleBackColor = false;
            this.HideCommand.Click += new System.EventHandler(this.HideCommand_Click);

            this.ListView.Location = new System.Drawing.Point(8, 8);
            this.ListView.Name = "ListView";
            this.ListView.Size = new System.Drawing.Size(353, 193);
            this.ListView.TabIndex = 8;
            this.ListView.UseCompatibleStateImageBehavior = false;
            this.ListView.DoubleClick += new System.EventHandler(this.ListView_DoubleClick);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(456, 206);
            this.Controls.Add(this.ListView);
            this.Controls.Add(this.CloseCommand);
            this.Controls.Add(this.ShowCommand);
            this.Controls.Add(this.HideCommand);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Location = new System.Drawing.Point(4, 20);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ObjectList";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Fuselage Manager";
            this.Load += new System.EventHandler(this.ObjectList_Load);
            this.Activated += new System.EventHandler(this.ObjectList_Activated);
            this.ResumeLayout(false);
        }

        #endregion
        public void loadObjects() {
            ListView.Clear();
            // The widths come from integer division of the list width, so with 353 pixels the
            // columns are 112, 117 and 117.
            ListView.Columns.Add("Id", (ListView.Width / 3 - 5));
            ListView.Columns.Add("Status", (ListView.Width / 3));
            ListView.Columns.Add("Sections", (ListView.Width / 3));
            // Clear also removes all items, so update finds zero rows and rebuilds every fuselage
            // from 1.
            ListView.View = View.Details;
            this.update();
        }

        public void ObjectList_Activated(object sender, System.EventArgs e) {
            this.update();
        }

        private void ObjectList_Load(object sender, System.EventArgs e) {
            loadObjects();
        }

        private void CloseCommand_Click(object sender, System.EventArgs e) {
            // Ends the dialog with its result, which also re-enables its owner under Mono.
            this.DialogResult = DialogResult.OK;
            // Row index 0 is fuselage 1, hence the +1; with nothing selected, the first row is
            // used.
            if (ListView.SelectedItems.Count > 0) {
                Fuselage.sel_fus = ListView.SelectedItems[0].Index + 1;
            } else {
                Fuselage.sel_fus = ListView.Items[0].Index + 1;
            }
            Main.refreshDrawingArea();
            Main.updateFuselageInterface();
        }

        public void update() {
            int j = 0;
            int i = 0;
            j = ListView.Items.Count;
            if (!hide) {
                // Appends only the missing fuselages: with 2 rows and nb_fus 4, it adds rows for
                // fuselages 3 and 4, with ids padded to three digits, such as "Fuselage 003".
                if (j < Fuselage.nb_fus) {
                    for (i = j + 1; i <= Fuselage.nb_fus; i++) {
                        ListViewItem lvItem;
                        string[] myItem = new string[] { "Fuselage " + string.Format("{0:0##}", i), "Shown", Fuselage.fuselageMeshSection[i].nb_sections.ToString() };
                        lvItem = new ListViewItem(myItem);
                        lvItem.Tag = bool.TrueString;
                        ListView.Items.Add(lvItem);
                    }
                }
                // Removes from the end: with 5 rows and nb_fus 3, it removes index 4, then index
                // 3.
                if (j > Fuselage.nb_fus) {
                    for (i = j; i >= (Fuselage.nb_fus + 1); i += -1) {
                        ListView.Items.RemoveAt(i - 1);
                    }
                }

                // Rewrites every row's section count, reading row i from fuselageMeshSection[i +
                // 1], so counts changed since a row was added are shown.
                for (i = 0; i <= ListView.Items.Count - 1; i++) {
                    ListView.Items[i].SubItems[2].Text = string.Format("{0:0##}", Fuselage.fuselageMeshSection[i + 1].nb_sections);
                }
            }
        }

        private void HideCommand_Click(object sender, System.EventArgs e) {
            {
                ListViewItem lvItem;
                int i = 0;
                // Only selected rows change. Tag is a bool here, while rows built by update or
                // read hold its string form, so readers of Tag must accept both.
                for (i = 0; i <= ListView.Items.Count - 1; i++) {
                    lvItem = ListView.Items[i];
                    if (lvItem.Selected) {
                        ListView.Items[i].SubItems[1].Text = "Hidden";
                        ListView.Items[i].Tag = false;
                    }
                }
            }
            Rendering.renderPlane(true);
        }

        private void ShowCommand_Click(object sender, System.EventArgs e) {
            {
                ListViewItem lvItem;
                int i = 0;
                for (i = 0; i <= ListView.Items.Count - 1; i++) {
                    lvItem = ListView.Items[i];
                    if (lvItem.Selected) {
                        ListView.Items[i].SubItems[1].Text = "Shown";
                        ListView.Items[i].Tag = true;
                    }
                }
            }
            Rendering.renderPlane(true);
        }

        /// <summary>
        /// Double-clicking a row selects it and then acts like Close.
        /// </summary>
        public void ListView_DoubleClick(object sender, System.EventArgs e) {
            CloseCommand_Click(sender, e);
        }

        public void save(StreamWriter sw) {
            // Layout: a header line, the row count, then for each row its name and its tag as
            // written by Program.writeLine.
            sw.WriteLine("ObjectList");
            sw.WriteLine(ListView.Items.Count);
            for (int i = 0; i < ListView.Items.Count; i++) {
                sw.WriteLine(ListView.Items[i].Text); //name
                Program.writeLine(sw, ListView.Items[i].Tag);
            }
        }

        public void read(StreamReader sr) {
            ListView.Items.Clear();
            // Skips the header line written by save.
            sr.ReadLine();
            {
                string name, tag;
                ListViewItem lvItem;
                // int.Parse throws FormatException if the count line is not a number.
                int count = int.Parse(sr.ReadLine());
                for (int i = 1; i <= count; i++) {
                    name = sr.ReadLine();
                    tag = sr.ReadLine();
                    lvItem = ListView.Items.Add(name);
                    lvItem.Text = name;
                    // Only the exact text "#TRUE#" marks a row Shown; any other value means
                    // Hidden.
                    if (tag == "#TRUE#") {
                        lvItem.Tag = true.ToString();
                    } else {
                        lvItem.Tag = false.ToString();
                    }

                    // Adds an empty status column first so that SubItems[1] exists before its text
                    // is set.
                    lvItem.SubItems.Add("");
                    if (bool.Parse(lvItem.Tag.ToString())) {
                        lvItem.SubItems[1].Text = "Shown";
                    } else {
                        lvItem.SubItems[1].Text = "Hidden";
                    }
                    // Row i, counted from 1, takes fuselage i's section count, matching the
                    // numbering in update.
                    lvItem.SubItems.Add(string.Format("{0:0##}", Fuselage.fuselageMeshSection[i].nb_sections));
                }
            }
        }

        public void showAll() {
            {
                ListViewItem lvItem;
                int i = 0;
                // Marks every row Shown, whether or not it is selected.
                for (i = 0; i <= ListView.Items.Count - 1; i++) {
                    lvItem = ListView.Items[i];
                    lvItem.SubItems[1].Text = "Shown";
                    lvItem.Tag = true;
                }
            }
            Rendering.renderPlane(true);
        }
    }
}
