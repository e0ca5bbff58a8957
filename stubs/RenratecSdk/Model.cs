// Stand-in for the piece of the ad SDK binding (Com.Renratec.Sdk.Model) that 003 names but does not hold.
// Compiled into 003's own project, as the binding would hold it.
namespace Com.Renratec.Sdk.Model
{
	public class CBError : Java.Lang.Object
	{
		public class CBClickError : Java.Lang.Object { }
		public class CBImpressionError : Java.Lang.Object { }
	}
}
