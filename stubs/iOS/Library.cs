// Stand-in for Xamarin.iOS members (ObjCRuntime library paths; StoreKit transaction id): no native library or store here.
namespace ObjCRuntime
{
	public static class Constants
	{
		public const string FoundationLibrary = "/System/Library/Frameworks/Foundation.framework/Foundation";
	}
}

namespace StoreKit
{
	public partial class SKPaymentTransaction
	{
		public string TransactionIdentifier { get; }
	}
}
