/*
 * Provides a rewarded-video API whose static calls return at once and whose availability check is
 * random. It also provides a callback base class whose hooks default to allowing display and
 * ignoring every event.
 */
namespace RenratecMockup
{
	/// <summary>
	/// Each call does nothing and raises no RenratecDelegate callback.
	/// </summary>
	public class Renratec
	{
		/// <summary>
		/// The location argument is ignored by the four void calls.
		/// </summary>
		public static void WatchRewardedVideo(string location)
		{
			return;
		}

		public static void DismissRewardedVideo(string location)
		{
			return;
		}

		public static void CacheRewardedVideo(string location)
		{
			return;
		}

		public static void CloseRewardedVideo(string location)
		{
			return;
		}

		/// <summary>
		/// Each call picks true or false at random, so two checks in a row for the same location
		/// can disagree.
		/// </summary>
		public static bool HasRewardedVideo(string location)
		{
			return Lime.Mathf.RandomOf(new[] { true, false });
		}
	}

	/// <summary>
	/// A subclass overrides only the events it needs. All three Should* hooks return true by
	/// default, and every other hook does nothing.
	/// </summary>
	public class RenratecDelegate 
	{
		public virtual bool ShouldDisplayInterstitial(string location) { return true; }
		public virtual void DidFailToLoadInterstitial(string location, CBLoadError error) {  }
		public virtual bool ShouldDisplayRewardedVideo(string location) { return true; }
		public virtual void DidCacheRewardedVideo (string location) {  }
		public virtual void DidDisplayRewardedVideo(string location) {  }
		public virtual void DidFailToLoadRewardedVideo(string location, CBLoadError error) {  }
		public virtual void DidDismissRewardedVideo(string location) {  }
		public virtual void DidCloseRewardedVideo(string location) {  }
		public virtual void DidClickRewardedVideo(string location) {  }
		public virtual void DidCompleteRewardedVideo(string location, int reward) { }
		public virtual void WillDisplayVideo(string location) { }
		public virtual void DidFailToRecordClick(string location, CBClickError error) {  }
		public virtual bool ShouldDisplayMoreApps(string location) { return true; }
		public virtual void DidFailToLoadMoreApps(string location, CBLoadError error) {  }
		public virtual void DidDisplayInterstitial(string location) {  }
		public virtual void DidClickInterstitial(string location) {  }
		public virtual void DidDismissInterstitial(string location) {  }
		public virtual void DidCloseInterstitial(string location) {  }
	}
}
