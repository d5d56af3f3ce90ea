using RcCADcs.Modules;

namespace RcCADcs.Modules{
	/// <summary>
	/// Holds the geometry of one wing section; names ending in 1 and 2 are pairs, one value for
	/// each end of the section.
	/// </summary>
	internal class WingSection {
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
