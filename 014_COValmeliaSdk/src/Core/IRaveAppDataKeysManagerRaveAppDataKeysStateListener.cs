/*
 * Java calls back through this interface, the listener for FetchCurrentState, delivering a string,
 * two lists of strings and a RaveException in a single OnComplete call.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeysManager$RaveAppDataKeysStateListener", "", "CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerRaveAppDataKeysStateListenerInvoker")]
	public interface IRaveAppDataKeysManagerRaveAppDataKeysStateListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		/// <summary>
		/// Both list parameters have the same type, so only their position (p1 before p2, as in the
		/// descriptor) tells them apart. An implementation that swaps them still compiles.
		/// </summary>
		[global::Android.Runtime.Register ("onComplete", "(Ljava/lang/String;Ljava/util/List;Ljava/util/List;Lco/valmelia/sdk/RaveException;)V", "GetOnComplete_Ljava_lang_String_Ljava_util_List_Ljava_util_List_Lco_valmelia_sdk_RaveException_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerRaveAppDataKeysStateListenerInvoker, ValmeLia")]
		void OnComplete (string p0, global::System.Collections.Generic.IList<string> p1, global::System.Collections.Generic.IList<string> p2, global::CO.Valmelia.Sdk.RaveException p3);

	}
}
