using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tao.OpenGl;

namespace RcCADcs
{
    /// <summary>
    /// The start, the VB-style values of the project and preference files, and texture loading.
    /// </summary>
    public static class Program
    {
        public delegate void create_texcoords_Delegate();

        [STAThread]
        static void Main()
        {
            frmSplash splash = new frmSplash();
            splash.Show();
            Application.Run(splash.main);
        }

        /// <summary>
        /// Writes a flag the way VB's Write # does: #TRUE# or #FALSE#. v is a bool or its text.
        /// </summary>
        public static void writeLine(StreamWriter sw, object v)
        {
            sw.WriteLine(parseVBBool(v.ToString()) ? "#TRUE#" : "#FALSE#");
        }

        /// <summary>
        /// Reads #TRUE#, #FALSE#, True or False, in any case.
        /// </summary>
        public static bool parseVBBool(string s)
        {
            return bool.Parse(s.Trim().Trim('#'));
        }

        /// <summary>
        /// Reads one string line, without the quotes that older files put around it; "" at the end
        /// of the file.
        /// </summary>
        public static string readVBString(StreamReader sr)
        {
            string s = sr.ReadLine();
            return s == null ? "" : s.Trim().Trim('"');
        }

        /// <summary>
        /// Loads the texture file once, turned by rot, keeping its pixels in bitmapData and its size
        /// in xtex and ytex, then lets the part compute its texture coordinates. While the part has
        /// a texture, it becomes the current GL texture and texturing is enabled.
        /// </summary>
        public static void textureMap(string filename, ref bool texture_loaded, ref int xtex, ref int ytex, Bitmap bitmap, ref BitmapData bitmapData, create_texcoords_Delegate create_texcoords, RotateFlipType rot)
        {
            if (String.IsNullOrEmpty(filename))
                return;
            if (!texture_loaded)
            {
                bitmap.ProgressBar1.Value = 0;
                bitmap.Show();
                bitmap.Refresh();
                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(filename))
                {
                    image.RotateFlip(rot);
                    bitmap.ProgressBar1.Value = 50;
                    xtex = image.Width;
                    ytex = image.Height;
                    BitmapData locked = image.LockBits(new Rectangle(0, 0, xtex, ytex), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] pixels = new byte[locked.Stride * ytex];
                    Marshal.Copy(locked.Scan0, pixels, 0, pixels.Length);
                    image.UnlockBits(locked);
                    if (bitmapData != null)
                        Marshal.FreeHGlobal(bitmapData.Scan0);
                    bitmapData = new BitmapData();
                    bitmapData.Width = xtex;
                    bitmapData.Height = ytex;
                    bitmapData.Stride = locked.Stride;
                    bitmapData.PixelFormat = PixelFormat.Format32bppArgb;
                    bitmapData.Scan0 = Marshal.AllocHGlobal(pixels.Length);
                    Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
                }
                bitmap.ProgressBar1.Value = 100;
                bitmap.Hide();
                texture_loaded = true;
                create_texcoords();
            }
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_LINEAR);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_LINEAR);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, xtex, ytex, 0, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, bitmapData.Scan0);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
        }
    }
}
