// Stand-in for the social-network SDK classes (namespaces Xamarin.Facebook, .Login, .Share, .Share.Model, .Share.Widget)
// that 011's Android social manager calls and 001 does not hold. No network is reached and nobody is signed in: there is
// no access token, a graph request answers with an error, a token refresh fails at once, and a login or a dialog answers
// cancelled at once.
// The SDK's older session API (Session, Settings), which 016's FacebookSession calls, has no active session, and none
// opens.
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Xamarin.Facebook
{
	public enum HttpMethod
	{
		Get,
		Post,
		Delete,
	}

	public static class FacebookSdk
	{
		public static void SdkInitialize (Android.Content.Context context) { }
	}

	// No callback manager without the SDK's Java side: its type's default.
	public static class CallbackManagerFactory
	{
		public static ICallbackManager Create () => null;
	}

	public class AccessToken : Java.Lang.Object
	{
		public static AccessToken CurrentAccessToken => null;
		public interface IAccessTokenRefreshCallback
		{
			void OnTokenRefreshed (AccessToken accessToken);
			void OnTokenRefreshFailed (FacebookException exception);
		}

		/// <summary>
		/// The failure callback runs on the caller's thread before this method returns, where the
		/// SDK refreshes in the background and reports later.
		/// </summary>
		public static void RefreshCurrentAccessTokenAsync (IAccessTokenRefreshCallback callback) => callback.OnTokenRefreshFailed (new FacebookException ());
		public string Token { get; }
		public ICollection<string> Permissions { get; } = new List<string> ();
	}

	public abstract class AccessTokenTracker : Java.Lang.Object
	{
		protected abstract void OnCurrentAccessTokenChanged (AccessToken oldAccessToken, AccessToken currentAccessToken);
	}

	public class FacebookRequestError : Java.Lang.Object
	{
		public string ErrorMessage { get; }
	}

	public class GraphResponse : Java.Lang.Object
	{
		/// <summary>
		/// Error is never null here and its ErrorMessage is null, so every request takes the
		/// caller's error path; the SDK leaves Error null on a successful response.
		/// </summary>
		public FacebookRequestError Error { get; } = new FacebookRequestError ();
		public string RawResponse { get; }
		public Org.Json.JSONObject JSONObject { get; }
	}

	public static class Settings
	{
		public static string SdkVersion => "";
		public static string ApplicationId { get; set; }
	}

	public enum SessionState
	{
		CreatedTokenLoaded,
		Opened,
		OpenedTokenUpdated,
		ClosedLoginFailed,
	}

	public enum SessionDefaultAudience
	{
		Friends,
	}

	public class Session : Java.Lang.Object
	{
		public interface IStatusCallback
		{
			void Call (Session session, SessionState state, Java.Lang.Exception exception);
		}

		public class NewPermissionsRequest : Java.Lang.Object
		{
			public NewPermissionsRequest (Activity activity, IList<string> permissions) { }
			public NewPermissionsRequest SetDefaultAudience (SessionDefaultAudience defaultAudience) => this;
			public NewPermissionsRequest SetCallback (IStatusCallback statusCallback) => this;
		}

		public static Session ActiveSession => null;
		public static Session OpenActiveSession (Activity activity, bool allowLoginUI, IList<string> permissions, IStatusCallback callback) => null;
		public string AccessToken { get; }
		public IList<string> Permissions { get; } = new List<string> ();
		public bool OnActivityResult (Activity currentActivity, int requestCode, int resultCode, Android.Content.Intent data) => false;
		public void CloseAndClearTokenInformation () { }
		/// <summary>
		/// The status callback set on the request is never called here, where the SDK calls it once
		/// the permission request ends.
		/// </summary>
		public void RequestNewPublishPermissions (NewPermissionsRequest newPermissionsRequest) { }
	}

	public class GraphRequest : Java.Lang.Object
	{
		public GraphRequest () { }
		public GraphRequest (AccessToken accessToken, string graphPath, Bundle parameters, HttpMethod httpMethod) { }
		public AccessToken AccessToken { get; set; }
		public string GraphPath { get; set; }
		public HttpMethod HttpMethod { get; set; }
		public GraphResponse ExecuteAndWait () => new GraphResponse ();
	}
}

namespace Xamarin.Facebook.Login
{
	public class LoginResult : Java.Lang.Object { }

	public class LoginManager : Java.Lang.Object
	{
		IFacebookCallback callback;
		/// <summary>
		/// Only the callback is kept, and a later registration replaces it; the callback manager,
		/// null from CallbackManagerFactory, is ignored, where the SDK registers with it.
		/// </summary>
		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback) => this.callback = callback;
		public static LoginManager Instance { get; } = new LoginManager ();
		public void LogInWithReadPermissions (Activity activity, ICollection<string> permissions) => callback?.OnCancel ();
		public void LogInWithPublishPermissions (Activity activity, ICollection<string> permissions) => callback?.OnCancel ();
		public void LogOut () { }
	}
}

namespace Xamarin.Facebook.Share
{
	public class SharerResult : Java.Lang.Object { }
}

namespace Xamarin.Facebook.Share.Model
{
	public class ShareLinkContent : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			/// <summary>
			/// These builders drop every value they are given and Build answers empty content,
			/// where the SDK's builders keep the values.
			/// </summary>
			public Builder SetContentUrl (Android.Net.Uri contentUrl) => this;
			public Builder SetPeopleIds (IList<string> peopleIds) => this;
			public ShareLinkContent Build () => new ShareLinkContent ();
		}
	}

	public class AppInviteContent : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			public Builder SetApplinkUrl (string applinkUrl) => this;
			public AppInviteContent Build () => new AppInviteContent ();
		}
	}

	public class GameRequestContent : Java.Lang.Object
	{
		public sealed class Filters : Java.Lang.Object
		{
			public static Filters AppNonUsers { get; } = new Filters ();
		}

		public class Builder : Java.Lang.Object
		{
			public Builder SetMessage (string message) => this;
			public Builder SetData (string data) => this;
			public Builder SetFilters (Filters filters) => this;
			public Builder SetRecipients (IList<string> recipients) => this;
			public Builder SetTo (string to) => this;
			public GameRequestContent Build () => new GameRequestContent ();
		}
	}
}

namespace Xamarin.Facebook.Share.Widget
{
	public class GameRequestDialog : Java.Lang.Object
	{
		IFacebookCallback callback;
		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback) => this.callback = callback;
		public class Result : Java.Lang.Object { }
		public GameRequestDialog (Activity activity) { }
		public void Show (Java.Lang.Object content) => callback?.OnCancel ();
	}

	public class ShareDialog : Java.Lang.Object
	{
		IFacebookCallback callback;
		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback) => this.callback = callback;
		public ShareDialog (Activity activity) { }
		public void Show (Java.Lang.Object content) => callback?.OnCancel ();
	}

	public class AppInviteDialog : Java.Lang.Object
	{
		IFacebookCallback callback;
		public void RegisterCallback (ICallbackManager callbackManager, IFacebookCallback callback) => this.callback = callback;
		public AppInviteDialog (Activity activity) { }
		public void Show (Java.Lang.Object content) => callback?.OnCancel ();
	}
}
