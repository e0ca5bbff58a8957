// Stand-in for Xamarin.iOS's StoreKit: the store is not here.
using Foundation;

namespace StoreKit
{
	public partial class SKPaymentTransaction : NSObject { }
}
