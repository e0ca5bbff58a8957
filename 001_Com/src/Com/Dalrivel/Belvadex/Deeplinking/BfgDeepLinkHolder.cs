/*
 * Wraps a Java object that carries a string map, two strings and an int, exposed as
 * ConversionData, DeepLink, ErrorMessage and ProviderId, so managed code can create, read, change
 * and serialize it. Every property get and set, and Serialize, forwards through the shared
 * _members table to the matching Java method. Strings and maps become JNI local references on the
 * way in, and the wrapper takes ownership of returned ones on the way out. The static cb_ fields,
 * Get...Handler connectors and n_ methods form the reverse path: when a managed subclass overrides
 * a member, a Java call lands in an n_ method, which finds the managed peer and calls the virtual
 * member. Deserialize calls a Java static method that takes a string and returns a wrapped
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Dalrivel.Belvadex.Deeplinking {
	/// <summary>
	/// Binds to the Java class named in the attribute. DoNotGenerateAcw means no Java callable
	/// wrapper is emitted for this type, because the Java class already exists.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder", DoNotGenerateAcw=true)]
	public class BfgDeepLinkHolder : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle resolved through _members. It hides the base class_ref, so code that
		/// asks this type for its class gets the bound Java class rather than java.lang.Object.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base Java.Lang.Object the member table it uses to resolve and invoke Java
		/// methods for this type.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this marks the boundary of the binding. Calls on an
		/// instance whose runtime type is exactly this class dispatch virtually. Instances of
		/// managed subclasses get non-virtual calls into the Java implementation, so an override
		/// that calls base does not loop back through its own n_ callback.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed half of the threshold pair; ManagedPeerType is the type given to the
		/// XAPeerMembers constructor at the end of the class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists. transfer says whether
		/// this wrapper takes over the given reference or leaves it to the caller.
		/// </summary>
		protected BfgDeepLinkHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java instance through the four-argument Java constructor. The base is
		/// called with IntPtr.Zero, so no handle exists yet. The signature string must match the
		/// Java constructor exactly, or the lookup fails.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;I)V", "")]
		public unsafe BfgDeepLinkHolder (string p0, global::System.Collections.Generic.IDictionary<string, string> p1, string p2, int p3)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when Java created the object first and is now activating its
			// managed peer. In that case a second Java object must not be made, so the constructor
			// returns at once.
			if (Handle != IntPtr.Zero)
				return;

			// The string and map arguments become local references. They live only until the
			// finally block below.
			var native_p0 = JNIEnv.NewString (p0);
			var native_p1 = JavaDictionary<string, string>.ToLocalJniHandle (p1);
			var native_p2 = JNIEnv.NewString (p2);
			try {
				// The argument slots are stack memory and follow the Java signature order: string,
				// map, string, then the int passed by value.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (native_p2);
				__args [3] = new JniArgumentValue (p3);
				// StartCreateInstance allocates the Java object using GetType(), so a managed
				// subclass gets its own Java class. SetHandle then binds that object to this
				// wrapper before FinishCreateInstance runs the Java constructor body. This order
				// lets Java calls made during construction find the managed peer.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;I)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Ljava/util/Map;Ljava/lang/String;I)V", this, __args);
			} finally {
				// The Java object holds its own references to what it keeps, so these local
				// references are released here even when construction throws.
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cached delegate for the Java-to-managed getConversionData path. It is built once, on the
		/// first request.
		/// </summary>
		static Delegate cb_getConversionData;
		/// <summary>
		/// Connector named in the Register attribute on ConversionData's getter. When a managed
		/// subclass is registered, the runtime uses it so Java's getConversionData reaches
		/// n_GetConversionData.
		/// </summary>
		static Delegate GetGetConversionDataHandler ()
		{
			if (cb_getConversionData == null)
				cb_getConversionData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConversionData);
			return cb_getConversionData;
		}

		/// <summary>
		/// The peer is looked up with DoNotTransfer because the reference belongs to the calling
		/// JNI frame. The map result is returned as a new local reference, which Java takes over.
		/// </summary>
		static IntPtr n_GetConversionData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaDictionary<string, string>.ToLocalJniHandle (__this.ConversionData);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate cb_setConversionData_Ljava_util_Map_;
		static Delegate GetSetConversionData_Ljava_util_Map_Handler ()
		{
			if (cb_setConversionData_Ljava_util_Map_ == null)
				cb_setConversionData_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConversionData_Ljava_util_Map_);
			return cb_setConversionData_Ljava_util_Map_;
		}

		/// <summary>
		/// Reverse path for the setter: the incoming Java map is wrapped without taking ownership
		/// and handed to the virtual setter, so a subclass override sees the call.
		/// </summary>
		static void n_SetConversionData_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, string> p0 = JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ConversionData = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Each get and each set is a JNI call to getConversionData or setConversionData. Nothing
		/// is cached on the managed side.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IDictionary<string, string> ConversionData {
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='()Ljava/util/Map;' and @name='getConversionData']"
			[Register ("getConversionData", "()Ljava/util/Map;", "GetGetConversionDataHandler")]
			get {
				const string __id = "getConversionData.()Ljava/util/Map;";
				
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets the dictionary wrapper take over, and later release,
					// the local reference the call returned.
					return JavaDictionary<string, string>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='(Ljava/util/Map;)V' and @name='setConversionData']"
			[Register ("setConversionData", "(Ljava/util/Map;)V", "GetSetConversionData_Ljava_util_Map_Handler")]
			set {
				const string __id = "setConversionData.(Ljava/util/Map;)V";
				
				// The map is turned into a local reference only for this call. It is released in
				// finally whether or not the Java setter throws.
				var native_value = JavaDictionary<string, string>.ToLocalJniHandle (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate cb_getDeepLink;
		static Delegate GetGetDeepLinkHandler ()
		{
			if (cb_getDeepLink == null)
				cb_getDeepLink = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeepLink);
			return cb_getDeepLink;
		}

		/// <summary>
		/// Same pattern as n_GetConversionData, except that the string result is made into a new
		/// Java string for the caller.
		/// </summary>
		static IntPtr n_GetDeepLink (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.DeepLink);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate cb_setDeepLink_Ljava_lang_String_;
		static Delegate GetSetDeepLink_Ljava_lang_String_Handler ()
		{
			if (cb_setDeepLink_Ljava_lang_String_ == null)
				cb_setDeepLink_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDeepLink_Ljava_lang_String_);
			return cb_setDeepLink_Ljava_lang_String_;
		}

		static void n_SetDeepLink_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming string is copied into a managed string; DoNotTransfer leaves the
			// reference with the Java frame.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DeepLink = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// String pass-through to getDeepLink and setDeepLink. Values cross as Java strings made by
		/// NewString and are read back with GetString.
		/// </summary>
		public virtual unsafe string DeepLink {
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='()Ljava/lang/String;' and @name='getDeepLink']"
			[Register ("getDeepLink", "()Ljava/lang/String;", "GetGetDeepLinkHandler")]
			get {
				const string __id = "getDeepLink.()Ljava/lang/String;";
				
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='(Ljava/lang/String;)V' and @name='setDeepLink']"
			[Register ("setDeepLink", "(Ljava/lang/String;)V", "GetSetDeepLink_Ljava_lang_String_Handler")]
			set {
				const string __id = "setDeepLink.(Ljava/lang/String;)V";
				
				// The Java string exists only for this call and is deleted in finally.
				var native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate cb_getErrorMessage;
		static Delegate GetGetErrorMessageHandler ()
		{
			if (cb_getErrorMessage == null)
				cb_getErrorMessage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetErrorMessage);
			return cb_getErrorMessage;
		}

		static IntPtr n_GetErrorMessage (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ErrorMessage);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate cb_setErrorMessage_Ljava_lang_String_;
		static Delegate GetSetErrorMessage_Ljava_lang_String_Handler ()
		{
			if (cb_setErrorMessage_Ljava_lang_String_ == null)
				cb_setErrorMessage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetErrorMessage_Ljava_lang_String_);
			return cb_setErrorMessage_Ljava_lang_String_;
		}

		static void n_SetErrorMessage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ErrorMessage = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Same string round trip as DeepLink, against getErrorMessage and setErrorMessage.
		/// </summary>
		public virtual unsafe string ErrorMessage {
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='()Ljava/lang/String;' and @name='getErrorMessage']"
			[Register ("getErrorMessage", "()Ljava/lang/String;", "GetGetErrorMessageHandler")]
			get {
				const string __id = "getErrorMessage.()Ljava/lang/String;";
				
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='(Ljava/lang/String;)V' and @name='setErrorMessage']"
			[Register ("setErrorMessage", "(Ljava/lang/String;)V", "GetSetErrorMessage_Ljava_lang_String_Handler")]
			set {
				const string __id = "setErrorMessage.(Ljava/lang/String;)V";
				
				var native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

#pragma warning disable 0169
		static Delegate cb_getProviderId;
		static Delegate GetGetProviderIdHandler ()
		{
			if (cb_getProviderId == null)
				cb_getProviderId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetProviderId);
			return cb_getProviderId;
		}

		/// <summary>
		/// An int crosses JNI by value, so there is no reference to create or release here.
		/// </summary>
		static int n_GetProviderId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ProviderId;
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static Delegate cb_setProviderId_I;
		static Delegate GetSetProviderId_IHandler ()
		{
			if (cb_setProviderId_I == null)
				cb_setProviderId_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetProviderId_I);
			return cb_setProviderId_I;
		}

		static void n_SetProviderId_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ProviderId = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Unlike the string and map members, the setter needs no try/finally, because its argument
		/// is a primitive with no local reference to free.
		/// </summary>
		public virtual unsafe int ProviderId {
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='()I' and @name='getProviderId']"
			[Register ("getProviderId", "()I", "GetGetProviderIdHandler")]
			get {
				const string __id = "getProviderId.()I";
				
					var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
					return __rm;
			}
			
			// Metadata.xml XPath method reference: path="/android-manifest/type[@managed-name='com.dalrivel.belvadex.deeplinking.bfgDeepLinkHolder']/method[@jni-signature='(I)V' and @name='setProviderId']"
			[Register ("setProviderId", "(I)V", "GetSetProviderId_IHandler")]
			set {
				const string __id = "setProviderId.(I)V";
				
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Calls the Java static deserialize with the string and wraps the object it returns. The
		/// peer lookup takes ownership of the returned local reference, and a Java null comes back
		/// as null.
		/// </summary>
		[global::Android.Runtime.Register ("deserialize", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder;", "")]
		public static unsafe global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder Deserialize (string p0)
		{
			var native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("deserialize.(Ljava/lang/String;)Lcom/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder;", __args);
				return global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The input string's local reference is released even if the Java method throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

#pragma warning disable 0169
		static Delegate cb_serialize;
		static Delegate GetSerializeHandler ()
		{
			if (cb_serialize == null)
				cb_serialize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Serialize);
			return cb_serialize;
		}

		/// <summary>
		/// Lets Java's serialize reach a managed override of Serialize. The returned string becomes
		/// a Java string owned by the caller.
		/// </summary>
		static IntPtr n_Serialize (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Deeplinking.BfgDeepLinkHolder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Serialize ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Invoked on this instance through _members, so the threshold rules above decide between
		/// virtual and non-virtual dispatch.
		/// </summary>
		[global::Android.Runtime.Register ("serialize", "()Ljava/lang/String;", "GetSerializeHandler")]
		public virtual unsafe string Serialize ()
		{
			const string __id = "serialize.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// One member table shared by all instances and by the static Deserialize. From the JNI
		/// names in the signature strings above, it resolves and caches the Java class and method
		/// IDs.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/dalrivel/belvadex/deeplinking/bfgDeepLinkHolder", typeof (BfgDeepLinkHolder));
	}
}
