namespace Match
{
	public static partial class Toolbox
	{
		public static double Lerp(double t, double a, double b) => a + (b - a) * t;
	}
}
