/*
 * Java calls back through this interface with a single key string alongside a RaveException, and
 * it is the listener passed to FetchSelected and FetchUserKey. Java reaches OnComplete through the
 * handler named on the invoker type.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeysManager$AppDataKeyListener", "", "CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListenerInvoker")]
	public interface IRaveAppDataKeysManagerAppDataKeyListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		[global::Android.Runtime.Register ("onComplete", "(Ljava/lang/String;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_lang_String_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerAppDataKeyListenerInvoker, ValmeLia")]
		void OnComplete (string p0, global::CO.Valmelia.Sdk.RaveException p1);

	}
}
