/*
 * Runs a blocking flight preview of the plane model. init chooses joystick or mouse mode and
 * resets the angles. simul then enlarges the render control, rescales the model and loops: each
 * pass applies small rotations and a forward step to the OpenGL modelview matrix, redraws and
 * swaps buffers. The loop pumps window messages and ends when enabled turns false or, without
 * prefs.DSDD, after 100 frames; the layout and scale are then restored.
 */
using Tao.Platform.Windows;
using Tao.OpenGl;
using System.Windows.Forms;
using System;
using RcCADcs.Modules;

namespace RcCADcs.Class_Modules
{
	public static class Flying
	{
		private static Winmm.JOYINFO ji;
		static int joyid;
		public static double rotx;
		public static double rotz;
		public static double roty;
		public static double speed;
		public static double nx;
		public static double ny;
		public static double njx;
		public static double njy;


		public const short MAXPNAMELEN = 32;
		/// <summary>
		/// Divisor from raw stick offset to degrees per frame: an offset of 10000 from neutral
		/// gives 0.5 degrees each frame.
		/// </summary>
		private const int SCALE = 20000;
		public static int rc;
		public static bool enabled;
		public static bool Joystick;
		public static bool firstPass;
		public static RC_CAD main;
		public static RC_CAD Main
		{
			get { return main; }
			set { main = value; }
		}
		public static Prefs prefs;
		public static Prefs Preferences
		{
			get { return prefs; }
			set { prefs = value; }
		}
		public static DemoMessage demoMessage;
		public static DemoMessage demo
		{
			get { return demoMessage; }
			set { demoMessage = value; }
		}
		public static void init()
		{
			Main.FlyingInfo.Visible = true;
			// joyGetPos returns 0 on success, so rc decides joystick or mouse mode; id 1 is tried
			// only when id 0 fails.
			joyid = 0; rc = Winmm.joyGetPos(joyid, ref ji);
			if (rc != 0) { joyid = 1; rc = Winmm.joyGetPos(joyid, ref ji); }

			if (rc == 0)
			{
				Joystick = true;
				Main.FlyingInfo.Text = "Joystick enabled";
				Main.Bar.Items["toolStripLabelFlyingInfo"].Text = "Flight with joystick enabled";
			}
			else
			{
				Joystick = false;
				Main.FlyingInfo.Text = "Mouse enabled";
				Main.Bar.Items["toolStripLabelFlyingInfo"].Text = "Flight with mouse enabled";
			}

			firstPass=true;
			rotx = 0; roty = 0; rotz = 0;
		}

		public static void simul()
		{
			int timeout = 0;

			if (!prefs.DSDD)
			{
				MessageBox.Show("This function is not available in the demo version. This function may however work for a few seconds on some systems.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			init();

			enabled = true;
			// This scale is undone by the inverse factor after the loop (2 x 25.4 against its
			// inverse, 2 against 0.5), so the two pairs must stay matched; an inch design flies as
			// large as in millimetres.
			if (prefs.units == Prefs.unitType.inches) Plane.rescale(2 * 25.4); else Plane.rescale(2);
			// Fills the screen width and height below the toolbar; the lines after the loop put
			// the control back into the form layout.
			Main.renderControl.Left = 0;
			Main.renderControl.Top = Main.Bar.Height;
			Main.renderControl.Width = Screen.PrimaryScreen.Bounds.Width;
			Main.renderControl.Height = Screen.PrimaryScreen.Bounds.Height;
			Main.renderControl.Visible = true;
			Rendering.initExpert(50);
			speed = 3.0;
			Gl.glLoadIdentity();
			Gl.glTranslatef(0.0f, 0.0f, -1000.0f);
			Gl.glRotatef(-90, 1.0f, 0.0f, 0.0f);
			Gl.glRotatef(-45, 0.0f, 0.0f, 1.0f);
			if (Joystick)
			{
				// The stick position read in init becomes the neutral point that later offsets are
				// measured from.
				njx = ji.wXpos; njy = ji.wYpos;
			}
			Rendering.renderPlane(true);
			enabled = true; Main.Bar.Items["toolStripLabelFlyingInfo"].Visible = true;
			while (enabled && timeout < 100)
			{
				// Without DSDD, timeout gains 1 per frame and the flight stops after 100 frames.
				// With DSDD it stays 0, so only enabled turning false during DoEvents ends the
				// loop.
				timeout = timeout + (prefs.DSDD ? -1 : 0) + 1;
				if (Joystick)
				{
					Winmm.joyGetPos(joyid, ref ji);
					// While the button value is 1, the stick's X axis turns the view about z;
					// otherwise it turns it about x. Y always turns it about y.
					if (ji.wButtons == 1)
					{
						rotz = -(ji.wXpos - njx) / SCALE;
					}
					else
					{
						rotx = -(ji.wXpos - njx) / SCALE;
						rotz = 0;
					}
					roty = (ji.wYpos - njy) / SCALE;
				}
				// The modelview matrix is not reloaded in the loop, so each frame's rotations and
				// its -speed step along x build on the last frame's; a steady stick offset keeps
				// the view turning.
				Gl.glRotatef((float)roty, 0.0f, 1.0f, 0.0f);
				Gl.glRotatef((float)rotx, 1.0f, 0.0f, 0.0f);
				Gl.glRotatef((float)rotz, 0.0f, 0.0f, 1.0f);
				Gl.glTranslatef((float)-speed, 0.0f, 0.0f);
				Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
				Gl.glCallList(1);
				// The device context is fetched and released within each frame, so none is held
				// between frames.
				IntPtr hdc = Tao.Platform.Windows.User.GetDC(main.renderControl.Handle);
				Tao.Platform.Windows.Gdi.SwapBuffers(hdc);
				Tao.Platform.Windows.User.ReleaseDC(main.renderControl.Handle, hdc);
				Application.DoEvents();
			}
			Joystick = false; enabled = false;
			firstPass = true;
			Main.renderControl.Left = Main.Parameters.Width;
			Main.renderControl.Width = Main.Width - Main.DrawArea.Left-10;
			Main.renderControl.Height = Main.Height/2 - Main.Bar.Height;
			Main.renderControl.Top=Main.Bar.Height;
			Main.Bar.Items["toolStripLabelFlyingInfo"].Visible = false;
			if (prefs.units == Prefs.unitType.inches) Plane.rescale(1 / (2 * 25.4)); else Plane.rescale(0.5);
			Rendering.init();
			// timeout is above 0 only when the demo limit ran out.
			if (timeout > 0) { demoMessage.ShowDialog();Main.FlyingPreview.Checked=false; }
			Main.FlyingInfo.Visible = false;
		}


	}

}
