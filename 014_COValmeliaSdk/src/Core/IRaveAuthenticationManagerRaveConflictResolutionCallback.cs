/*
 * Java calls back through this interface's single conflictHandlingComplete method with a
 * java.lang.Exception, bound as Java.Lang.Exception in C#. The key-manager listeners use
 * RaveException here instead.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core
{
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionCallback", "", "CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionCallbackInvoker")]
	public interface IRaveAuthenticationManagerRaveConflictResolutionCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable
	{

		[global::Android.Runtime.Register ("conflictHandlingComplete", "(Ljava/lang/Exception;)V", "GetConflictHandlingComplete_Ljava_lang_Exception_Handler:CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionCallbackInvoker, ValmeLia")]
		void ConflictHandlingComplete (global::Java.Lang.Exception p0);

	}
}
