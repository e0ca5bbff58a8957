// Stand-in for Xamarin.iOS's CoreGraphics: the geometry types the binding passes along; nothing reads them.
namespace CoreGraphics
{
	public struct CGPoint { }
	public struct CGSize { }
	public struct CGRect { }
}
