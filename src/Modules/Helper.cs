/*
 * Plays scripted on-screen demonstrations of editing with the mouse. Each show method works out
 * where a part of the plane lies in the drawing from model sizes, zoom and offsets, then steers
 * the cursor there. It feeds synthetic mouse-down and mouse-up events to the main form's drawing
 * handlers, sometimes with shiftkey or ctrlkey set. moveMouseTo keeps the last target in xp and
 * yp, so each move starts where the previous one ended, and each method first sets that point to
 * the screen centre.
 */
using System.Windows.Forms;

namespace RcCADcs.Modules
{
    public static class Helper
    {
        /// <summary>
        /// Drags at WingA[1]'s point x = span + shift, y = pos1 + pos2 + length2/2. Example: span
        /// 400, shift 50, zoom 0.5 and xoff 100 give px = 325; pos1 100, pos2 20, length2 60 and
        /// yoff 50 give currenty = 125. The cursor goes to DrawArea.Left + 325 and DrawArea.Top +
        /// Bar.Height + 125, while the events get the unshifted 325 and 125.
        /// </summary>
        public static void showMouseVTopPos2(RC_CAD main, double zoom, double xoff, double yoff)
        {
			double x0,y0,dx,dy,currenty;
            double px = (Plane.WingA[1].span + Plane.WingA[1].shift) * zoom + xoff;
			currenty=(Plane.WingA[1].pos1+Plane.WingA[1].pos2+Plane.WingA[1].length2/2)* zoom + yoff;
			dx=main.DrawArea.Left+px;
            dy = main.DrawArea.Top + main.Bar.Height + currenty;
			System.Drawing.Rectangle ss=Screen.PrimaryScreen.Bounds;
			x0=ss.Width/2;
			y0=Screen.PrimaryScreen.Bounds.Height/2;
			// Speed 0 only records the centre as the start point without moving the cursor; the
			// next call places the cursor there and heads for the target.
			moveMouseTo(main, x0, y0, 0);
            moveMouseTo(main, dx, dy, 1);
            // Press and release both carry the press point; only the cursor travels the 50 pixels
            // down in between.
            main.DrawArea_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));

            moveMouseTo(main, dx, dy + 50, 1);
            main.DrawArea_MouseUp(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx + 10, dy, 1);

        }

        /// <summary>
        /// Same point as showMouseVTopPos2, pressed with shiftkey set. ShiftButton is shown at the
        /// centre's x and the point's y while the cursor moves left, and shiftkey is cleared before
        /// the release.
        /// </summary>
        public static void showShiftVTopPos2(RC_CAD main, double zoom, double xoff, double yoff)
        {
			double x0,y0,dx,dy,currenty;
            double px = (Plane.WingA[1].span + Plane.WingA[1].shift) * zoom + xoff;
			currenty=(Plane.WingA[1].pos1+Plane.WingA[1].pos2+Plane.WingA[1].length2/2)* zoom + yoff;
			dx=main.DrawArea.Left+px;
            dy = main.DrawArea.Top + main.Bar.Height + currenty;
			System.Drawing.Rectangle ss=Screen.PrimaryScreen.Bounds;
			x0=ss.Width/2;
			y0=Screen.PrimaryScreen.Bounds.Height/2;
			moveMouseTo(main, x0, y0, 0);
            moveMouseTo(main, dx, dy, 1);
            main.shiftkey = true;
            main.DrawArea_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            main.ShiftButton.Visible = true;
            main.ShiftButton.BringToFront();
            main.ShiftButton.Left = (int)x0;
            main.ShiftButton.Top = (int)dy;
            moveMouseTo(main, dx - 50, dy, 1);
            main.shiftkey = false;
            moveMouseTo(main, dx + 60, dy + 10, 1);
            main.DrawArea_MouseUp(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            main.ShiftButton.Visible = false;
        }

        /// <summary>
        /// Only points the cursor along the edges of WingA[1] and then Stab, with no mouse events.
        /// For each part it runs down the line x = span + shift, from 5 above pos1 + pos2 to 5 past
        /// the length2 end. It then runs down x = shift, from 20 above pos1 to 5 past pos1 +
        /// length1.
        /// </summary>
        public static void showMouseVTopAll(RC_CAD main, double zoom, double xoff, double yoff)
        {
			double x0,y0,dx,dy;
            double px = (Plane.WingA[1].span + Plane.WingA[1].shift) * zoom + xoff;
			dy=(Plane.WingA[1].pos1+Plane.WingA[1].pos2+Plane.WingA[1].length2/2)* zoom + yoff;
			dx=main.DrawArea.Left;
            dy = main.DrawArea.Top;
            dy = main.Bar.Height;
			System.Drawing.Rectangle ss=Screen.PrimaryScreen.Bounds;
			x0=ss.Width/2;
			y0=Screen.PrimaryScreen.Bounds.Height/2;
			moveMouseTo(main, x0, y0, 1);
 			moveMouseTo(main, main.DrawArea.Left + (Plane.WingA[1].span + Plane.WingA[1].shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.WingA[1].pos1 + Plane.WingA[1].pos2) * zoom + yoff - 5, 1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.WingA[1].span + Plane.WingA[1].shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.WingA[1].pos1 + Plane.WingA[1].pos2 + Plane.WingA[1].length2) * zoom + yoff + 5, .1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.WingA[1].shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.WingA[1].pos1) * zoom + yoff - 20, 1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.WingA[1].shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.WingA[1].pos1 + Plane.WingA[1].length1) * zoom + yoff + 5, .1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.Stab.span + Plane.Stab.shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.Stab.pos1 + Plane.Stab.pos2) * zoom + yoff - 5, 1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.Stab.span + Plane.Stab.shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.Stab.pos1 + Plane.Stab.pos2 + Plane.Stab.length2) * zoom + yoff + 5, .1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.Stab.shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.Stab.pos1) * zoom + yoff - 20, 1);
            moveMouseTo(main, main.DrawArea.Left + (Plane.Stab.shift) * zoom + xoff, main.DrawArea.Top + main.Bar.Height + (Plane.Stab.pos1 + Plane.Stab.length1) * zoom + yoff + 5, .1);
        }
		
		/// <summary>
		/// Front view: y is negated because screen y grows downward, so a larger elevation1 +
		/// elevation2 lands higher on screen. For example, a sum of 30 with zoom 2 and yoff 200
		/// gives 140. The drag then goes 50 pixels up.
		/// </summary>
		public static void showMouseFrontElev(RC_CAD main, double zoom, double xoff, double yoff)
        {
			double x0,y0,dx,dy,currenty;
            double px = (Plane.WingA[1].span + Plane.WingA[1].shift) * zoom + xoff;
			currenty=-(Plane.WingA[1].elevation1+Plane.WingA[1].elevation2)* zoom + yoff;
			dx=main.DrawArea.Left+px;
            dy = main.DrawArea.Top + main.Bar.Height + currenty;
			System.Drawing.Rectangle ss=Screen.PrimaryScreen.Bounds;
			x0=ss.Width/2;
			y0=Screen.PrimaryScreen.Bounds.Height/2;
			moveMouseTo(main, x0, y0, 1);
            moveMouseTo(main, dx, dy, 1);
            main.DrawArea_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx, dy - 50, 1);
            main.DrawArea_MouseUp(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx + 10, dy, 1);
        }

        /// <summary>
        /// Sets Fuselage.sel_sec to 2 and opens the fuselage tab before the Get calls. The press is
        /// made with shiftkey set, and the cursor then moves 50 pixels right.
        /// </summary>
        public static void showMouseSidePos(RC_CAD main, double zoom, double xoff, double yoff)
        {
			Fuselage.sel_sec=2;
			main.Parameters.SelectedIndex=(int)RC_CAD.TabName.tFuselage;
			double x0,y0,dx,dy,currenty;
            double px = Fuselage.posGet() * zoom + xoff;
			currenty=-(Fuselage.elevationGet()+Fuselage.heightGet()/2)* zoom + yoff;
			dx=main.DrawArea.Left+px;
            dy = main.DrawArea.Top + main.Bar.Height + currenty;
			System.Drawing.Rectangle ss=Screen.PrimaryScreen.Bounds;
			x0=ss.Width/2;
			y0=Screen.PrimaryScreen.Bounds.Height/2;
			moveMouseTo(main, x0, y0, 1);
            moveMouseTo(main, dx, dy, 1);
			main.shiftkey=true;
            main.DrawArea_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx + 50, dy, 1);
            main.DrawArea_MouseUp(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx + 60, dy , 1);
			main.shiftkey=false;
        }

        /// <summary>
        /// Works like showMouseSidePos but 20 pixels left of the section position, with ctrlkey set
        /// for the press and a 20 pixel move down. ShiftButton is relabelled "Ctrl key" and placed
        /// at the pressed point, and the popup menu opens last.
        /// </summary>
        public static void showCtrlSidePos(RC_CAD main, double zoom, double xoff, double yoff)
        {
			Fuselage.sel_sec=2; 
			main.Parameters.SelectedIndex=(int)RC_CAD.TabName.tFuselage;
			double x0,y0,dx,dy,currenty;
            double px = Fuselage.posGet() * zoom + xoff-20;
			currenty=-(Fuselage.elevationGet()+Fuselage.heightGet()/2)* zoom + yoff;
			dx=main.DrawArea.Left+px;
            dy = main.DrawArea.Top + main.Bar.Height + currenty;
			System.Drawing.Rectangle ss=Screen.PrimaryScreen.Bounds;
			x0=ss.Width/2;
			y0=Screen.PrimaryScreen.Bounds.Height/2;
			moveMouseTo(main, x0, y0, 0);
            moveMouseTo(main, dx, dy, 1);
			main.ShiftButton.Text="Ctrl key";
			main.ShiftButton.BringToFront();
			main.ShiftButton.Visible=true;
			main.ShiftButton.Left=(int)dx;
			main.ShiftButton.Top=(int)dy;
			main.ctrlkey=true;
            main.DrawArea_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx , dy + 20, 1);
			main.ctrlkey=false;
            main.DrawArea_MouseUp(null, new MouseEventArgs(MouseButtons.None, 0, (int)px, (int)currenty, 0));
            moveMouseTo(main, dx + 60, dy, 1);
			main.ShiftButton.Visible=false;
			// The hidden Popup item has no parent strip, so its menu is shown on its own at the
			// screen's corner.
			main.Popup.DropDown.OwnerItem = null;
			main.Popup.DropDown.Show(System.Drawing.Point.Empty);
        }

             public static void showMouseHTopEquip(RC_CAD main, double zoom, double xoff, double yoff)
        {
            double x0, y0, dx, dy, currenty,ds;
            // Move to the screen centre first
            System.Drawing.Rectangle ss = Screen.PrimaryScreen.Bounds;
            x0 = ss.Width / 2;
            y0 = Screen.PrimaryScreen.Bounds.Height / 2;
            moveMouseTo(main, x0, y0, 1);
            // Switches to the wing tab and rebuilds the top view first, so that zoom and offsets
            // apply to the equipment layout.
            main.Parameters.SelectedIndex = (int)RC_CAD.TabName.tWing;
            main.initHTopView();
            // Aims at electro[1]: x at pos plus half its length, y at shift minus half its width,
            // negated for screen y. Press and release come together as a click at that point.
            ds = (Plane.electro[1].pos + Plane.electro[1].length / 2) * zoom + xoff;
            currenty = -(Plane.electro[1].shift - Plane.electro[1].width / 2) * zoom + yoff;
            dx = main.DrawArea.Left + ds;
            dy = main.DrawArea.Top + main.Bar.Height + currenty;
            moveMouseTo(main, dx, dy, 1);
            main.DrawArea_MouseDown(null, new MouseEventArgs(MouseButtons.None, 0, (int)ds, (int)currenty, 0));
            main.DrawArea_MouseUp(null, new MouseEventArgs(MouseButtons.None, 0, (int)ds, (int)currenty, 0));
            moveMouseTo(main, dx + 50, dy, .1);
		}

		
        /// <summary>
        /// The stored point is updated even when speed is 0, which lets callers set a start point
        /// without animating.
        /// </summary>
        public static void moveMouseTo(RC_CAD main, double xt, double yt, double speed)
        {
            if (speed != 0) moveMouse(main, xp, yp, xt, yt, true, speed);
            xp = xt; yp = yt;
        }


        /// <summary>
        /// Last target given to moveMouseTo; it is the start of the next animated move.
        /// </summary>
        private static double xp = 0.0, yp = 0.0;
        public static POINTAPI pt;
        public static POINTAPI target;

        /// <summary>
        /// Places the cursor at the start, leaves the destination in target and enables Timer2. The
        /// loop returns only once Timer2.Enabled becomes false in code run from DoEvents, so the
        /// caller blocks while the UI keeps updating.
        /// </summary>
        public static void moveMouse(RC_CAD main, double xo, double yo, double xt, double yt, bool eventOn, double speed)
        {
            pt.x = xo; pt.y = yo;
            Cursor.Position = new System.Drawing.Point((int)pt.x, (int)pt.y);
            target.x = xt; target.y = yt;
            main.Timer2.Enabled = true;

            while(main.Timer2.Enabled) Application.DoEvents();
        }


        public struct POINTAPI
        {
            public double x;
            public double y;
        }
    }
}
