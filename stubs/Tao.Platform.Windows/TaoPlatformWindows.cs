// Stand-in for Tao.Platform.Windows, which calls Win32 (user32, gdi32, opengl32's wgl, winmm)
// and cannot run on Linux. It keeps the names and members that RcCADcs calls and does their work
// through GLX (Tao.Platform.X11) on Mono's own X display connection. A joystick is a device and is
// not rebuilt: Winmm reports that none is attached.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Tao.Platform.X11;

namespace Tao.Platform.Windows
{
    /// <summary>
    /// A control that draws with OpenGL. InitializeContexts creates a GLX context for the control's
    /// X window and makes it current; MakeCurrent makes it current again.
    /// </summary>
    public class SimpleOpenGlControl : UserControl
    {
        public byte AccumBits { get; set; }
        public bool AutoCheckErrors { get; set; }
        public bool AutoFinish { get; set; }
        public bool AutoMakeCurrent { get; set; }
        public bool AutoSwapBuffers { get; set; }
        public byte ColorBits { get; set; }
        public byte DepthBits { get; set; }
        public byte StencilBits { get; set; }

        public SimpleOpenGlControl()
        {
            // WinForms must not erase or paint the area that OpenGL draws.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false);
        }

        IntPtr context;

        public void InitializeContexts()
        {
            context = Wgl.wglCreateContext(User.GetDC(Handle));
            MakeCurrent();
        }

        public void MakeCurrent()
        {
            Wgl.wglMakeCurrent(User.GetDC(Handle), context);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Shows the last frame drawn again, as the GL picture is not kept by WinForms.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (AutoSwapBuffers)
                Gdi.SwapBuffers(User.GetDC(Handle));
        }
    }

    /// <summary>
    /// Mono's X display connection and the X window behind a control handle.
    /// </summary>
    internal static class X11
    {
        static readonly Assembly winForms = typeof(Control).Assembly;

        public static readonly IntPtr Display = (IntPtr)winForms.GetType("System.Windows.Forms.XplatUIX11")
            .GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        static readonly Type hwndType = winForms.GetType("System.Windows.Forms.Hwnd");

        /// <summary>
        /// The client X window of a control handle; a handle that is no window is returned as it is.
        /// </summary>
        public static IntPtr ClientWindow(IntPtr handle)
        {
            object hwnd = hwndType.GetMethod("ObjectFromHandle", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { handle });
            return hwnd == null ? handle : (IntPtr)hwndType.GetProperty("ClientWindow").GetValue(hwnd, null);
        }
    }

    public static class User
    {
        /// <summary>
        /// The device context of a window is its X drawable.
        /// </summary>
        public static IntPtr GetDC(IntPtr hWnd)
        {
            return X11.ClientWindow(hWnd);
        }

        /// <summary>
        /// An X drawable is not allocated by GetDC, so there is nothing to free.
        /// </summary>
        public static bool ReleaseDC(IntPtr hWnd, IntPtr hDC)
        {
            return true;
        }
    }

    public static class Gdi
    {
        internal const int PFD_DOUBLEBUFFER = 1;
        internal const int PFD_DRAW_TO_WINDOW = 4;
        internal const int PFD_SUPPORT_OPENGL = 32;

        public struct PIXELFORMATDESCRIPTOR
        {
            public short nSize;
            public short nVersion;
            public int dwFlags;
            public byte iPixelType;
            public byte cColorBits;
            public byte cDepthBits;
            public byte iLayerType;
        }

        /// <summary>
        /// The only format: RGBA, double-buffered, with a depth buffer and no palette.
        /// </summary>
        public static int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR pfd)
        {
            return 1;
        }

        public static bool SetPixelFormat(IntPtr hdc, int iPixelFormat, ref PIXELFORMATDESCRIPTOR pfd)
        {
            return iPixelFormat == 1;
        }

        public static bool SwapBuffers(IntPtr hdc)
        {
            Glx.glXSwapBuffers(X11.Display, hdc);
            return true;
        }

        /// <summary>
        /// Nothing is allocated for a palette here, so there is nothing to free.
        /// </summary>
        public static bool DeleteObject(IntPtr hObject)
        {
            return true;
        }
    }

    public static class Wgl
    {
        static readonly HashSet<IntPtr> contexts = new HashSet<IntPtr>();
        static IntPtr visual;

        public static int wglGetPixelFormat(IntPtr hdc)
        {
            return 1;
        }

        public static int wglDescribePixelFormat(IntPtr hdc, int iPixelFormat, int nBytes, ref Gdi.PIXELFORMATDESCRIPTOR pfd)
        {
            pfd.dwFlags = Gdi.PFD_DRAW_TO_WINDOW | Gdi.PFD_SUPPORT_OPENGL | Gdi.PFD_DOUBLEBUFFER;
            pfd.iPixelType = 0;
            pfd.cColorBits = 24;
            pfd.cDepthBits = 16;
            return 1;
        }

        public static IntPtr wglCreateContext(IntPtr hdc)
        {
            if (visual == IntPtr.Zero)
                visual = Glx.glXChooseVisual(X11.Display, 0, new int[] { Glx.GLX_RGBA, Glx.GLX_DOUBLEBUFFER, Glx.GLX_DEPTH_SIZE, 16, 0 });
            IntPtr context = Glx.glXCreateContext(X11.Display, visual, IntPtr.Zero, true);
            if (context != IntPtr.Zero)
                contexts.Add(context);
            return context;
        }

        /// <summary>
        /// A zero hglrc releases the current context. As with WGL, hdc must be a device context
        /// (what GetDC gives, not a window handle) and hglrc a context made here; otherwise the
        /// call fails and leaves no context current.
        /// </summary>
        public static bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc)
        {
            if (hglrc == IntPtr.Zero || !contexts.Contains(hglrc) || User.GetDC(hdc) != hdc)
                return Glx.glXMakeCurrent(X11.Display, IntPtr.Zero, IntPtr.Zero) && hglrc == IntPtr.Zero;
            return Glx.glXMakeCurrent(X11.Display, hdc, hglrc);
        }

        public static bool wglDeleteContext(IntPtr hglrc)
        {
            if (!contexts.Remove(hglrc))
                return false;
            Glx.glXDestroyContext(X11.Display, hglrc);
            return true;
        }
    }

    /// <summary>
    /// No joystick is attached here: every reading fails with JOYERR_UNPLUGGED.
    /// </summary>
    public static class Winmm
    {
        public const int JOYERR_UNPLUGGED = 167;

        public struct JOYINFO
        {
            public int wXpos;
            public int wYpos;
            public int wButtons;
        }

        public static int joyGetPos(int uJoyID, ref JOYINFO pji)
        {
            return JOYERR_UNPLUGGED;
        }
    }
}
