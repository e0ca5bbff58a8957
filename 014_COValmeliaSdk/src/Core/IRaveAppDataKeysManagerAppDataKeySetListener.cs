/*
 * Java calls back through this interface with a list of RaveAppDataKeyUserPair values and a
 * RaveException, and it is the listener handed to FetchUserKeySet and FetchUserKeySetForContacts.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeySetListener", "", "CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeySetListenerInvoker")]
	public interface IRaveAppDataKeysManagerAppDataKeySetListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// The JNI descriptor here is identical to the one on AppDataKeyListListener.onComplete,
		/// because generics are erased to a raw java.util.List. The two listeners differ only by
		/// Java interface and by the element type fixed in the C# signature.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeySetListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair> p0, global::CO.Valmelia.Sdk.RaveException p1);

	}
}
