/*
 * A static class gives short global access to application-wide objects. Every member except Config
 * is an expression-bodied property that reads the current singleton each time it is accessed, so
 * nothing here caches a reference.
 */
using Match.BFGServices;
using Match.Social;
using Match.SocialManager;
using Lime;

namespace Match
{
	public static class The
	{
		/// <summary>
		/// The only stored member; it stays null until something assigns it.
		/// </summary>
		public static Config Config;
		/// <summary>
		/// Inside this class, Application means the property below, not the type.
		/// </summary>
		public static WindowWidget World => Application.World;
		public static IWindow Window => Application.Instance.Window;
		public static Application Application => Match.Application.Instance;
		public static ApplicationData ApplicationData => Match.ApplicationData.Instance;
		public static GameProgress Progress => Match.ApplicationData.Instance.Progress;
		public static SoundManager SoundManager => Match.SoundManager.Instance;
		public static SocialActionsManager SocialActionsManager => SocialActionsManager.Instance;
		public static SocialDatabase SocialDatabase => Match.Social.SocialDatabase.Instance;
		public static ISocialManager SocialManager => CommonSocialManager.Instance;
		public static BFGServiceManager BFGManager => BFGServiceManager.Instance;
		public static VideoRecorder VideoRecorder => Match.VideoRecorder.GlobalRecorder;
	}
}
