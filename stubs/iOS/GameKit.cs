// Stand-in for Xamarin.iOS's GameKit: no Game Center here, so no player is signed in.
using Foundation;

namespace GameKit
{
	public class GKLocalPlayer : NSObject { }
	public class GKAchievement : NSObject { }
}
