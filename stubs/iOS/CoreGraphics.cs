// Stand-in for Xamarin.iOS's CoreGraphics: the geometry types the binding passes along; nothing draws them.
namespace CoreGraphics
{
	public struct CGPoint { }
	public struct CGSize { }
	public struct CGRect
	{
		public CGRect (double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
		public double X { get; }
		public double Y { get; }
		public double Width { get; }
		public double Height { get; }
	}
}
