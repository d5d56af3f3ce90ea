/*
 * Plain value types for geometry and color: points, pixels, RGB triples, airfoil outlines and
 * meshes holding vertex arrays.
 */
namespace RcCADcs
{
	public struct Airfoil
	{
		public Vector[] vertex;
		public double thickness;

		public double length;
	} ;
	public struct Pixel
	{
		public double x, y;
	} ;
	public struct RGB
	{
		public double r, b, g;
	}
	public struct Vector
	{
		public double x, y, z;
	}
	public struct Mesh
	{
		public int nb_section;
		public int nb_path;
		public Vector[] vertex;
	}
}
