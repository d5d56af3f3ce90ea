/*
 * Holds the state of the main Windows Forms window: view numbers, keyboard and mouse flags,
 * references to helper forms and dialogs, and the toolbar, menu, tab page, timer and OpenGL
 * controls. It also releases the designer component container when the form is disposed. Many
 * fields are public, so any code holding a reference to the form can read or change the view and
 * input state directly, with no property in between to check values or announce changes. Every
 * field starts at its default value (zero, false or null) until something assigns it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Tao.OpenGl;
using Tao.Platform.Windows;

namespace RcCADcs
{
    public partial class RC_CAD : System.Windows.Forms.Form
    {
        #region File Variables and Constants
        /// <summary>
        /// Being a public const, the value 6 is copied into each piece of code that reads it when
        /// that code is compiled, so after changing it every assembly that uses it must be rebuilt
        /// to see the new value.
        /// </summary>
        public const float mouse_mul = 6;
        /// <summary>
        /// This is the container that Dispose empties; it stays null until something assigns it,
        /// which is why Dispose checks it before use.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public string buffer_filename;
        /// <summary>
        /// These are four doubles in one declaration, all zero until assigned; as plain public
        /// fields they carry no change notification.
        /// </summary>
        public double r, zoom, xoff, yoff;
        public int xloc, yloc;
        public double initval;
        /// <summary>
        /// These are six independent flags in one declaration, all false at construction; setting
        /// one flag does not affect the others, so each one has to be cleared on its own.
        /// </summary>
        public bool selected, shiftkey, ctrlkey, altkey, ctrlkey_tab, mousedown;
        public Modes mode;
        public bool centerUpdate, savedProject;
        public bool firstPictureRefresh;
        public bool focusZoom;
        private Pixel oldMousePos;
        private frmSplash splashScreen;
        private ObjectList objectList;
        private Prefs prefs;
        private DemoMessage demoMessage;
        private Bitmap bitmap;

        public SymWingSections symWingSections;
        private PrintSelect printSelect;
        private System.Windows.Forms.ContextMenu contextMenu1;
        /// <summary>
        /// This field and the next five ints are static, so a single value of each is shared by
        /// every RC_CAD instance and outlives any one form; each starts at zero when the class is
        /// first used and is not reset when a new form is created.
        /// </summary>
        private static int i_sectionsPrint;
        private static int i_maxPrint;
        private static int imaxSide;
        private static int imaxHTop;
        private static int PreviousTab;
        private static int count;
        public System.Windows.Forms.PictureBox Logo;
        public System.Windows.Forms.ImageList _Parameters_ImageList;
        public System.Windows.Forms.SaveFileDialog CommonDialogSave;
        public System.Windows.Forms.ColorDialog CommonDialogColor;
        public System.Windows.Forms.PrintDialog PrintDialogPrint;
        public System.Windows.Forms.OpenFileDialog CommonDialogOpen;
        public System.Windows.Forms.MenuStrip MainMenu1;
        public System.Windows.Forms.ToolStripMenuItem Popup;
        public System.Windows.Forms.ToolStripMenuItem Change;
        public System.Windows.Forms.ToolStripMenuItem LoadBitmap;
        public System.Windows.Forms.ToolStripMenuItem MoveBitmap;
        public System.Windows.Forms.ToolStripMenuItem SizeBitmap;
        public System.Windows.Forms.ToolStripMenuItem LockZoom;
        public System.Windows.Forms.ToolStripMenuItem ClearBitmap;
        public System.Windows.Forms.StatusStrip FlyingInfo;
        public System.Windows.Forms.ToolStripStatusLabel _FlyingInfo_Panel1;
        public System.Windows.Forms.ToolTip ToolTip1;
        /// <summary>
        /// System.Windows.Forms.Timer raises its Tick event on the UI thread through the message
        /// loop, so a Tick handler can touch the form's controls without marshalling, but a slow
        /// handler blocks the window while it runs.
        /// </summary>
        public System.Windows.Forms.Timer Timer2;
        public System.Windows.Forms.Timer Timer1;
        public System.Windows.Forms.PictureBox NSShapeIcon;
        public System.Windows.Forms.PictureBox EWShapeIcon;
        private System.Windows.Forms.ToolStripButton Save;
        private System.Windows.Forms.ToolStripButton Print;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripButton Help;
        public System.Windows.Forms.ToolStripButton New;
        private System.Windows.Forms.ToolStripButton Palette;
        private System.Windows.Forms.ToolStripButton Render;
        public System.Windows.Forms.ToolStripMenuItem InsRem;
        public System.Windows.Forms.Button ShiftButton;
        public System.Windows.Forms.ToolStrip Bar;
        private System.Windows.Forms.ToolStripButton VTop;
        private System.Windows.Forms.ToolStripButton Front;
        private System.Windows.Forms.ToolStripButton Side;
        private System.Windows.Forms.ToolStripButton HTop;
        public System.Windows.Forms.TabPage TabPage_Servos;
        public System.Windows.Forms.GroupBox Frame8;
        public System.Windows.Forms.Button IndexServoPlusButton;
        public System.Windows.Forms.Button IndexServoMinusButton;
        public System.Windows.Forms.ComboBox AccuCombo;
        public System.Windows.Forms.ComboBox ReceiverCombo;
        public System.Windows.Forms.GroupBox Frame9;
        public System.Windows.Forms.RadioButton ServoOption;
        public System.Windows.Forms.RadioButton ReceiverOption;
        public System.Windows.Forms.RadioButton AccuOption;
        public System.Windows.Forms.RadioButton HorizontalServoOption;
        public System.Windows.Forms.RadioButton VerticalServoOption;
        public System.Windows.Forms.HScrollBar IndexServosScroll;
        public System.Windows.Forms.TextBox PosServoText;
        public System.Windows.Forms.ComboBox ServosCombo;
        public System.Windows.Forms.TextBox ShiftServoText;
        public System.Windows.Forms.TextBox ElevationServoText;
        public System.Windows.Forms.TextBox WidthServoText;
        public System.Windows.Forms.TextBox HeightServoText;
        public System.Windows.Forms.TextBox LengthServoText;
        public System.Windows.Forms.PictureBox Image11;
        public System.Windows.Forms.Label IdEquipLabel;
        public System.Windows.Forms.TabPage TabPage_Rudder;
        public System.Windows.Forms.TextBox Offset1RudderText;
        public System.Windows.Forms.TextBox Offset2RudderText;
        public System.Windows.Forms.TextBox ShiftRudderText;
        public System.Windows.Forms.TextBox SpanRudderText;
        public System.Windows.Forms.GroupBox Frame6;
        public System.Windows.Forms.TextBox ThicknessBRudderText;
        public System.Windows.Forms.TextBox PosBRudderText;
        public System.Windows.Forms.TextBox LengthBRudderText;
        public System.Windows.Forms.PictureBox Image7;
        public System.Windows.Forms.GroupBox Frame5;
        public System.Windows.Forms.TextBox PosERudderText;
        public System.Windows.Forms.TextBox ThicknessERudderText;
        public System.Windows.Forms.TextBox LengthERudderText;
        public System.Windows.Forms.PictureBox Image8;
        public System.Windows.Forms.PictureBox Image13;
        public System.Windows.Forms.PictureBox Image9;
        public System.Windows.Forms.TabPage TabPage_Stab;
        public System.Windows.Forms.TextBox ShiftStabText;
        public System.Windows.Forms.TextBox SpanStabText;
        public System.Windows.Forms.GroupBox Frame4;
        public System.Windows.Forms.TextBox LengthEStabText;
        public System.Windows.Forms.TextBox ElevationEStabText;
        public System.Windows.Forms.TextBox ThicknessEStabText;
        public System.Windows.Forms.TextBox PosEStabText;
        public System.Windows.Forms.PictureBox Image4;
        public System.Windows.Forms.GroupBox Frame3;
        public System.Windows.Forms.TextBox LengthBStabText;
        public System.Windows.Forms.TextBox ElevationBStabText;
        public System.Windows.Forms.TextBox PosBStabText;
        public System.Windows.Forms.TextBox ThicknessBStabText;
        public System.Windows.Forms.PictureBox Image3;
        public System.Windows.Forms.PictureBox Image6;
        public System.Windows.Forms.TabPage TabPage_Wing;
        public System.Windows.Forms.Button IndexWingPlusButton;
        public System.Windows.Forms.Button IndexWingMinusButton;
        public System.Windows.Forms.HScrollBar IndexWingsScroll;
        public System.Windows.Forms.TextBox ShiftText;
        public System.Windows.Forms.TextBox SpanText;
        public System.Windows.Forms.GroupBox Frame2;
        public System.Windows.Forms.TextBox ThicknessBText;
        public System.Windows.Forms.TextBox PosBText;
        public System.Windows.Forms.TextBox ElevationBText;
        public System.Windows.Forms.TextBox LengthBText;
        public System.Windows.Forms.PictureBox Image1;
        public System.Windows.Forms.GroupBox Frame1;
        public System.Windows.Forms.TextBox LengthEText;
        public System.Windows.Forms.TextBox ElevationEText;
        public System.Windows.Forms.TextBox ThicknessEText;
        public System.Windows.Forms.TextBox PosEText;
        public System.Windows.Forms.PictureBox Image2;
        public System.Windows.Forms.Label Label5;
        public System.Windows.Forms.Label Label4;
        public System.Windows.Forms.Label Label2;
        public System.Windows.Forms.Label IdWingLabel;
        public System.Windows.Forms.PictureBox Image5;
        public System.Windows.Forms.TabPage TabPage_Fuselage;
        public System.Windows.Forms.Label FuselageSectionLabel;
        public System.Windows.Forms.Label Label19;
        public System.Windows.Forms.Label IdFusLabel;
        public System.Windows.Forms.Label Label6;
        public System.Windows.Forms.TextBox ElevOffsetText;
        public System.Windows.Forms.TextBox NbCrossFuselageText;
        public System.Windows.Forms.PictureBox DrawSectionArea;
        public System.Windows.Forms.HScrollBar FuselageScroll;
        public System.Windows.Forms.GroupBox Frame7;
        public System.Windows.Forms.TextBox PosFuselageText;
        public System.Windows.Forms.TextBox WidthFuselageText;
        public System.Windows.Forms.TextBox HeightFuselageText;
        public System.Windows.Forms.TextBox ElevationFuselageText;
        public System.Windows.Forms.PictureBox Image10;
        public System.Windows.Forms.CheckBox TransparentCheck;
        public System.Windows.Forms.Button SmoothTopCommand;
        public System.Windows.Forms.Button SmoothDownCommand;
        public System.Windows.Forms.Button SmoothWidthCommand;
        public System.Windows.Forms.Button IndexFusMinusButton;
        public System.Windows.Forms.Button IndexFusPlusButton;
        public System.Windows.Forms.HScrollBar IndexFusScroll;
        public System.Windows.Forms.CheckBox UniqueCurvatureCheck;
        public System.Windows.Forms.CheckBox LinkedCurvaturesCheck;
        public System.Windows.Forms.GroupBox FuselageVTopFrame;
        public System.Windows.Forms.TextBox PosOffsetText;
        public System.Windows.Forms.TextBox ShiftOffsetText;
        public System.Windows.Forms.PictureBox Image12;
        public System.Windows.Forms.TabControl Parameters;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ToolStripButton PrefsButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton Manager;
        public System.Windows.Forms.ToolStripButton FlyingPreview;
        public System.Windows.Forms.TrackBar CurvatureSlider;
        public System.Windows.Forms.TrackBar BiasSlider;
        public System.Windows.Forms.TrackBar Curvature2Slider;
        public System.Windows.Forms.ToolStripButton No;
        /// <summary>
        /// SimpleOpenGlControl, from Tao.Platform.Windows, is a Windows Forms control that owns an
        /// OpenGL rendering context, so Gl calls draw into this control's surface only while its
        /// context is current.
        /// </summary>
        public SimpleOpenGlControl renderControl;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        public System.Windows.Forms.PictureBox DrawArea;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.ToolStripLabel toolStripLabelFlyingInfo;
        #endregion

        /// <summary>
        /// Two public doubles are declared after the region, both zero until assigned, and they are
        /// readable and writable from outside the form like the view fields above.
        /// </summary>
        public double currentX, currentY;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        //
        //--------------------------------------------------------------------------------------      
        protected override void Dispose(bool disposing)
        {
            // The flag is true when the call comes through the public Dispose(), and false when it
            // comes from the finalizer. Managed objects such as the component container are
            // touched only in the true case, because during finalization they may already have
            // been collected.
            if (disposing)
            {
                // The container is null if it was never assigned, and calling Dispose on it
                // without this check would throw a NullReferenceException during shutdown.
                if (components != null)
                {
                    // Disposing the container disposes each component that was added to it, so
                    // those components are released together with the form instead of waiting for
                    // garbage collection.
                    components.Dispose();
                }
            }
            // The base call runs in both cases and comes last, so the Form base class frees its
            // window handle and child controls after this class has released its own resources;
            // leaving it out would keep the handle alive.
            base.Dispose(disposing);
        }// End Dispose
    }// End RC_CAD
} // End namespace RcCADcs
