/*
 * Draws a 3D aircraft model with OpenGL, through the Tao bindings, onto the main form's render
 * control. init or initExpert first sets the pixel format on a fetched device context. They then
 * configure depth, blending, lighting and a perspective frustum, and finish with setUpView and
 * renderPlane. renderPlane compiles equipment boxes, wing panels, stabiliser, rudder and the
 * selected fuselage meshes into display list 1 once, replays that list until told to redraw, and
 * swaps buffers. The draw helpers build face normals from cross products and average neighbouring
 * ones per vertex, so shading comes out smooth. All state is static, so Main, Preferences and
 * objectListGetSet must be assigned before any init call.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Tao.Platform.Windows;
using Tao.OpenGl;
using RcCADcs.Modules;

namespace RcCADcs
{
    public static class Rendering
    {
        // constants
        const int PFD_TYPE_RGBA = 0;
        const int PFD_TYPE_COLORINDEX = 1;
        const int PFD_MAIN_PLANE = 0;
        /// <summary>
        /// Win32 pixel format flags; SetupPixelFormat ORs three of them into dwFlags, and
        /// SetupPalette tests PFD_NEED_PALETTE against the flags read back from the device context.
        /// </summary>
        const int PFD_DOUBLEBUFFER = 1;
        const int PFD_DRAW_TO_WINDOW = 4;
        const int PFD_SUPPORT_OPENGL = 32;
        const int PFD_NEED_PALETTE = 128;

        // OpenGL specific data members
        static IntPtr hPalette = IntPtr.Zero;  // Handle to logical palette
        /// <summary>
        /// Only initExpert assigns this; terminate unbinds and deletes it only when it is non-zero.
        /// </summary>
        static IntPtr hGLRC = IntPtr.Zero;     // Handle to rendering context
        /// <summary>
        /// init resets these three to zero; nothing else in this class reads them.
        /// </summary>
        public static float xAngle;
        public static float yAngle;
        public static float zAngle;
        static byte doubleBuffer = 1;
        /// <summary>
        /// Becomes 1 once renderPlane has compiled display list 1; both init methods reset it to 0
        /// so their closing renderPlane call recompiles the list in the current context.
        /// </summary>
        static byte displayListInited=0;

        //--------

        public static int sizex;
        public static int sizeini;
        public static int xold;
        public static int yold;

        public static double x_rot_old=0.0;
        public static double y_rot_old=0.0;

        /// <summary>
        /// init and initExpert set this pair to 900 and 450, but then call setUpView with zeros, so
        /// the first frame has only the fixed -90 degree tilt.
        /// </summary>
        public static double x_rot_set=0.0;
        public static double y_rot_set=0.0;

        public static double x_pan_old=0.0;
        public static double y_pan_old=0.0;

        public static double x_pan_set=0.0;
        public static double y_pan_set=0.0;

        public static double y_trans_old=0.0;
        public static double y_trans_set=0.0;

        
        /// <summary>
        /// Scratch result of norm_sum, overwritten by every setVertex and showNormal call.
        /// </summary>
        static Vector mean;
        /// <summary>
        /// Both init methods clear this flag before any GL setup.
        /// </summary>
        public static bool renderNow = false;

        public static bool panEdit = false;
        public static bool rotationEdit = false;
        public static bool distanceEdit = false;

        static byte[] texture;
        
        //---------
        static Prefs prefs;
        
        /// <summary>
        /// Must be set through Main before FatalError, init or renderPlane, all of which
        /// dereference it.
        /// </summary>
        static RC_CAD main;

        public static RC_CAD Main
        {
            get { return main; }
            set { main = value; }
        }

        /// <summary>
        /// setUpView reads prefs.units, and both init methods call setUpView, so this must be set
        /// before either runs.
        /// </summary>
        public static Prefs Preferences
        {
            get { return prefs; }
            set { prefs = value; }
        }

        /// <summary>
        /// renderPlane indexes this list's items by fuselage number, so it needs at least
        /// Fuselage.nb_fus items whose Tag text is "True" or "False".
        /// </summary>
        static ObjectList objectList;

        public static ObjectList objectListGetSet
        {
            get { return objectList; }
            set { objectList = value; }
        }

        /// <summary>
        /// Shows a modal stop box titled with the assembly name of main's type, then ends the
        /// process with exit code 0, so callers never get control back.
        /// </summary>
        public static void FatalError(string strMessage)
        {
            // show a message box with the error
            MessageBox.Show("Fatal Error: " + strMessage, "Fatal Error In " + main.GetType().Assembly.GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Stop);

            // exit the application
            Environment.Exit(0);
        }

        /// <summary>
        /// Sets the pixel format of the DC passed in, which the caller fetches from renderControl
        /// and releases.
        /// </summary>
        public static void SetupPixelFormat(IntPtr hdc)
        {
            // Fills a descriptor, asks the driver for the closest matching format and applies it
            // to hdc; the caller owns hdc and releases it afterwards.
            int pixelformat = 0;    // gets returned from the pixel format call

            // describes the properties of our requested pixel format
            Gdi.PIXELFORMATDESCRIPTOR pfd;
            pfd = new Gdi.PIXELFORMATDESCRIPTOR();

            // define our pixel format descriptor
            pfd.nSize = (short)Marshal.SizeOf(pfd);
            pfd.nVersion = 1;
            // 4 | 32 | 1 gives 37: a window target, OpenGL support and double buffering, which
            // renderPlane relies on when it swaps buffers.
            pfd.dwFlags = PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER;
            pfd.iPixelType = PFD_TYPE_RGBA;    // change this to PFD_TYPE_COLORINDEX for index base colors
            // 16 colour bits and 32 depth bits are only a request; ChoosePixelFormat returns the
            // closest format the driver offers, which may have other sizes.
            pfd.cColorBits = 16;
            pfd.cDepthBits = 32;
            pfd.iLayerType = PFD_MAIN_PLANE;

            // bail if no DC was created
            if (hdc == IntPtr.Zero)
            {
                // The descriptor is already filled by this point; FatalError ends the process, so
                // a zero handle never reaches ChoosePixelFormat.
                FatalError("Can not create a GL device context.");
                Environment.Exit(-1);
            }

            // check if a suitable pixel format is supported - i.e. did I choose good settings?
            pixelformat = Gdi.ChoosePixelFormat(hdc, ref pfd);

            // were we returned a valid pixel format?
            // ChoosePixelFormat returns 0 on failure to retrieve valid pixel format
            if (pixelformat == 0)
            {
                // FatalError exits, so SetPixelFormat below never runs with format index zero.
                FatalError("Could not retrieve pixel format!");
            }

            // it's ok so set it
            Gdi.SetPixelFormat(hdc, pixelformat, ref pfd);
        }

        /// <summary>
        /// Sets up GL on renderControl in the control's own context, made current here, with a
        /// fixed half-width of 100 at the near plane, then draws a first frame.
        /// </summary>
        public static void init()
        {
            double h;
            double x;
            float[] col = new float[4];
            // Unlike initExpert, this path creates no context of its own; it uses the control's
            // context via MakeCurrent, and hGLRC stays as it was.
            renderNow = false;

            xAngle=0.0f;
            yAngle=0.0f;
            zAngle=0.0f;
            doubleBuffer = 1;
            // Resetting to 0 makes the renderPlane call at the end compile display list 1 afresh
            // instead of replaying a list from another context.
            displayListInited = 0;

            // A fresh device context is fetched before each step and released after it; the
            // palette step reads the pixel format, so it runs once the format is set.
            IntPtr hdc = User.GetDC(Main.renderControl.Handle);
            SetupPixelFormat(hdc);
            User.ReleaseDC(Main.renderControl.Handle, hdc);

            hdc = User.GetDC(Main.renderControl.Handle);
            SetupPalette(hdc);
            User.ReleaseDC(Main.renderControl.Handle, hdc);

            // make the control's own rendering context the current one
            Main.renderControl.MakeCurrent();

            // basic setup of the OpenGL environment
            Gl.glEnable(Gl.GL_NORMALIZE);
            Gl.glEnable(Gl.GL_DITHER);
            // With clear depth 1.0 and LEQUAL, fragments exactly at the far plane still pass, and
            // a surface redrawn at equal depth is not rejected.
            Gl.glDepthFunc(Gl.GL_LEQUAL);
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glClearDepth(1.0f);				
            
            Gl.glClearColor(0.0f, 0.0f, 0.0f, 0.0f);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_LIGHT0);
            Gl.glEnable(Gl.GL_BLEND);
            // Standard alpha blending; setObjectColor gives every material alpha 0.7, so any part
            // drawn while blending is enabled shows as translucent.
            Gl.glBlendFunc( Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            // Set up the light parameters

            float[] light_position=new float[4];
			light_position[0]=0.0f;
			// w = 0 makes LIGHT0 directional here; setUpView replaces it with a positional light
			// (w = 1) every time the view is rebuilt.
			light_position[1]=-1000.0f;
			light_position[2]=1000.0f;
			light_position[3]=0.0f;
			Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION,light_position);

			// Ambient/diffuse and specular start black and emission is zero, so geometry stays
			// dark until setObjectColor sets a colour; the 0.45 global ambient below keeps faces
			// turned away from the light visible.
			col[0]=0.0f;col[1]=0.0f;col[2]=0.0f;col[3]=1.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_AMBIENT_AND_DIFFUSE,col);
			col[0]=0.0f;col[1]=0.0f;col[2]=0.0f;col[3]=1.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_SPECULAR,col);
			col[0]=0.0f;col[1]=0.0f;col[2]=0.0f;col[3]=0.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_EMISSION,col);

			// col[3] keeps the 0 written for emission, so the global ambient alpha is 0.
			col[0]=0.45f;col[1]=0.45f;col[2]=0.45f;
			Gl.glLightModelfv( Gl.GL_LIGHT_MODEL_AMBIENT, col);

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            // A half-width of 100 at near plane 100 gives a 90 degree horizontal field of view; h
            // keeps the aspect ratio, e.g. an 800x600 control gives h = 100*600/800 = 75, so the
            // control's width must be non-zero.
            x=100.0;
		    h=x * Main.renderControl.Height / Main.renderControl.Width;
		    Gl.glFrustum(-x, x, -h, h, 100.0, 10000.0);

            // The viewport covers the whole control; the frustum above matches its current size,
            // so a resize needs a fresh init to keep proportions.
            Gl.glViewport(0, 0,Main.renderControl.Width, Main.renderControl.Height);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            
            x_rot_set=900;
            y_rot_set=450;
		    // Sets the modelview with zero pan, zoom and rotation, then draws and swaps the first
		    // frame.
		    setUpView(0,0, 0, 0 , 0);
		    renderPlane(false);         
        }


        /// <summary>
        /// Repeats init's GL setup, but creates and owns its own rendering context in hGLRC and
        /// takes the frustum half-width from the caller; the angle fields are left as they are.
        /// </summary>
        public static void initExpert(double maxFrustrum_x)
        {
            // create a new OpenGL rendering context
            double h;
            float[] col = new float[4];
            renderNow = false;

            doubleBuffer = 1;
            displayListInited = 0;

            IntPtr hdc = User.GetDC(Main.renderControl.Handle);
            SetupPixelFormat(hdc);
            User.ReleaseDC(Main.renderControl.Handle, hdc);

            hdc = User.GetDC(Main.renderControl.Handle);
            SetupPalette(hdc);
            User.ReleaseDC(Main.renderControl.Handle, hdc);

            hdc = User.GetDC(Main.renderControl.Handle);
            // create rendering context and make it current; the one an earlier call made is
            // deleted first, and terminate deletes this one
            Wgl.wglDeleteContext(hGLRC);
            // The new context is bound to the control's window through a device context that is
            // released right after; terminate deletes this context later.
            hGLRC = Wgl.wglCreateContext(hdc);
            Wgl.wglMakeCurrent(hdc, hGLRC);
            User.ReleaseDC(Main.renderControl.Handle, hdc);
            
            // basic setup of the OpenGL environment
            Gl.glEnable(Gl.GL_NORMALIZE);
            Gl.glEnable(Gl.GL_DITHER);
            Gl.glDepthFunc(Gl.GL_LEQUAL);
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            Gl.glClearDepth(1.0f);				
            
            Gl.glClearColor(0.0f, 0.0f, 0.0f, 0.0f);
            Gl.glEnable(Gl.GL_LIGHTING);
            Gl.glEnable(Gl.GL_LIGHT0);
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc( Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            // Set up the light parameters

            float[] light_position=new float[4];
			light_position[0]=0.0f;
			light_position[1]=-1000.0f;
			light_position[2]=1000.0f;
			light_position[3]=0.0f;
			Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION,light_position);

			col[0]=0.0f;col[1]=0.0f;col[2]=0.0f;col[3]=1.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_AMBIENT_AND_DIFFUSE,col);
			col[0]=0.0f;col[1]=0.0f;col[2]=0.0f;col[3]=1.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_SPECULAR,col);
			col[0]=0.0f;col[1]=0.0f;col[2]=0.0f;col[3]=0.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_EMISSION,col);

			col[0]=0.45f;col[1]=0.45f;col[2]=0.45f;
			Gl.glLightModelfv( Gl.GL_LIGHT_MODEL_AMBIENT, col);

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            
		    // e.g. maxFrustrum_x 200 on an 800x600 control gives h = 150; at near plane 100 that
		    // widens the horizontal view to about 127 degrees.
		    h=maxFrustrum_x * Main.renderControl.Height / Main.renderControl.Width;
		    Gl.glFrustum(-maxFrustrum_x, maxFrustrum_x, -h, h, 100.0, 10000.0);

            Gl.glViewport(0, 0,Main.renderControl.Width, Main.renderControl.Height);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            
            x_rot_set=900;
            y_rot_set=450;
		    setUpView(0,0, 0, 0 , 0);
		    renderPlane(false);         
        }
        
        /// <summary>
        /// Clears colour and depth, then either replays display list 1, or on the first call or
        /// when redraw is true recompiles it with COMPILE_AND_EXECUTE, so the frame draws while it
        /// compiles. Callers must pass true after the model changes, or the stale list is shown.
        /// </summary>
        public static void renderPlane(bool redraw)
        {
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);

            if(displayListInited==1  && !redraw)
              Gl.glCallList(1);
            else
            {
                    Gl.glNewList(1, Gl.GL_COMPILE_AND_EXECUTE);
                    // Called inside the open list, so any GL commands it issues are recorded along
                    // with the geometry.
                    RcCADcs.Modules.Plane.create();

		            // Blending stays off for the equipment, wings, stabiliser and rudder; the
		            // fuselage loop below switches it for each mesh.
		            Gl.glDisable(Gl.GL_BLEND);

		            drawEquipment();

		            // Wing panels are 1-based, from 1 to MainWing.nb_pan; each is drawn as a left
		            // and a mirrored right half.
		            for(int i=1; i<=MainWing.nb_pan; ++i)
		            {
                 
                        setObjectColor(RcCADcs.Modules.Plane.WingA[i].color);
			            drawLeftWingSection(RcCADcs.Modules.Plane.WingA[i].LeftGetSet);
                        drawRightWingSection(RcCADcs.Modules.Plane.WingA[i].RightGetSet);
 
                    }

                    setObjectColor(RcCADcs.Modules.Plane.Stab.color);
                    drawLeftWingSection(RcCADcs.Modules.Plane.Stab.LeftGetSet);
                    drawRightWingSection(RcCADcs.Modules.Plane.Stab.RightGetSet);

                    setObjectColor(RcCADcs.Modules.Plane.Rudder.color);
                    drawVertWingSection(RcCADcs.Modules.Plane.Rudder);

                    for(int i=0; i<Fuselage.nb_fus; ++i)
		            {
                        // Only meshes whose list item Tag text parses as true are drawn;
                        // bool.Parse throws on any other text. List item i maps to mesh i+1,
                        // because meshes are 1-based.
                        if(bool.Parse(objectList.ListView.Items[(int)(i)].Tag.ToString()))
                        {
                            setObjectColor(RcCADcs.Modules.Fuselage.fuselageMeshSection[i+1].color);
				            // Transparent meshes are drawn with blending on and so pick up the 0.7
				            // alpha from setObjectColor; opaque ones turn it off.
				            if(RcCADcs.Modules.Fuselage.fuselageMeshSection[i+1].transparent == true)
				            {	Gl.glEnable(Gl.GL_BLEND);}	
				            else
				            { Gl.glDisable(Gl.GL_BLEND);Gl.glHint(Gl.GL_LINE_SMOOTH_HINT, Gl.GL_NICEST);}
                                drawMeshSection(RcCADcs.Modules.Fuselage.fuselageMeshSection[i+1]);
                        }
                    }
                    Gl.glEndList();
                    // Marks the list as valid, so later calls with redraw false only replay it.
                    displayListInited=1;
                }

            // A device context is fetched for the swap and released straight after, the same
            // per-step pattern init uses.
            IntPtr hdc=Tao.Platform.Windows.User.GetDC(main.renderControl.Handle);
		    Gdi.SwapBuffers(hdc);
		    User.ReleaseDC(main.renderControl.Handle, hdc);
  
        }
        


	    /// <summary>
	    /// Rebuilds the modelview from identity. It pushes the scene 1000 units away, applies pan
	    /// (divided by 5) and zoom (ytrans times 5, moving further as it grows), then tilts -90
	    /// degrees about X so model Z points up on screen. It then turns xrot/10 degrees about Z
	    /// and yrot/10 degrees about a horizontal axis turned by -xrot. Example: xpan 50 shifts 10
	    /// units right; ytrans 20 moves the model 100 units further back.
	    /// </summary>
	    public static void setUpView(float xpan, float ypan, float ytrans, float xrot,float yrot)
        {

            Gl.glLoadIdentity();
	
            Gl.glTranslatef(0,0,-1000);

            Gl.glTranslatef(xpan/5,0,0);

            Gl.glTranslatef(0,ypan/5,0);

            Gl.glTranslatef(0,0,-ytrans*5);
            
            Gl.glRotatef(-90,1,0,0);
            Gl.glRotatef(xrot/10,0,0,1);
            Gl.glRotatef(yrot/10,(float)Math.Cos(-3.14*xrot/10/180),(float)Math.Sin(-3.14*xrot/10/180),0);
            float[] light_position=new float[4];
            
            // 3.14 approximates pi to turn xrot/10 and yrot/10 degrees into radians; the light
            // sits 1000 units from the origin in a direction built from the same angles.
            light_position[0]=(float)(-1000*Math.Sin((3.14*xrot/10/180))*Math.Cos((3.14*yrot/10/180)));
            light_position[1]=(float)(-1000*Math.Cos((3.14*xrot/10/180))*Math.Cos((3.14*yrot/10/180)));
			light_position[2]=(float)(1000* Math.Sin((3.14*yrot/10/180)));
			light_position[3]=1.0f;
			
            
            // Set after the rotations, so GL transforms this position by them, but before the
            // scale and centring below, which therefore do not move the light.
            Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION,light_position);
            
            
		    if(prefs.units == Prefs.unitType.inches)
            {
                // Inch models are enlarged 25 times, so they show at a size similar to millimetre
                // ones.
                Gl.glScalef(25,25,25);
            
            }

 	        // Centres the fuselage along X by shifting by the midpoint of startpoint and
 	        // lengthPoint, e.g. 0 and 800 give -400; this is applied after scaling, so it is in
 	        // model units.
 	        Gl.glTranslatef(-(float)((RcCADcs.Modules.Fuselage.startpoint+RcCADcs.Modules.Fuselage.lengthPoint)/2),0,0);
	    

        }



        
        
        /// <summary>
        /// Draws one left wing panel between two airfoil outlines of nb points each (1-based): a
        /// triangle strip of skin, then a cap strip over the airfoil2 outline. Face normals are
        /// computed for points 2..nb-1, copied to the two ends, and averaged per vertex by
        /// setVertex. nb must be at least 3 so that the copied end normals come from computed
        /// entries.
        /// </summary>
        private static void drawLeftWingSection(WingSection ws)
        {
 
		    short i=0;
		    Vector[] n1_tab=null;
		    Vector[] n2_tab=null;
		    Vector n=new Vector();
		    // Sized nb+1 so that index nb is valid; slot 0 is never used.
		    n1_tab=new Vector[ws.nb+1];
		    n2_tab=new Vector[ws.nb+1];
            ws.textureMap();


		    for(i=2; i<= ws.nb-1; i++)
	        {

                // Argument order fixes the sign of the cross product; drawRightWingSection
                // exchanges the roles of the two airfoils to get the opposite sign for the
                // mirrored half.
                n1_tab[i]=normalCompute(ws.airfoil2Get(i),ws.airfoil1Get(i), ws.airfoil2Get(i+1));
             

                n2_tab[i]=normalCompute(ws.airfoil1Get(i),ws.airfoil2Get(i), ws.airfoil1Get(i-1));
            
            }
			n1_tab[1] = n1_tab[2];
			n2_tab[1] = n2_tab[2];
			n1_tab[ws.nb] =n1_tab[ws.nb-1];
			n2_tab[ws.nb] =n2_tab[ws.nb-1];


		    
		    
		    // The strip alternates airfoil1 and airfoil2 at each index, so every two consecutive
		    // indices form one quad of skin.
		    Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

            // Texture u comes from the per-point tex values; v is 0 along airfoil1 and 1 along
            // airfoil2, which stretches the image across the span.
            if(ws.texture_loaded)
            {
                for(i=1; i<=ws.nb; i++)
                {
                    
                    setVertex(ws.airfoil1Get(i),n1_tab[i],n2_tab[i], ws.tex1get(i),0.0);
                    setVertex(ws.airfoil2Get(i),n1_tab[i],n2_tab[i], ws.tex2get(i),1.0);
            

                }

            }
            else
            {
                for(i=1; i<=ws.nb; i++)
                {
                    // -1 for both coordinates tells setVertex to send no texture coordinate.
                    setVertex(ws.airfoil1Get(i),n1_tab[i],n2_tab[i], -1, -1);
                    setVertex(ws.airfoil2Get(i),n1_tab[i],n2_tab[i], -1, -1);
            

                }


            }

           

		    n.x=1;
		    n.y=0;
		    n.z=0;
		
		    // Re-emits point 1 of both outlines with a +X normal, which closes the skin strip back
		    // at its start.
		    setRawVertex(ws.airfoil1Get(1), n, -1,-1);
		    setRawVertex(ws.airfoil2Get(1), n, -1,-1);
		    
		    
            Gl.glEnd();

          
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

        
		    n.x=0;
		    n.y=1;
		    n.z=0;
            // The cap zig-zags between point nb-i+1 and point i of airfoil2, pairing the two
            // halves of the outline; e.g. nb = 6 emits (6,1), (5,2), (4,3). Only the airfoil2 end
            // is capped, with normal +Y.
            for(i=1; i<= ws.nb/2; i++)
            {
                setRawVertex(ws.airfoil2Get(ws.nb-i+1),n, -1, -1);
                setRawVertex(ws.airfoil2Get(i), n , -1, -1);
            }

            Gl.glEnd();


            // Leaves texturing disabled for whatever is drawn next.
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            // Blocks until GL has finished all commands issued so far.
            Gl.glFinish();
        
        }


        /// <summary>
        /// Mirror of drawLeftWingSection: normals are computed with the airfoils' roles exchanged,
        /// texture u is negated so the image appears mirrored, and the cap normal is -Y.
        /// </summary>
        private static void drawRightWingSection(WingSection ws)
        {
 
		    int i=0;
		    Vector[] n1_tab=null;
		    Vector[] n2_tab=null;
		    Vector n=new Vector();
		    n1_tab=new Vector[ws.nb+1];
		    n2_tab=new Vector[ws.nb+1];
            ws.textureMap();


		    for(i=2; i<= ws.nb-1; i++)
	        {

                n1_tab[i]=normalCompute(ws.airfoil1Get(i),ws.airfoil2Get(i), ws.airfoil1Get(i+1));
             

                n2_tab[i]=normalCompute( ws.airfoil2Get(i),ws.airfoil1Get(i), ws.airfoil2Get(i-1));
            
            }
			n1_tab[1] = n1_tab[2];
			n2_tab[1] = n2_tab[2];
			n1_tab[ws.nb] =n1_tab[ws.nb-1];
			n2_tab[ws.nb] =n2_tab[ws.nb-1];


		    
		    
		    Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

            if(ws.texture_loaded)
            {
                for(i=1; i<=ws.nb; i++)
                {
                    
                    // Negated u mirrors the texture relative to the left half.
                    setVertex(ws.airfoil1Get(i),n1_tab[i],n2_tab[i], -ws.tex1get(i),0.0);
                    setVertex(ws.airfoil2Get(i),n1_tab[i],n2_tab[i], -ws.tex2get(i),1.0);
            

                }

            }
            else
            {
                for(i=1; i<=ws.nb; i++)
                {
                    setVertex(ws.airfoil1Get(i),n1_tab[i],n2_tab[i], -1, -1);
                    setVertex(ws.airfoil2Get(i),n1_tab[i],n2_tab[i], -1, -1);
            

                }


            }

           

		    n.x=1;
		    n.y=0;
		    n.z=0;
		
		    setRawVertex(ws.airfoil1Get(1), n, -1,-1);
		    setRawVertex(ws.airfoil2Get(1), n, -1,-1);
		    
		    
            Gl.glEnd();

          
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
		    n.x=0;
		    n.y=-1;
		    n.z=0;
            for(i=1; i<= ws.nb/2; i++)
            {
                setRawVertex(ws.airfoil2Get(ws.nb-i+1),n, -1, -1);
                setRawVertex(ws.airfoil2Get(i), n , -1, -1);
            }
            Gl.glEnd();


            Gl.glDisable(Gl.GL_TEXTURE_2D);

            Gl.glFinish();
        
        }



        /// <summary>
        /// Draws the rudder from two outlines of nb points, treated as two halves split at nb/2.
        /// The normals use one vertex pattern in each half, with separate cases at 1, nb/2, nb/2+1
        /// and nb, so no index 0 or nb+1 is read. Skin and cap are drawn once from airfoil*Get(...,
        /// false), and again from the true variant when offset1 or offset2 is non-zero.
        /// </summary>
        private static void drawVertWingSection(VertWingSection ws)
        {
 
		    int i=0;
		    Vector[] n1_tab=null;
		    Vector[] n2_tab=null;
		    Vector n=new Vector();
		    n1_tab=new Vector[ws.nb+1];
		    n2_tab=new Vector[ws.nb+1];

            ws.textureMap();



            i=1;
            // Point 1 has no predecessor, so its normals use point i+1 only.
            n1_tab[i]=normalCompute(ws.airfoil1Get(i,false),ws.airfoil2Get(i,false), ws.airfoil1Get(i+1,false));
            n2_tab[i]=normalCompute(ws.airfoil2Get(i,false),ws.airfoil2Get(i+1,false), ws.airfoil1Get(i,false));
        
            for(i=2; i<= ws.nb/2-1; i++)
	        {

                n1_tab[i]=normalCompute(ws.airfoil1Get(i,false),ws.airfoil2Get(i,false), ws.airfoil1Get(i+1,false));
            
                n2_tab[i]=normalCompute(ws.airfoil2Get(i,false),ws.airfoil1Get(i,false), ws.airfoil2Get(i-1,false));
            
            }

            i=ws.nb/2;
            // At nb/2 the next index belongs to the other half, so this case uses i-1 instead.
            n1_tab[i]=normalCompute(ws.airfoil1Get(i,false),ws.airfoil1Get(i-1,false), ws.airfoil2Get(i,false));
            n2_tab[i]=normalCompute(ws.airfoil2Get(i,false),ws.airfoil1Get(i,false), ws.airfoil2Get(i-1,false));
            
	        
            i=ws.nb/2+1;
            // nb/2+1 starts the second half; like point 1 it uses its successor.
            n1_tab[i]=normalCompute(ws.airfoil1Get(i,false),ws.airfoil2Get(i,false), ws.airfoil1Get(i+1,false));
            n2_tab[i]=normalCompute(ws.airfoil2Get(i,false),ws.airfoil2Get(i+1,false), ws.airfoil1Get(i,false));
            
            
            for(i=ws.nb/2+2; i<= ws.nb-1; i++)
	        {

                n1_tab[i]=normalCompute(ws.airfoil1Get(i,false),ws.airfoil1Get(i-1,false), ws.airfoil2Get(i,false));
            
                n2_tab[i]=normalCompute(ws.airfoil2Get(i,false),ws.airfoil2Get(i+1,false), ws.airfoil1Get(i,false));
            
            }

            i=ws.nb;
            // The last point has no successor, so it uses i-1 only.
            n1_tab[i]=normalCompute(ws.airfoil1Get(i,false),ws.airfoil1Get(i-1,false), ws.airfoil2Get(i,false));
            n2_tab[i]=normalCompute(ws.airfoil2Get(i,false),ws.airfoil1Get(i,false), ws.airfoil2Get(i-1,false));
  

            // The strip starts and ends on point 1, closing the outline; that vertex averages the
            // normals of points 1 and nb, while interior points use one normal each.
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

            if(ws.texture_loaded)
            {
                // v is 1 along airfoil1 and 0 along airfoil2, the reverse of the wing sections.
                setVertex(ws.airfoil1Get(1,false),n1_tab[1],n1_tab[ws.nb], ws.tex1get(1),1.0);
                setVertex(ws.airfoil2Get(1,false),n2_tab[1],n2_tab[ws.nb], ws.tex2get(1),0.0);

                for(i=2; i<=ws.nb-1; i++)
                {
                    
                  setRawVertex(ws.airfoil1Get(i,false),n1_tab[i],ws.tex1get(i),1.0);
                  setRawVertex(ws.airfoil2Get(i,false),n2_tab[i],ws.tex2get(i),0.0);
                    
                }
                
                
                // The closing vertex repeats point 1's position but takes point nb's texture u, so
                // the image does not wrap back across the last face.
                setVertex(ws.airfoil1Get(1,false),n1_tab[1],n1_tab[ws.nb],  ws.tex1get(ws.nb),1.0);
                setVertex(ws.airfoil2Get(1,false),n2_tab[1],n2_tab[ws.nb], ws.tex2get(ws.nb),0.0);
                }
            else
            {
                setVertex(ws.airfoil1Get(1,false),n1_tab[1],n1_tab[ws.nb], -1,-1);
                setVertex(ws.airfoil2Get(1,false),n2_tab[1],n2_tab[ws.nb], -1,-1);

                for(i=2; i<=ws.nb-1; i++)
                {
                    
                  setRawVertex(ws.airfoil1Get(i,false),n1_tab[i],-1,-1);
                  setRawVertex(ws.airfoil2Get(i,false),n2_tab[i],-1,-1);
                    
                }
                
                
                setVertex(ws.airfoil1Get(1,false),n1_tab[1],n1_tab[ws.nb],  -1,-1);
                setVertex(ws.airfoil2Get(1,false),n2_tab[1],n2_tab[ws.nb], -1,-1);

            }
            Gl.glEnd();
 
                       
            Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

		    n.x=0;
		    n.y=0;
		    n.z=1;

            // Caps the airfoil2 outline with normal +Z by pairing point nb-i+1 with i+1; e.g. nb =
            // 8 emits (8,2), (7,3), (6,4). Point 1 is not part of this cap.
            for(i=1; i<= ws.nb/2-1; i++)
            {
                setRawVertex(ws.airfoil2Get(ws.nb-i+1,false),n, -1, -1);
                setRawVertex(ws.airfoil2Get(i+1,false), n , -1, -1);
            }

            Gl.glEnd();



            
            // The second copy uses the same normals and texture coordinates as the first; only the
            // positions come from the true variant.
            if(ws.offset1 != 0 || ws.offset2 != 0)
            {
                  Gl.glBegin(Gl.GL_TRIANGLE_STRIP);
                  if(ws.texture_loaded)
                  {
                        setVertex(ws.airfoil1Get(1,true),n1_tab[1],n1_tab[ws.nb], ws.tex1get(1),1.0);
                        setVertex(ws.airfoil2Get(1,true),n2_tab[1],n2_tab[ws.nb], ws.tex2get(1),0.0);

                        for(i=2; i<=ws.nb-1; i++)
                        {
                            
                          setRawVertex(ws.airfoil1Get(i,true),n1_tab[i],ws.tex1get(i),1.0);
                          setRawVertex(ws.airfoil2Get(i,true),n2_tab[i],ws.tex2get(i),0.0);
                            
                        }
                        
                        
                        setVertex(ws.airfoil1Get(1,true),n1_tab[1],n1_tab[ws.nb],  ws.tex1get(ws.nb),1.0);
                        setVertex(ws.airfoil2Get(1,true),n2_tab[1],n2_tab[ws.nb], ws.tex2get(ws.nb),0.0);
                        }
                    else
                    {
                        setVertex(ws.airfoil1Get(1,true),n1_tab[1],n1_tab[ws.nb], -1,-1);
                        setVertex(ws.airfoil2Get(1,true),n2_tab[1],n2_tab[ws.nb], -1,-1);

                        for(i=2; i<=ws.nb-1; i++)
                        {
                            
                          setRawVertex(ws.airfoil1Get(i,true),n1_tab[i],-1,-1);
                          setRawVertex(ws.airfoil2Get(i,true),n2_tab[i],-1,-1);
                            
                        }
                        
                        
                        setVertex(ws.airfoil1Get(1,true),n1_tab[1],n1_tab[ws.nb],  -1,-1);
                        setVertex(ws.airfoil2Get(1,true),n2_tab[1],n2_tab[ws.nb], -1,-1);

                    }
                    Gl.glEnd();
         
                               
                    Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

        		    n.x=0;
		            n.y=0;
		            n.z=1;

                  for(i=1; i<= ws.nb/2-1; i++)
                  {
                     setRawVertex(ws.airfoil2Get(ws.nb-i+1,true),n, -1, -1);
                     setRawVertex(ws.airfoil2Get(i+1,true), n , -1, -1);
                  }

                  Gl.glEnd();

            }


            Gl.glDisable(Gl.GL_TEXTURE_2D);

            Gl.glFinish();
        
        }



        /// <summary>
        /// Draws a mesh of nb_sections rings of nb_cross points as one strip per pair of
        /// neighbouring rings, closing each ring back at point 1. When shift is non-zero, it draws
        /// the whole mesh again from SectionGet(..., true). Each face normal comes from a point,
        /// its ring neighbour and the same point on the next ring.
        /// </summary>
        private static void drawMeshSection(MeshSections ms)
        {
 
		    int i=0;
        	int j=0;
            Vector[,] n_tab=null;


            // Indexed [point, section], both 1-based; row and column 0 stay unused.
            n_tab=new Vector[ms.nb_cross+1, ms.nb_sections+1];
            ms.textureMap();

            // The last ring has no next ring, so it copies the normals of the ring before it.
            for(j=1; j<=ms.nb_sections; ++j)
			{
			    if(j<ms.nb_sections)
                {
				    for(i=1; i<=ms.nb_cross-1; i++)
                        n_tab[i,j]=normalCompute(
						ms.SectionGet(i,j,false),
						ms.SectionGet(i+1, j,false),
						ms.SectionGet(i, j+1,false));
				    // The last point of a ring wraps to point 1 as its neighbour.
				    i=ms.nb_cross;
				    n_tab[i,j]=normalCompute(
					    ms.SectionGet(i,j,false),
					    ms.SectionGet(1, j,false),
					    ms.SectionGet(i, j+1,false));

			    }
			    else
				    for(i=1; i<=ms.nb_cross; i++)
					    n_tab[i, j] = n_tab[i, j-1];
			}
	    
		    // Called for their effect on ms; no result is read here.
		    ms.maxElevationPoint();
		    ms.minElevationPoint();
		    ms.startpoint();
		    ms.lengthPoint();
		    
		    for(j=1; j<=ms.nb_sections-1; ++j)
		    {
	    
			    Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

			    // Point 1 averages its normal with the last point's, which smooths the seam where
			    // the ring closes.
			    setVertex(ms.SectionGet(1,j,false),n_tab[1,j],n_tab[ms.nb_cross, j], ms.texGet(1,j).x, ms.texGet(1,j).y);
			    setVertex(ms.SectionGet(1,j+1,false),n_tab[1,j+1],n_tab[ms.nb_cross, j+1], ms.texGet(1,j+1).x, ms.texGet(1,j+1).y);
	    	
			    for(i=2; i<=ms.nb_cross; ++i) 
			    {
				    // Each point averages its own face normal with the previous point's, so
				    // shading is smooth around the ring.
				    setVertex(ms.SectionGet(i,j,false),n_tab[i,j],n_tab[i-1, j], ms.texGet(i,j).x, ms.texGet(i,j).y);
				    setVertex(ms.SectionGet(i,j+1,false),n_tab[i,j+1],n_tab[i-1, j+1], ms.texGet(i,j+1).x, ms.texGet(i,j+1).y);
			    }
			    // Closes the ring on point 1's position, but with point nb_cross's texture
			    // coordinates.
			    setVertex(ms.SectionGet(1,j,false),n_tab[1,j],n_tab[ms.nb_cross, j], ms.texGet(ms.nb_cross, j).x, ms.texGet(ms.nb_cross, j).y);
			    setVertex(ms.SectionGet(1,j+1,false),n_tab[1,j+1],n_tab[ms.nb_cross, j+1],  ms.texGet(ms.nb_cross, j+1).x, ms.texGet(ms.nb_cross, j+1).y);

			    Gl.glEnd();
		    }

            // The extra pass reuses n_tab computed from the unshifted points.
            if(ms.shift != 0)
            {
                   for(j=1; j<=ms.nb_sections-1; ++j)
	               {
	        
			              Gl.glBegin(Gl.GL_TRIANGLE_STRIP);

			              setVertex(ms.SectionGet(1,j,true),n_tab[1,j],n_tab[ms.nb_cross, j], ms.texGet(1,j).x, ms.texGet(1,j).y);
			              setVertex(ms.SectionGet(1,j+1,true),n_tab[1,j+1],n_tab[ms.nb_cross, j+1], ms.texGet(1,j+1).x, ms.texGet(1,j+1).y);
	    	        
			              for(i=2; i<=ms.nb_cross; ++i) 
			              {
				              setVertex(ms.SectionGet(i,j,true),n_tab[i,j],n_tab[i-1, j], ms.texGet(i,j).x, ms.texGet(i,j).y);
				              setVertex(ms.SectionGet(i,j+1,true),n_tab[i,j+1],n_tab[i-1, j+1], ms.texGet(i,j+1).x, ms.texGet(i,j+1).y);
			              }
			              setVertex(ms.SectionGet(1,j,true),n_tab[1,j],n_tab[ms.nb_cross, j], ms.texGet(ms.nb_cross, j).x, ms.texGet(ms.nb_cross, j).y);
			              setVertex(ms.SectionGet(1,j+1,true),n_tab[1,j+1],n_tab[ms.nb_cross, j+1],  ms.texGet(ms.nb_cross, j+1).x, ms.texGet(ms.nb_cross, j+1).y);

			              Gl.glEnd();
		           }
            }

            Gl.glDisable(Gl.GL_TEXTURE_2D);
            Gl.glFinish();
        
        }
        




        /// <summary>
        /// Draws each equipment item 1..nb_servos as an axis-aligned box, starting at LocationGet
        /// and spanning VolumeGet. A quad strip wraps the four faces around X, and two quads close
        /// the ends at x and x+vol.x. The strip normals are diagonal, e.g. (0,-1,-1), the sum of
        /// the two faces meeting at that edge; GL_NORMALIZE, enabled in init, scales them to unit
        /// length.
        /// </summary>
        public static void drawEquipment()
        {
            
            for(int i=1; i<=Equipment.nb_servos; i++)
            {

                Vector loc=Plane.electro[i].LocationGet;
                Vector vol=Plane.electro[i].VolumeGet;
                setObjectColor(Plane.electro[i].ColorGet);

                Gl.glBegin(Gl.GL_QUAD_STRIP);

                Gl.glNormal3f (0.0f, -1.0f,-1.0f);
                Gl.glVertex3f ((float)loc.x, (float)loc.y,(float)loc.z);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)loc.y,(float)loc.z);

                
                Gl.glNormal3f (0.0f, -1.0f, 1.0f);
                Gl.glVertex3f ((float)loc.x, (float)loc.y,(float)(loc.z+vol.z));
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)loc.y,(float)(loc.z+vol.z));
                
                Gl.glNormal3f (0.0f, 1.0f, 1.0f);
                Gl.glVertex3f ((float)loc.x, (float)(loc.y+vol.y),(float)(loc.z+vol.z));
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)(loc.y+vol.y),(float)(loc.z+vol.z));
                

                Gl.glNormal3f (0.0f, 1.0f, -1.0f);
                Gl.glVertex3f ((float)loc.x, (float)(loc.y+vol.y),(float)loc.z);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)(loc.y+vol.y),(float)loc.z);

                
                // Repeats the first pair to close the strip around the box.
                Gl.glNormal3f (0.0f, -1.0f, -1.0f);
                Gl.glVertex3f ((float)loc.x, (float)loc.y,(float)loc.z);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)loc.y,(float)loc.z);
                Gl.glEnd();

                Gl.glBegin(Gl.GL_QUADS);
                // The end quads use flat normals, -X here and +X below.
                Gl.glNormal3f (-1.0f, 0.0f,0);
                Gl.glVertex3f ((float)loc.x, (float)loc.y,(float)loc.z);

                Gl.glNormal3f (-1.0f, 0.0f,0);
                Gl.glVertex3f ((float)loc.x, (float)loc.y,(float)(loc.z+vol.z));

                Gl.glNormal3f (-1.0f, 0.0f,0);
                Gl.glVertex3f ((float)loc.x, (float)(loc.y+vol.y),(float)(loc.z+vol.z));

                Gl.glNormal3f (-1.0f, 0.0f,0);
                Gl.glVertex3f ((float)loc.x, (float)(loc.y+vol.y),(float)loc.z);
		        Gl.glEnd();

                Gl.glBegin(Gl.GL_QUADS);
                Gl.glNormal3f (1.0f, 0.0f,0);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)loc.y,(float)loc.z);

                Gl.glNormal3f (1.0f, 0.0f,0);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)loc.y,(float)(loc.z+vol.z));

                Gl.glNormal3f (1.0f, 0.0f,0);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)(loc.y+vol.y),(float)(loc.z+vol.z));

                Gl.glNormal3f (1.0f, 0.0f,0);
                Gl.glVertex3f ((float)(loc.x+vol.x), (float)(loc.y+vol.y),(float)loc.z);
		        Gl.glEnd();
            }
        }


        /// <summary>
        /// Emits one vertex with the normalised average of two face normals. A texture coordinate
        /// is sent only when neither xt nor yt is -1; otherwise the last coordinate sent stays
        /// current in GL.
        /// </summary>
        private static void setVertex(Vector v, Vector n1, Vector n2, double xt, double yt)
        {
            mean=norm_sum(n1,n2);
            Gl.glNormal3d(mean.x,mean.y,mean.z);
            if((xt!=-1) && (yt!=-1))
                Gl.glTexCoord2d(xt, yt);
            Gl.glVertex3d(v.x,v.y,v.z);

        }

        /// <summary>
        /// Same as setVertex but with one given normal, sent unchanged.
        /// </summary>
        private static void setRawVertex(Vector v, Vector n,double xt, double yt)
        {
            Gl.glNormal3d(n.x,n.y,n.z);
            if((xt!=-1) && (yt!=-1))
                Gl.glTexCoord2d(xt, yt);
            Gl.glVertex3d(v.x,v.y,v.z);

        }


        /// <summary>
        /// Sets an opaque material from components already in 0..1, with alpha fixed at 1.
        /// </summary>
        private static void setColor(float r, float g, float b)
        {
            float[] col = new float[4];
            col[0]=r;
            col[1]=g;
            col[2]=b;
            col[3]=1.0f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_AMBIENT_AND_DIFFUSE,col);

        }

        /// <summary>
        /// Converts 0-255 components to 0..1, e.g. 255 gives 1.0 and 128 about 0.502. Alpha 0.7
        /// only takes effect where blending is enabled.
        /// </summary>
        private static void setObjectColor(RGB col)
        {
            float[] c = new float[4];
            c[0]=(float)(col.r/255.0);
            c[1]=(float)col.g/255.0f;
            c[2]=(float)col.b/255.0f;
            c[3]=0.7f;
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK,Gl.GL_AMBIENT_AND_DIFFUSE,c);
          
        
        }

        /// <summary>
        /// Draws a 100-unit white line from v along the averaged normal; it also overwrites mean.
        /// </summary>
        private static void showNormal(Vector v, Vector n1, Vector n2)
        {
            mean=norm_sum(n1,n2);
            Gl.glBegin(Gl.GL_LINES);
            Gl.glColor3f(1,1,1);
            Gl.glVertex3f((float)v.x,(float)v.y,(float)v.z);
            Gl.glVertex3f((float)(v.x+100.0*mean.x),(float)(v.y+100.0*mean.y), (float)(v.z+100.0*mean.z));
            Gl.glEnd();
        
        }
        /// <summary>
        /// Same idea with one normal and a 10-unit line.
        /// </summary>
        private static void showRawNormal(Vector v, Vector n)
        {

            Gl.glBegin(Gl.GL_LINES);
            Gl.glColor3f(1,1,1);
            Gl.glVertex3f((float)v.x,(float)v.y,(float)v.z);
            Gl.glVertex3f((float)(v.x+10.0*n.x),(float)(v.y+10.0*n.y), (float)(v.z+10.0*n.z));
            Gl.glEnd();
        }






        /// <summary>
        /// Unit normal of triangle v1, v2, v3 as the cross product (v2-v1) x (v3-v1); swapping v2
        /// and v3 flips it. Example: (0,0,0), (1,0,0), (0,1,0) gives (0,0,1). Collinear points give
        /// a zero vector, which normalize turns into (1,0,0).
        /// </summary>
        private static Vector normalCompute(Vector v1, Vector v2, Vector v3)
        {
            
            Vector n=new Vector();
            Vector a=new Vector();
            Vector b=new Vector();
            a=diff(v2,v1);
            b=diff(v3,v1);
            n.x=a.y*b.z-a.z*b.y;
            n.y=a.z*b.x-a.x*b.z;
            n.z=a.x*b.y-a.y*b.x;
            n=normalize(n);
            return n;

        }
	
        /// <summary>
        /// Component-wise sum into a new Vector.
        /// </summary>
        private static Vector sum( Vector v1,  Vector v2)
        {
        
            Vector v = new Vector();
            v.x=v1.x+v2.x;
            v.y=v1.y+v2.y;
            v.z=v1.z+v2.z;
            return v;

        }

        /// <summary>
        /// Returns v1 minus v2, component by component.
        /// </summary>
        private static Vector diff( Vector v1,  Vector v2)
        {
        
           Vector v=new Vector();
           v.x=v1.x-v2.x;
           v.y=v1.y-v2.y;
           v.z=v1.z-v2.z;
           return v;

        }

        /// <summary>
        /// Halving does not change the direction, so the result is the unit bisector; e.g. (1,0,0)
        /// and (0,1,0) give about (0.707,0.707,0). Opposite normals sum to zero and come back as
        /// (1,0,0).
        /// </summary>
        private static Vector norm_sum( Vector v1,  Vector v2)
        {
  
           Vector v = new Vector();
           v.x=(v1.x+v2.x)/2;
           v.y=(v1.y+v2.y)/2;
           v.z=(v1.z+v2.z)/2;
           v=normalize(v);
           return v;

        }

        /// <summary>
        /// Divides by the Euclidean length, e.g. (3,4,0) becomes (0.6,0.8,0); a zero-length vector
        /// becomes (1,0,0) so that GL never gets a zero normal from here.
        /// </summary>
        private static Vector normalize(Vector v)
        {
          double norme = Math.Sqrt(Math.Pow(v.x,2)+Math.Pow(v.y,2)+Math.Pow(v.z,2));
          if(norme!=0)
          {
           v.x=v.x/norme;
           v.y=v.y/norme;
           v.z=v.z/norme;
           return v;
          }
          else
          {
            v.x=1;
            v.y=0;
            v.z=0;
            return v;
          }
        }
	  
	   /// <summary>
	   /// Unbinds and deletes the rendering context only if initExpert created one, then deletes
	   /// the palette handle if it is set.
	   /// </summary>
	   public static void terminate()
        {

            // are we a current RC?
            if(hGLRC.ToInt32()!=0)
            {
                // make the RC non current
                Wgl.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);

                // delete the rendering context
                Wgl.wglDeleteContext(hGLRC);
            }

            // is there a palette?
            if(hPalette.ToInt32()!=0)
            {
                // delete the palette
                Gdi.DeleteObject(hPalette);
            }

        }


        // defines for the logical palette
        private struct PALETTEENTRY
        {
            /// <summary>
            /// Field order follows the Win32 PALETTEENTRY layout: red, green, blue, flags.
            /// </summary>
            public byte peRed; 
            public byte peGreen; 
            public byte peBlue; 
            public byte peFlags; 
        }

        // defines for the logical palette
        private struct LOGPALETTE 
        {
            /// <summary>
            /// palVersion is set to 0x300, the value Win32 logical palettes use.
            /// </summary>
            public int palVersion;
            public int palNumEntries;
            public PALETTEENTRY[] palPalEntry;
        }


        /// <summary>
        /// Reads back the device context's pixel format, so it must run after SetupPixelFormat. It
        /// returns at once unless that format needs a palette; otherwise it fills a grey ramp of
        /// 2^cColorBits entries.
        /// </summary>
        public static void SetupPalette(IntPtr lhDC)
        {
            int pixelFormat = 0;
            // get the current pixel format index
            pixelFormat = Wgl.wglGetPixelFormat(lhDC);

            // check if there is a hardware palette
            Gdi.PIXELFORMATDESCRIPTOR pfd;
            pfd = new Gdi.PIXELFORMATDESCRIPTOR();
            Wgl.wglDescribePixelFormat(lhDC, pixelFormat, Marshal.SizeOf(pfd), ref pfd);

            int paletteSize = 0;
            if((pfd.dwFlags & PFD_NEED_PALETTE) != 0)
            {

                // need to make a palette
                paletteSize = (int)Math.Pow(2, pfd.cColorBits);
            }
            else
            {
                return;
            }

            // define a logical palette
            LOGPALETTE logicalPalette = new LOGPALETTE();
            logicalPalette.palVersion = 0x300;
            logicalPalette.palNumEntries = paletteSize;
            logicalPalette.palPalEntry = new PALETTEENTRY[paletteSize];

            // fill in the entries with a color ramp
            for(int i=0; i <= paletteSize-1; i++)
            {
                // Equal red, green and blue make a grey ramp; the byte cast keeps only the low 8
                // bits, so past 256 entries the ramp starts again at 0.
                logicalPalette.palPalEntry[i].peRed = (byte)(i);
                logicalPalette.palPalEntry[i].peGreen = (byte)(i);
                logicalPalette.palPalEntry[i].peBlue = (byte)(i);
                logicalPalette.palPalEntry[i].peFlags = (byte)0;
            }

        }
    
    }
}
