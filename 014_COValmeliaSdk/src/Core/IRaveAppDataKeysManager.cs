/*
 * Exposes a Java key-manager object to C#. Each member is bound by a Register attribute to a Java
 * method, identified by its JNI descriptor. Each call is dispatched through the handler named in
 * the third argument, which lives on IRaveAppDataKeysManagerInvoker in the ValmeLia assembly.
 * Apart from LastSelectedKey, no member returns a value: the fetch, select, deactivate and
 * unresolve calls pass a listener to Java and receive their outcome through that listener's
 * OnComplete. SetStateObserver installs a separate observer instead of taking one per request.
 * Because the interface extends IJavaObject and IDisposable, each instance wraps a Java peer
 * reference that should be disposed once it is no longer used.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	/// <summary>
	/// The first argument is the JNI class name, with slashes in place of package dots. The empty
	/// second argument and the invoker type name let the runtime wrap a Java instance that has no
	/// C# implementation of its own.
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeysManager", "", "CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker")]
	public interface IRaveAppDataKeysManager : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		string LastSelectedKey {
			// This is the only synchronous read in the interface. The getter maps to Java
			// getLastSelectedKey with descriptor ()Ljava/lang/String;, meaning it takes no
			// arguments and returns a string.
			[global::Android.Runtime.Register ("getLastSelectedKey", "()Ljava/lang/String;", "GetGetLastSelectedKeyHandler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")] get;
		}

		[global::Android.Runtime.Register ("clearCache", "()V", "GetClearCacheHandler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void ClearCache ();

		/// <summary>
		/// The descriptor fixes the argument order as key string, then completion listener, with a
		/// void return (the trailing V); SelectKey has the same shape.
		/// </summary>
		[global::Android.Runtime.Register ("deactivateKey", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetDeactivateKey_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void DeactivateKey (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		/// <summary>
		/// FetchAvailable and FetchUnresolved take the same AppDataKeyListListener type, so one
		/// listener implementation can serve both. However, nothing in its OnComplete arguments
		/// tells it which call produced the list.
		/// </summary>
		[global::Android.Runtime.Register ("fetchAvailable", "(Lco/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeyListListener;)V", "GetFetchAvailable_Lco_valmelia_sdk_core_RaveAppDataKeysManager_AppDataKeyListListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchAvailable (global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListListener p0);

		[global::Android.Runtime.Register ("fetchCurrentState", "(Lco/valmelia/sdk/core/RaveAppDataKeysManager$RaveAppDataKeysStateListener;)V", "GetFetchCurrentState_Lco_valmelia_sdk_core_RaveAppDataKeysManager_RaveAppDataKeysStateListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchCurrentState (global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerRaveAppDataKeysStateListener p0);

		[global::Android.Runtime.Register ("fetchSelected", "(Lco/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeyListener;)V", "GetFetchSelected_Lco_valmelia_sdk_core_RaveAppDataKeysManager_AppDataKeyListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchSelected (global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListener p0);

		[global::Android.Runtime.Register ("fetchUnresolved", "(Lco/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeyListListener;)V", "GetFetchUnresolved_Lco_valmelia_sdk_core_RaveAppDataKeysManager_AppDataKeyListListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchUnresolved (global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListListener p0);

		[global::Android.Runtime.Register ("fetchUserKey", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeyListener;)V", "GetFetchUserKey_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAppDataKeysManager_AppDataKeyListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchUserKey (string p0, global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListener p1);

		/// <summary>
		/// The C# IList&lt;string&gt; is passed as a java.util.List, as the descriptor states. The
		/// reply arrives as key/user pairs through AppDataKeySetListener, the same listener type
		/// FetchUserKeySetForContacts uses.
		/// </summary>
		[global::Android.Runtime.Register ("fetchUserKeySet", "(Ljava/util/List;Lco/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeySetListener;)V", "GetFetchUserKeySet_Ljava_util_List_Lco_valmelia_sdk_core_RaveAppDataKeysManager_AppDataKeySetListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchUserKeySet (global::System.Collections.Generic.IList<string> p0, global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeySetListener p1);

		[global::Android.Runtime.Register ("fetchUserKeySetForContacts", "(Lco/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeySetListener;)V", "GetFetchUserKeySetForContacts_Lco_valmelia_sdk_core_RaveAppDataKeysManager_AppDataKeySetListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void FetchUserKeySetForContacts (global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeySetListener p0);

		[global::Android.Runtime.Register ("selectKey", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "GetSelectKey_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void SelectKey (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1);

		[global::Android.Runtime.Register ("setStateObserver", "(Lco/valmelia/sdk/core/RaveAppDataKeysManager$RaveAppDataKeysStateObserver;)V", "GetSetStateObserver_Lco_valmelia_sdk_core_RaveAppDataKeysManager_RaveAppDataKeysStateObserver_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void SetStateObserver (global::CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerRaveAppDataKeysStateObserver p0);

		/// <summary>
		/// Unlike DeactivateKey and SelectKey, this method takes the listener first and the list
		/// second. The C# parameter order mirrors the JNI descriptor, so changing one without the
		/// other breaks the binding.
		/// </summary>
		[global::Android.Runtime.Register ("unresolveKeys", "(Lco/valmelia/sdk/RaveCompletionListener;Ljava/util/List;)V", "GetUnresolveKeys_Lco_valmelia_sdk_RaveCompletionListener_Ljava_util_List_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerInvoker, ValmeLia")]
		void UnresolveKeys (global::CO.Valmelia.Sdk.IRaveCompletionListener p0, global::System.Collections.Generic.IList<string> p1);

	}
}
