// Stand-in for the pieces of the social SDK binding (CO.Valmelia.Sdk) that 014 names but does not hold.
// Compiled into 001's project with 014: the implementors implement 014's listener interfaces. No Java VM runs
// here, so nothing calls the listener methods and they do nothing.
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk
{
	public class RaveException : Java.Lang.Exception { }

	public interface IRaveCompletionListener : IJavaObject { }
	public interface IRaveRootViewSource : IJavaObject { }
}

namespace CO.Valmelia.Bigfishscenepack
{
	public class RaveCallbackResult : Java.Lang.Object { }
	public class BigFishSignUpData : Java.Lang.Object { }

	public interface IBigFishSceneCompleteListener : IJavaObject
	{
		void OnSceneComplete (RaveCallbackResult result, BigFishSignUpData signUpData, CO.Valmelia.Sdk.RaveException error);
	}
}

namespace CO.Valmelia.Sdk.Connect
{
	public interface IRaveConnectPlugin : IJavaObject
	{
		void LogOut ();
	}
	public class RaveConnectPluginRaveTokenType : Java.Lang.Object { }
}

namespace CO.Valmelia.Sdk.Core
{
	public interface IAccessTokenListener : IJavaObject { }
	public interface IRaveAchievementsManager : IJavaObject { }
	public interface IRaveAuthenticationManagerRaveConflictResolutionPolicy : IJavaObject { }
	public interface IRaveAuthenticationManagerRaveConnectStateListener : IJavaObject { }
	public interface IRaveAuthenticationManagerRaveDisconnectPolicy : IJavaObject { }
	public interface IRaveAuthenticationManagerRaveInvalidTokenPolicy : IJavaObject { }
	public interface IRaveAuthenticationManagerRaveReadinessListener : IJavaObject { }
	public interface IRaveAuthenticationManagerRaveTokenImportPolicy : IJavaObject { }
	public interface IRaveContact : IJavaObject
	{
		bool IsFacebook { get; }
		IRaveUser User { get; }
		System.Collections.Generic.IDictionary<string, string> ExternalIds { get; }
		string RaveId { get; }
		string DisplayName { get; }
		string PictureURL { get; }
	}
	public interface IRaveContactsManager : IJavaObject { }
	public interface IRaveContactsManagerRaveContactsListener : IJavaObject { }
	public interface IRaveGift : IJavaObject { }
	public interface IRaveGiftRequest : IJavaObject { }
	public interface IRaveGiftType : IJavaObject { }
	public class RaveAuthenticationManagerRaveCALState : Java.Lang.Object { }
	public class RaveContactsManagerRaveContactsFilter : Java.Lang.Object { }
	public class RaveGiftsManagerRaveContactGiftResult : Java.Lang.Object { }
	public class RaveLeaderboardsRequest : Java.Lang.Object { }
	public class RaveSharingManagerRaveShareRequest : Java.Lang.Object { }
	public class RaveUserRaveUserState : Java.Lang.Object { }
	public class RaveUsersManagerRaveUserChanges : Java.Lang.Object { }
}

namespace CO.Valmelia.Sdk.Internal
{
	public class RaveSessionMediator : Java.Lang.Object { }
	public class RaveSystemManager : Java.Lang.Object { }
}

namespace CO.Valmelia.Sdk.Internal.Dao
{
	public class Achievement : Java.Lang.Object { }
	public class Gift : Java.Lang.Object { }
	public class GiftRequest : Java.Lang.Object { }
	public class Leaderboard : Java.Lang.Object { }
	public class Resources : Java.Lang.Object { }
	public class User : Java.Lang.Object { }
}

namespace CO.Valmelia.Sdk.Login
{
	public class RaveLoginStatusListenerRaveLoginStatus : Java.Lang.Object
	{
		public static RaveLoginStatusListenerRaveLoginStatus LoggedOut { get; } = new RaveLoginStatusListenerRaveLoginStatus ();
	}
	public class RaveLoginStatusEventArgs : EventArgs { }

	internal sealed class IRaveLoginStatusListenerImplementor : Java.Lang.Object, IRaveLoginStatusListener
	{
		public IRaveLoginStatusListenerImplementor (object sender) { }
		public EventHandler<RaveLoginStatusEventArgs> Handler;
		/// <summary>
		/// The Handler is never raised from here, while the binding's generated implementor passes
		/// the status and the error to it along with the sender given at construction. This stub
		/// drops that sender.
		/// </summary>
		public void OnLoginStatusChanged (RaveLoginStatusListenerRaveLoginStatus p0, RaveException p1) { }
		internal static bool __IsEmpty (IRaveLoginStatusListenerImplementor value) => value.Handler == null;
	}
}

namespace CO.Valmelia.Sdk.UI
{
	public class ProtectedClickListener : Java.Lang.Object { }

	// No toast is shown here, so the display set is never called.
	public static class RaveToast
	{
		public static void SetImplementation (IRaveToastDisplay display) { }
	}
	public class ProxyResultEventArgs : EventArgs { }

	internal sealed class IProxyResultListenerImplementor : Java.Lang.Object, IProxyResultListener
	{
		public IProxyResultListenerImplementor (object sender) { }
		public EventHandler<ProxyResultEventArgs> Handler;
		/// <summary>
		/// In the same way, Handler is never raised, and the request code, result code and intent
		/// go nowhere.
		/// </summary>
		public void OnActivityResult (int p0, int p1, Android.Content.Intent p2) { }
		internal static bool __IsEmpty (IProxyResultListenerImplementor value) => value.Handler == null;
	}

	internal sealed class IRaveSceneListenerImplementor : Java.Lang.Object, IRaveSceneListener
	{
		public IRaveSceneListenerImplementor (object sender) { }
		public void OnSceneComplete (bool p0, RaveException p1) { }
	}
}
