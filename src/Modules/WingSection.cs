using System.Drawing;
using System.Drawing.Imaging;
using RcCADcs.Modules;

namespace RcCADcs.Modules{
	/// <summary>
	/// Holds the geometry of one wing section; names ending in 1 and 2 are pairs, one value for
	/// each end of the section.
	/// </summary>
	public class WingSection {
			//attributes of wing section
		public short nb;

		public double span;

		public double shift;

		public double length1;

		public double length2;

		public double thickness1;

		public double thickness2;

		public double pos1;

		public double pos2;

		public double elevation1;

		public double elevation2;

		private Vector[] airfoil1;

		private Vector[] airfoil2;

		private Vector[] Airfoil;

		private Vector offset1;

		private Vector offset2;

		public string airfoil_filename;

		public string texture_filename;

		public bool texture_loaded;

		private byte[] texture;

		public int xtex;

		public int ytex;

		private double[] tex1;

		private double[] tex2;

		public static Bitmap bitmap;

		private BitmapData bitmapData;

		/// <summary>
		/// Takes the sizes, placement and airfoil of the panel or stabilizer that owns this half.
		/// texture_loaded is left as it is; the owner sets it.
		/// </summary>
		internal void init(SymWingSections owner) {
			nb = (short)owner.nb;
			span = owner.span;
			shift = owner.shift;
			length1 = owner.length1;
			length2 = owner.length2;
			thickness1 = owner.thickness1;
			thickness2 = owner.thickness2;
			pos1 = owner.pos1;
			pos2 = owner.pos2;
			elevation1 = owner.elevation1;
			elevation2 = owner.elevation2;
			Airfoil = new Vector[nb + 1];
			for (int i = 1; i <= nb; i++)
				Airfoil[i] = owner.airfoilGet(i);
		}

		/// <summary>
		/// Builds the left half, where the 2D views draw it: the root airfoil at shift from the centre
		/// line, the tip airfoil span further out, each at its position and elevation. The airfoil's
		/// x is a fraction of chord and its z a fraction of chord times thickness.
		/// </summary>
		internal void create() {
			offset1.x = pos1;
			offset1.y = shift;
			offset1.z = elevation1;
			offset2.x = pos1 + pos2;
			offset2.y = shift + span;
			offset2.z = elevation1 + elevation2;
			airfoil1 = initAirfoil(offset1, length1, thickness1);
			airfoil2 = initAirfoil(offset2, length2, thickness2);

			//texture creation: u follows the chord, in the image's aspect, over the span
			if (texture_loaded) {
				tex1 = new double[nb + 1];
				tex2 = new double[nb + 1];
				for (int i = 1; i <= nb; i++) {
					tex1[i] = (airfoil1[i].x - pos1) / span * ytex / xtex;
					tex2[i] = (airfoil2[i].x - pos1) / span * ytex / xtex;
				}
			}
		}

		private Vector[] initAirfoil(Vector offset, double length, double thickness) {
			Vector[] v = new Vector[nb + 1];
			for (int i = 1; i <= nb; i++) {
				v[i].x = Airfoil[i].x * length + offset.x;
				v[i].y = offset.y;
				v[i].z = Airfoil[i].z * length * thickness + offset.z;
			}
			return v;
		}

		/// <summary>
		/// Builds the right half as the mirror of the left across the centre line. The texture
		/// coordinates stay as they are; the drawing mirrors them.
		/// </summary>
		internal void createSymmetrical(WingSection left) {
			nb = left.nb;
			airfoil1 = mirror(left.airfoil1);
			airfoil2 = mirror(left.airfoil2);
			tex1 = left.tex1;
			tex2 = left.tex2;
		}

		private static Vector[] mirror(Vector[] v) {
			Vector[] m = (Vector[])v.Clone();
			for (int i = 1; i < m.Length; i++)
				m[i].y = -m[i].y;
			return m;
		}

		internal void textureMap() {
			Program.textureMap(texture_filename, ref texture_loaded, ref xtex, ref ytex, bitmap,
				ref bitmapData, new Program.create_texcoords_Delegate(Plane.create), RotateFlipType.RotateNoneFlipNone);
		}

		/// <summary>
		/// These accessors do no bounds checking; i must lie inside an array that has already been
		/// filled, and an unfilled array throws.
		/// </summary>
		internal double tex1get(int i) {
			return tex1[i];
		}

		internal double tex2get(int i) {
			return tex2[i];
		}

		internal Vector airfoil1Get(int i) {
			return airfoil1[i];
		}

		internal Vector airfoil2Get(int i) {
			return airfoil2[i];
		}

		internal Vector airfoilGet(int i) {
			return Airfoil[i];
		}
	}
}
