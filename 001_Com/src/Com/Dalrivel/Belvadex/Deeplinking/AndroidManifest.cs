/*
 * Bridges Java deep-link callbacks into a .NET event. The implementor is built as a Java object of
 * its registered type and keeps the given sender. When Java calls onDeepLinkReceived, it wraps the
 * three arguments in BfgDeepLinkEventArgs and raises Handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using A = Android;

namespace Com.Dalrivel.Belvadex.Deeplinking {
            [global::Android.Runtime.Register ("mono/com/dalrivel/belvadex/deeplinking/bfgDeepLinkListenerImplementor")]
            internal sealed class IBfgDeepLinkListenerImplementor : Java.Lang.Object, IBfgDeepLinkListener {

	object sender;

	public IBfgDeepLinkListenerImplementor (object sender) : base (
			Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/dalrivel/belvadex/deeplinking/bfgDeepLinkListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
	{
		// Finishes the Java construction begun in the base constructor call, so it must come after
		// that call.
		Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
		this.sender = sender;
	}

        public EventHandler<BfgDeepLinkEventArgs> Handler;
	public void OnDeepLinkReceived (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, string p2)
	{
            // The local copy keeps the null check and the call on one delegate even if Handler
            // changes between them.
            EventHandler<BfgDeepLinkEventArgs> __h = Handler;
            if (__h != null)
			__h (sender, new BfgDeepLinkEventArgs (p0, p1, p2));
	}

	internal static bool __IsEmpty (IBfgDeepLinkListenerImplementor value)
	{
		// True when nothing is subscribed.
		return value.Handler == null;
	}
}

            [Android.Runtime.Register ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkListener", "", "Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerInvoker")]
            public interface IBfgDeepLinkListener : IJavaObject {
		
			/// <summary>
			/// Maps this method to Java onDeepLinkReceived(String, Map, String) returning void.
			/// </summary>
			[Register ("onDeepLinkReceived", "(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;)V", "GetOnDeepLinkReceived_Ljava_lang_String_Ljava_util_Map_Ljava_lang_String_Handler:Com.Dalrivel.Belvadex.Deeplinking.IBfgDeepLinkListenerInvoker, TalriTia")]
			void OnDeepLinkReceived (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, string p2);
			
		}
}
