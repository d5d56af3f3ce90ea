/*
 * Converts between millimetres and inches, using 25.4 millimetres per inch.
 */
namespace RcCADcs.Modules{
	public class GeneralFunctions{
		public double toInch(double x){
			return (x/(2.54*10.0));
		}
		public double toMillimeter(double x){
			return (x* (2.54*10.0));
		}

	}
}
