/*
 * This observer is installed through IRaveAppDataKeysManager.SetStateObserver rather than passed
 * with each request. Java calls AppDataKeyStateChanged with a string and a list of strings, and
 * unlike the listeners its callback carries no RaveException.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeysManager$RaveAppDataKeysStateObserver", "", "CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerRaveAppDataKeysStateObserverInvoker")]
	public interface IRaveAppDataKeysManagerRaveAppDataKeysStateObserver : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		[global::Android.Runtime.Register ("appDataKeyStateChanged", "(Ljava/lang/String;Ljava/util/List;)V", "GetAppDataKeyStateChanged_Ljava_lang_String_Ljava_util_List_Handler:CO.Valmelia.Sdk.Core.IRaveAppDataKeysManagerRaveAppDataKeysStateObserverInvoker, ValmeLia")]
		void AppDataKeyStateChanged (string p0, global::System.Collections.Generic.IList<string> p1);

	}
}
