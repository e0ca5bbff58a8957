/*
 * Java calls back through this interface with a list of key strings and a RaveException, and it is
 * the listener type taken by both FetchAvailable and FetchUnresolved. A C# implementation receives
 * the call through the handler on IRaveAppDataKeysManagerAppDataKeyListListenerInvoker.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeyListListener", "", "CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListListenerInvoker")]
	public interface IRaveAppDataKeysManagerAppDataKeyListListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		[global::Android.Runtime.Register ("onComplete", "(Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListListenerInvoker, ValmeLia")]
		void OnComplete (global::System.Collections.Generic.IList<string> p0, global::CO.Valmelia.Sdk.RaveException p1);

	}
}
