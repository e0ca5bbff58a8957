namespace CO.Valmelia.Sdk.Core {
	/// <summary>
	/// Used when using the method RaveUsersManager.isRaveAccountExists().
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener", "", "CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListenerInvoker")]
	public interface IRaveUsersManagerRaveAccountExistsListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// Called when the operation is complete. This is always called when isRaveAccountExists() is called.
		/// </summary>
		/// <param name="p0">If the operation was successful, this value indicates whether there already exists a RAVE account for the identity that was passed in isRaveAccountExists().</param>
		/// <param name="p1">If the operation was successful, true if the user of the app is the user that the identity passed in isRaveAccountExists() corresponds to.</param>
		/// <param name="p2">The exception if the operation was not successful. This value will be NULL if the operation was successful.</param>
		[global::Android.Runtime.Register ("onComplete", "(ZZLco/valmelia/sdk/RaveException;)V", "GetOnComplete_ZZLco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListenerInvoker, ValmeLia")]
		void OnComplete (bool p0, bool p1, global::CO.Valmelia.Sdk.RaveException p2);

	}

	/// <summary>
	/// Implement RaveCurrentUserObserver to monitor changes to the user that has logged in to the SDK. Assign it using UsersManager.setCurrentUserObserver().
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver", "", "CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserverInvoker")]
	public interface IRaveUsersManagerRaveCurrentUserObserver : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// Called when any of the observed properties of current user has changed. 
		/// Only the current user will be observable by default.
		/// </summary>
		/// <param name="p0">A list of which int properties that have changed.</param>
		[global::Android.Runtime.Register ("userChanged", "(Ljava/util/Collection;)V", "GetUserChanged_Ljava_util_Collection_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserverInvoker, ValmeLia")]
		void UserChanged (global::System.Collections.Generic.ICollection<string>? p0);

	}

	/// <summary>
	/// Used when using the method RaveUsersManager.getCustomMetadata().
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsersManager$RaveCustomMetadataListener", "", "CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCustomMetadataListenerInvoker")]
	public interface IRaveUsersManagerRaveCustomMetadataListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// Called when the operation is complete. This is always called when getCustomMetadata() is called.
		/// </summary>
		/// <param name="p0">If the operation was successful, this map contains all the custom metadata of the user identified by the UserIdentifier that was passed in getCustomMetadata().</param>
		/// <param name="p1">The exception if the operation was not successful. This value will be NULL if the operation was successful.</param>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/HashMap;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_HashMap_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCustomMetadataListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IDictionary<string, string> p0, global::CO.Valmelia.Sdk.RaveException p1);

	}

	/// <summary>
	/// Used when using the method RaveUsersManager.getIdentities().
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener", "", "CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListenerInvoker")]
	public interface IRaveUsersManagerRaveIdentitiesListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// Called when the operation is complete. This is always called when getIdentities() is called.
		/// </summary>
		/// <param name="p0">If the operation was successful, this list contains all the identities (represented as strings) used to login the user corresponding to the RAVE account identified by the UserIdentifier that was passed in getIdentities().</param>
		/// <param name="p1">The exception if the operation was not successful. This value will be NULL if the operation was successful.</param>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<string> p0, global::CO.Valmelia.Sdk.RaveException p1);

	}

	/// <summary>
	/// Used when using the method RaveUsersManager.getUsers().
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveUsersManager$RaveUsersListener", "", "CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListenerInvoker")]
	public interface IRaveUsersManagerRaveUsersListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {
		/// <summary>
		/// Called when the operation is complete. This is always called when getUsers() is called.
		/// </summary>
		/// <param name="p0">If the operation was successful, this list contains the user objects corresponding to the RAVE accounts identified by the UserIdentifiers that were passed in getUsers().</param>
		/// <param name="p1">The exception if the operation was not successful. This value will be NULL if the operation was successful.</param>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<IRaveUser> p0, global::CO.Valmelia.Sdk.RaveException p1);

	}
}

namespace CO.Valmelia.Sdk.Internal {
	/// <summary>
	/// <para>This interface serves as the link between the operation manager and the object that made the request to the operation manager. For each operation that the object requests from the operation manager, the object must provide a callback to the operation manager to use. This callback can and will be used by the operation manager to deliver results and errors related to that operation. Both publishResult() and error() must be implemented by the object. Though the operation manager guarantees that at most one of those methods will be called for each operation it performs. It also guarantees that each will be called on the UI thread. It is up to the object to determine how to handle the results and the error. It may ignore the method and do nothing or log that it occurred. The contract here is that the operation manager will call one and only one of these methods for each object.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/internal/IOperationManager$IOperationCallback
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/internal/IOperationManager$IOperationCallback", "", "CO.Valmelia.Sdk.Internal.IOperationManagerOperationCallbackInvoker")]
	public interface IOperationManagerOperationCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Call this when an error has occurred while performing the operation.</para>
		/// </summary>
		/// <java-name>
		/// error
		/// </java-name>
		[global::Android.Runtime.Register ("error", "(ILjava/lang/String;)V", "GetError_ILjava_lang_String_Handler:CO.Valmelia.Sdk.Internal.IOperationManagerOperationCallbackInvoker, ValmeLia")]
		void Error (int p0, string? p1);

		/// <summary>
		/// <para>Call this when the results of the operation are returned.</para>
		/// </summary>
		/// <java-name>
		/// publishResult
		/// </java-name>
		[global::Android.Runtime.Register ("publishResult", "(ILjava/lang/Object;)V", "GetPublishResult_ILjava_lang_Object_Handler:CO.Valmelia.Sdk.Internal.IOperationManagerOperationCallbackInvoker, ValmeLia")]
		void PublishResult (int p0, global::Java.Lang.Object? p1);

	}
}

namespace CO.Valmelia.Sdk.Login {

	/// <summary>
	/// <para>An event listener for login status events.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/login/RaveLoginStatusListener
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/login/RaveLoginStatusListener", "", "CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerInvoker")]
	public interface IRaveLoginStatusListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Called when the status of a login has changed. A status of FAILURE can also contain an exception that describes the error.</para>
		/// </summary>
		/// <java-name>
		/// onLoginStatusChanged
		/// </java-name>
		[global::Android.Runtime.Register ("onLoginStatusChanged", "(Lco/valmelia/sdk/login/RaveLoginStatusListener$RaveLoginStatus;Lco/valmelia/sdk/RaveException;)V", "GetOnLoginStatusChanged_Lco_valmelia_sdk_login_RaveLoginStatusListener_RaveLoginStatus_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Login.IRaveLoginStatusListenerInvoker, ValmeLia")]
		void OnLoginStatusChanged (global::CO.Valmelia.Sdk.Login.RaveLoginStatusListenerRaveLoginStatus p0, global::CO.Valmelia.Sdk.RaveException? p1);

	}
}

namespace CO.Valmelia.Sdk.UI {
	/// <summary>
	/// <para>An interface that allows the parent to process the result of tasks when custom views and scenes are used. This interface can be considered a replacement for Activities onActivityResult() method.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/ui/ProxyResultListener
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/ProxyResultListener", "", "CO.Valmelia.Sdk.UI.IProxyResultListenerInvoker")]
	public interface IProxyResultListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Called when a task is complete.</para>
		/// </summary>
		/// <java-name>
		/// onActivityResult
		/// </java-name>
		[global::Android.Runtime.Register ("onActivityResult", "(IILandroid/content/Intent;)V", "GetOnActivityResult_IILandroid_content_Intent_Handler:CO.Valmelia.Sdk.UI.IProxyResultListenerInvoker, ValmeLia")]
		void OnActivityResult (int p0, int p1, global::Android.Content.Intent? p2);

	}

	/// <summary>
	/// <para>An interface that provides methods to show a display that shows some message as well as allow the user to cancel the operation.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/ui/RaveProgressDisplay
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/RaveProgressDisplay", "", "CO.Valmelia.Sdk.UI.IRaveProgressDisplayInvoker")]
	public interface IRaveProgressDisplay : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Dismisses the display.</para>
		/// </summary>
		/// <java-name>
		/// dismiss
		/// </java-name>
		[global::Android.Runtime.Register ("dismiss", "()V", "GetDismissHandler:CO.Valmelia.Sdk.UI.IRaveProgressDisplayInvoker, ValmeLia")]
		void Dismiss ();

		/// <summary>
		/// <para>Sets the message to show.</para>
		/// </summary>
		/// <java-name>
		/// setMessage
		/// </java-name>
		[global::Android.Runtime.Register ("setMessage", "(Ljava/lang/CharSequence;)V", "GetSetMessage_Ljava_lang_CharSequence_Handler:CO.Valmelia.Sdk.UI.IRaveProgressDisplayInvoker, ValmeLia")]
		void SetMessage (global::Java.Lang.ICharSequence? p0);

		/// <summary>
		/// <para>Shows the display with the message.</para>
		/// </summary>
		/// <java-name>
		/// show
		/// </java-name>
		[global::Android.Runtime.Register ("show", "(Ljava/lang/CharSequence;Lco/valmelia/sdk/ui/RaveProgressDisplay$CancelHandler;)V", "GetShow_Ljava_lang_CharSequence_Lco_valmelia_sdk_ui_RaveProgressDisplay_CancelHandler_Handler:CO.Valmelia.Sdk.UI.IRaveProgressDisplayInvoker, ValmeLia")]
		void Show (global::Java.Lang.ICharSequence? p0, global::CO.Valmelia.Sdk.UI.IRaveProgressDisplayCancelHandler? p1);

	}

	/// <summary>
	/// <para>An interface used for cancelling the action associated with this progress display. This may be null in the call to show().</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/ui/RaveProgressDisplay$CancelHandler
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/RaveProgressDisplay$CancelHandler", "", "CO.Valmelia.Sdk.UI.IRaveProgressDisplayCancelHandlerInvoker")]
	public interface IRaveProgressDisplayCancelHandler : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Called when the user requests to cancel the ongoing action, typically through the press of the back button or the cancel button in the dialog. If null is passed as the cancel handler, this method will not be called.</para>
		/// </summary>
		/// <java-name>
		/// onCancel
		/// </java-name>
		[global::Android.Runtime.Register ("onCancel", "()V", "GetOnCancelHandler:CO.Valmelia.Sdk.UI.IRaveProgressDisplayCancelHandlerInvoker, ValmeLia")]
		void OnCancel ();

	}


	/// <summary>
	/// <para>An interface that enables your project to be notified when scene interactions are complete. This interface may be implemented externally by clients that are using custom scenes. The RAVE SDK will only use instances implemented internally by the RAVE SDK.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/ui/RaveSceneListener
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/RaveSceneListener", "", "CO.Valmelia.Sdk.UI.IRaveSceneListenerInvoker")]
	public interface IRaveSceneListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Called when a scene interaction has completed.</para>
		/// </summary>
		/// <java-name>
		/// onSceneComplete
		/// </java-name>
		[global::Android.Runtime.Register ("onSceneComplete", "(ZLco/valmelia/sdk/RaveException;)V", "GetOnSceneComplete_ZLco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.UI.IRaveSceneListenerInvoker, ValmeLia")]
		void OnSceneComplete (bool p0, global::CO.Valmelia.Sdk.RaveException? p1);

	}

	/// <summary>
	/// <para>An interface that provides access to toast notifications. This interface may be implemented externally by clients that are using custom UI with the RAVE SDK. The RAVE SDK will only use instances implemented internally by the RAVE SDK. If the client chooses to implement an alternative display for toast notification, they will be responsible for threading.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/ui/RaveToastDisplay
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/RaveToastDisplay", "", "CO.Valmelia.Sdk.UI.IRaveToastDisplayInvoker")]
	public interface IRaveToastDisplay : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Shows a message in a toast.</para>
		/// </summary>
		/// <java-name>
		/// showToast
		/// </java-name>
		[global::Android.Runtime.Register ("showToast", "(Landroid/content/Context;Ljava/lang/String;)V", "GetShowToast_Landroid_content_Context_Ljava_lang_String_Handler:CO.Valmelia.Sdk.UI.IRaveToastDisplayInvoker, ValmeLia")]
		void ShowToast (global::Android.Content.Context? p0, string? p1);

		/// <summary>
		/// <para>Shows a message in a toast specifically for welcoming a user.</para>
		/// </summary>
		/// <java-name>
		/// showWelcomeUserToast
		/// </java-name>
		[global::Android.Runtime.Register ("showWelcomeUserToast", "(Landroid/content/Context;Ljava/lang/String;)V", "GetShowWelcomeUserToast_Landroid_content_Context_Ljava_lang_String_Handler:CO.Valmelia.Sdk.UI.IRaveToastDisplayInvoker, ValmeLia")]
		void ShowWelcomeUserToast (global::Android.Content.Context? p0, string? p1);

	}
}

namespace CO.Valmelia.Sdk.UI.Scenes {

	/// <summary>
	/// <para>An interface that enables your project to be notified when login interactions are complete.</para>
	/// </summary>
	/// <java-name>
	/// co/valmelia/sdk/ui/scenes/LoginSceneListener
	/// </java-name>
	[global::Android.Runtime.Register ("co/valmelia/sdk/ui/scenes/LoginSceneListener", "", "CO.Valmelia.Sdk.UI.Scenes.ILoginSceneListenerInvoker")]
	public interface ILoginSceneListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		/// <summary>
		/// <para>Called when a login interaction has completed.</para>
		/// </summary>
		/// <java-name>
		/// onSceneComplete
		/// </java-name>
		[global::Android.Runtime.Register ("onSceneComplete", "(ZZLjava/lang/String;ZLco/valmelia/sdk/RaveException;)V", "GetOnSceneComplete_ZZLjava_lang_String_ZLco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.UI.Scenes.ILoginSceneListenerInvoker, ValmeLia")]
		void OnSceneComplete (bool p0, bool p1, string? p2, bool p3, global::CO.Valmelia.Sdk.RaveException? p4);

	}
}
