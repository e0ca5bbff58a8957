/*
 * Binds an Objective-C protocol with two exported callbacks for pausing and resuming a game;
 * objects of this type are registered through bfgManager.AddPauseResumeDelegate and removed
 * through RemovePauseResumeDelegate.
 */
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	interface IbfgManagerPauseResumeDelegate { }

	// @protocol bfgManager_PauseResumeDelegate
	[Protocol]
	[BaseType (typeof(NSObject))]
	[Model]
	partial interface bfgManagerPauseResumeDelegate {

		// -(void)bfgManagerShouldPauseGame;
		[Export ("bfgManagerShouldPauseGame")]
		void BfgManagerShouldPauseGame ();

		// -(void)bfgManagerShouldResumeGame;
		[Export ("bfgManagerShouldResumeGame")]
		void BfgManagerShouldResumeGame ();
	}
}
