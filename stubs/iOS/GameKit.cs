// Stand-in for Xamarin.iOS's GameKit: no Game Center here, so no player is signed in.
using Foundation;

namespace GameKit
{
	public partial class GKLocalPlayer : NSObject { }
	public partial class GKAchievement : NSObject { }
}
