// Stand-in for Xamarin.iOS's Photos: the photo library is not here.
using Foundation;

namespace Photos
{
	public class PHAsset : NSObject { }
}
