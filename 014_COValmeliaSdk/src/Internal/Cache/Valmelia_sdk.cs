/*
 * Exposes a Java cache object to managed code. Each public method looks up and caches a JNI method
 * ID, packs its managed arguments into JValue slots, calls the Java method on the instance's
 * Handle, and turns the result back into a managed wrapper, list or primitive. Calls also run the
 * other way through the n_ callbacks, which the runtime finds through the handler names in each
 * Register attribute; they recover the managed peer from the Java reference and call the matching
 * virtual method, so a managed subclass can override it. ThresholdType and ThresholdClass steer
 * every method call: an exact RaveMeCache uses ordinary virtual dispatch, while a subclass uses a
 * nonvirtual call so the Java body of this class runs instead of looping back into the override.
 * Local references made for string and list arguments are freed in finally blocks whether the Java
 * call returns or throws.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk.Internal.Cache {
	// Metadata.xml XPath class reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']"
	[global::Android.Runtime.Register ("co/valmelia/sdk/internal/cache/RaveMeCache", DoNotGenerateAcw=true)]
	public class RaveMeCache : global::Java.Lang.Object {

		/// <summary>
		/// This class binds the existing Java class co.valmelia.sdk.internal.cache.RaveMeCache.
		/// DoNotGenerateAcw means no Java wrapper is generated for this type itself. The handle
		/// field caches the class reference, so the class is looked up once per process rather than
		/// on every call.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Returns the JNI class reference for the Java class. FindClass fills java_class_handle on
		/// the first read and hands back the stored value on later reads, so every method ID lookup
		/// in this type starts from the same class reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// Passing the field by ref lets FindClass both test and store the cached handle.
				// While the field is still IntPtr.Zero the class is resolved by its
				// slash-separated JNI name, which must match the Java package path exactly or the
				// lookup fails.
				return JNIEnv.FindClass ("co/valmelia/sdk/internal/cache/RaveMeCache", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class that nonvirtual calls are bound to. Each method uses it when the managed
		/// object is a subclass, so the Java implementation declared on this class is the one that
		/// runs.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() before every Java call. Equality means the object is exactly
		/// RaveMeCache and can use ordinary virtual dispatch; inequality means a managed subclass
		/// is involved and its overrides must not be re-entered from Java.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (RaveMeCache); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, for example one returned from a Java call or
		/// one built on the Java side first. The ownership value tells the base class whether to
		/// take over the passed reference or leave it with the caller.
		/// </summary>
		protected RaveMeCache (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached method ID of the Java constructor that takes the mediator. It stays IntPtr.Zero
		/// until an exact RaveMeCache is first created from managed code, because subclass creation
		/// goes by runtime type and signature instead of by this ID.
		/// </summary>
		static IntPtr id_ctor_Lco_valmelia_sdk_internal_RaveSessionMediator_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/constructor[@name='RaveMeCache' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.RaveSessionMediator']]"
		[Register (".ctor", "(Lco/valmelia/sdk/internal/RaveSessionMediator;)V", "")]
		public unsafe RaveMeCache (global::CO.Valmelia.Sdk.Internal.RaveSessionMediator mediator) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java peer already exists, which happens when Java created
			// the object and the runtime is attaching this managed instance to it. Creating a
			// second Java object here would leave the first without a managed peer, so
			// construction stops at this point.
			if (Handle != IntPtr.Zero)
				return;

			// One JValue slot per constructor parameter, allocated on the stack so no managed
			// array has to be pinned while JNI reads it.
			JValue *__args = stackalloc JValue [1];
			// The mediator is passed by its existing Handle, so no new reference is created for it
			// and nothing has to be released after construction.
			__args [0] = new JValue (mediator);

			// A managed subclass needs its own Java peer class rather than this one, so creation
			// goes through GetType() instead of the cached constructor ID.
			if (GetType () != typeof (RaveMeCache)) {
				// Creation is split in two: StartCreateInstance produces the Java object for the
				// subclass's peer class, and SetHandle attaches it under TransferLocalRef so the
				// wrapper owns that reference. The handle is therefore in place before the Java
				// constructor body runs in the next step.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Lco/valmelia/sdk/internal/RaveSessionMediator;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor with the mediator argument on the object whose handle
				// was just attached, using the same descriptor as the start step.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Lco/valmelia/sdk/internal/RaveSessionMediator;)V", __args);
				return;
			}

			// The constructor is looked up once under the JNI name <init>. Its descriptor reads as
			// one mediator object parameter and a void return, which is what every constructor
			// descriptor ends with.
			if (id_ctor_Lco_valmelia_sdk_internal_RaveSessionMediator_ == IntPtr.Zero)
				id_ctor_Lco_valmelia_sdk_internal_RaveSessionMediator_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lco/valmelia/sdk/internal/RaveSessionMediator;)V");
			// Same two-step creation as the subclass branch, but against class_ref and the cached
			// ID, so the exact type never has to resolve the constructor again.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lco_valmelia_sdk_internal_RaveSessionMediator_, __args),
					JniHandleOwnership.TransferLocalRef);
			// Completes construction of the exact type with the cached constructor ID, mirroring
			// the subclass branch above.
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lco_valmelia_sdk_internal_RaveSessionMediator_, __args);
		}

		/// <summary>
		/// Holds the delegate Java invokes when it calls clear() on an object whose managed type
		/// overrides Clear. It is null until GetClearHandler first runs and is reused after that.
		/// </summary>
		static Delegate cb_clear;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Clear, which is how the runtime finds it when
		/// connecting a managed override to the Java method; nothing in this type calls it
		/// directly.
		/// </summary>
		static Delegate GetClearHandler ()
		{
			// JNINativeWrapper.CreateDelegate wraps n_Clear so it can be handed to Java; the cast
			// fixes the delegate shape to match n_Clear's two pointer parameters and void result.
			if (cb_clear == null)
				cb_clear = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Clear);
			return cb_clear;
		}

		/// <summary>
		/// Entry point for Java calling clear() on an object whose managed type overrides Clear.
		/// </summary>
		static void n_Clear (IntPtr jnienv, IntPtr native__this)
		{
			// Recovers the managed peer for the Java reference. DoNotTransfer leaves the reference
			// owned by the JNI call frame, which releases it when the callback returns.
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A virtual call, so the subclass override runs. If that override calls base.Clear,
			// the nonvirtual branch in Clear reaches the Java body without coming back here.
			__this.Clear ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of clear(); IntPtr.Zero means it has not been resolved yet.
		/// </summary>
		static IntPtr id_clear;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='clear' and count(parameter)=0]"
		[Register ("clear", "()V", "GetClearHandler")]
		public virtual void Clear ()
		{
			// Looked up against class_ref the first time Clear runs. A descriptor that does not
			// match the Java class makes this lookup fail at call time rather than when the type
			// loads.
			if (id_clear == IntPtr.Zero)
				id_clear = JNIEnv.GetMethodID (class_ref, "clear", "()V");
			// For the exact type a virtual Java call is fine because no managed override exists.
			// For a subclass, CallNonvirtualVoidMethod with an ID taken from ThresholdClass forces
			// this class's Java clear(); a virtual call would route back through n_Clear into the
			// override and recurse. The nonvirtual ID is looked up on each such call rather than
			// cached.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_clear);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clear", "()V"));
		}

		/// <summary>
		/// Delegate cache for clearExcept, with the same lifetime as cb_clear: created once on
		/// demand and then kept.
		/// </summary>
		static Delegate cb_clearExcept_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Resolved by name from the Register attribute on ClearExcept; builds the wrapper only on
		/// its first call.
		/// </summary>
		static Delegate GetClearExcept_Ljava_lang_String_Handler ()
		{
			if (cb_clearExcept_Ljava_lang_String_ == null)
				cb_clearExcept_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_ClearExcept_Ljava_lang_String_);
			return cb_clearExcept_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for clearExcept. The Java string arrives as a raw reference and has
		/// to become a managed string before the override sees it.
		/// </summary>
		static void n_ClearExcept_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_raveId)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the Java string into a managed string. DoNotTransfer leaves the reference with
			// the caller's frame, so this callback must not delete it.
			string raveId = JNIEnv.GetString (native_raveId, JniHandleOwnership.DoNotTransfer);
			__this.ClearExcept (raveId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of clearExcept, keyed by the one-string descriptor; it is filled on the first
		/// call from managed code.
		/// </summary>
		static IntPtr id_clearExcept_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='clearExcept' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("clearExcept", "(Ljava/lang/String;)V", "GetClearExcept_Ljava_lang_String_Handler")]
		public virtual unsafe void ClearExcept (string raveId)
		{
			if (id_clearExcept_Ljava_lang_String_ == IntPtr.Zero)
				id_clearExcept_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "clearExcept", "(Ljava/lang/String;)V");
			// NewString creates a Java string and returns a local reference to it. Local
			// references stay alive until deleted or until the native frame ends, so the finally
			// block frees this one explicitly.
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			// The try starts after NewString, so the finally only ever deletes a reference that
			// was actually created.
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_raveId);
				// Same dispatch rule as Clear; the subclass path looks up its ID with the
				// identical one-string descriptor so both branches reach the same Java method.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_clearExcept_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearExcept", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Runs whether the Java method returns normally or throws, which keeps the local
				// reference table from filling when the cache is called many times in a loop.
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		/// <summary>
		/// Delegate cache for countGifts; the wrapped callback returns a 64-bit value rather than a
		/// reference.
		/// </summary>
		static Delegate cb_countGifts;
#pragma warning disable 0169
		/// <summary>
		/// Looked up through the Register attribute on CountGifts; creates the delegate on first
		/// use.
		/// </summary>
		static Delegate GetCountGiftsHandler ()
		{
			if (cb_countGifts == null)
				cb_countGifts = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_CountGifts);
			return cb_countGifts;
		}

		/// <summary>
		/// Returns the override's long straight to Java. A C# long and a Java long are both 64
		/// bits, so no conversion or handle is involved.
		/// </summary>
		static long n_CountGifts (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CountGifts ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of countGifts; the J at the end of its descriptor is the JNI code for a long
		/// result.
		/// </summary>
		static IntPtr id_countGifts;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='countGifts' and count(parameter)=0]"
		[Register ("countGifts", "()J", "GetCountGiftsHandler")]
		public virtual long CountGifts ()
		{
			if (id_countGifts == IntPtr.Zero)
				id_countGifts = JNIEnv.GetMethodID (class_ref, "countGifts", "()J");
			// CallLongMethod returns the primitive directly, so, unlike the object-returning
			// methods, no wrapper is created and no local reference needs releasing. The subclass
			// branch still goes nonvirtual to reach this class's Java body.
			if (GetType () == ThresholdType)
				return JNIEnv.CallLongMethod  (Handle, id_countGifts);
			else
				return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "countGifts", "()J"));
		}

		/// <summary>
		/// Delegate cache for deleteAchievement, created on demand by the handler below.
		/// </summary>
		static Delegate cb_deleteAchievement_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDeleteAchievement_Ljava_lang_String_Handler ()
		{
			if (cb_deleteAchievement_Ljava_lang_String_ == null)
				cb_deleteAchievement_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_DeleteAchievement_Ljava_lang_String_);
			return cb_deleteAchievement_Ljava_lang_String_;
		}

		/// <summary>
		/// Receives an achievement identifier as a Java string and forwards it, converted, to the
		/// virtual DeleteAchievement so a managed override handles it.
		/// </summary>
		static void n_DeleteAchievement_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_achievementUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the identifier without taking the reference; the JNI frame still owns it.
			string achievementUuid = JNIEnv.GetString (native_achievementUuid, JniHandleOwnership.DoNotTransfer);
			__this.DeleteAchievement (achievementUuid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of deleteAchievement; the void V in the descriptor means no result has to be
		/// wrapped.
		/// </summary>
		static IntPtr id_deleteAchievement_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='deleteAchievement' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("deleteAchievement", "(Ljava/lang/String;)V", "GetDeleteAchievement_Ljava_lang_String_Handler")]
		public virtual unsafe void DeleteAchievement (string achievementUuid)
		{
			if (id_deleteAchievement_Ljava_lang_String_ == IntPtr.Zero)
				id_deleteAchievement_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "deleteAchievement", "(Ljava/lang/String;)V");
			// The identifier becomes a Java string local reference for the duration of the call
			// and is released in the finally block below.
			IntPtr native_achievementUuid = JNIEnv.NewString (achievementUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_achievementUuid);
				// Exact instances call deleteAchievement virtually; subclasses call this class's
				// Java body nonvirtually so an override is not re-entered.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_deleteAchievement_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deleteAchievement", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_achievementUuid);
			}
		}

		/// <summary>
		/// Delegate cache for deleteContact, built once by its handler.
		/// </summary>
		static Delegate cb_deleteContact_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDeleteContact_Ljava_lang_String_Handler ()
		{
			if (cb_deleteContact_Ljava_lang_String_ == null)
				cb_deleteContact_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_DeleteContact_Ljava_lang_String_);
			return cb_deleteContact_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the user identifier from a Java string and hands it to DeleteContact; the
		/// string reference stays owned by the JNI frame.
		/// </summary>
		static void n_DeleteContact_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string userUuid = JNIEnv.GetString (native_userUuid, JniHandleOwnership.DoNotTransfer);
			__this.DeleteContact (userUuid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of deleteContact, resolved on first use from class_ref.
		/// </summary>
		static IntPtr id_deleteContact_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='deleteContact' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("deleteContact", "(Ljava/lang/String;)V", "GetDeleteContact_Ljava_lang_String_Handler")]
		public virtual unsafe void DeleteContact (string userUuid)
		{
			if (id_deleteContact_Ljava_lang_String_ == IntPtr.Zero)
				id_deleteContact_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "deleteContact", "(Ljava/lang/String;)V");
			// Same one-string marshaling as DeleteAchievement: create the Java string, call, then
			// delete the reference in the finally.
			IntPtr native_userUuid = JNIEnv.NewString (userUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_userUuid);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_deleteContact_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deleteContact", "(Ljava/lang/String;)V"), __args);
			} finally {
				// Frees the user identifier's reference even when the Java call throws.
				JNIEnv.DeleteLocalRef (native_userUuid);
			}
		}

		/// <summary>
		/// Delegate cache for deleteGift, filled on the first lookup by the runtime.
		/// </summary>
		static Delegate cb_deleteGift_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDeleteGift_Ljava_lang_String_Handler ()
		{
			if (cb_deleteGift_Ljava_lang_String_ == null)
				cb_deleteGift_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_DeleteGift_Ljava_lang_String_);
			return cb_deleteGift_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the gift identifier and calls the virtual DeleteGift, so a managed override
		/// receives the deletion.
		/// </summary>
		static void n_DeleteGift_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_giftUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string giftUuid = JNIEnv.GetString (native_giftUuid, JniHandleOwnership.DoNotTransfer);
			__this.DeleteGift (giftUuid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of deleteGift, looked up the first time the method runs.
		/// </summary>
		static IntPtr id_deleteGift_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='deleteGift' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("deleteGift", "(Ljava/lang/String;)V", "GetDeleteGift_Ljava_lang_String_Handler")]
		public virtual unsafe void DeleteGift (string giftUuid)
		{
			if (id_deleteGift_Ljava_lang_String_ == IntPtr.Zero)
				id_deleteGift_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "deleteGift", "(Ljava/lang/String;)V");
			// The gift identifier's Java string lives only until the finally block below deletes
			// it.
			IntPtr native_giftUuid = JNIEnv.NewString (giftUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_giftUuid);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_deleteGift_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deleteGift", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_giftUuid);
			}
		}

		/// <summary>
		/// Delegate cache for deleteGiftRequest, created on demand and then reused.
		/// </summary>
		static Delegate cb_deleteGiftRequest_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDeleteGiftRequest_Ljava_lang_String_Handler ()
		{
			if (cb_deleteGiftRequest_Ljava_lang_String_ == null)
				cb_deleteGiftRequest_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_DeleteGiftRequest_Ljava_lang_String_);
			return cb_deleteGiftRequest_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the gift request identifier and calls the virtual DeleteGiftRequest.
		/// </summary>
		static void n_DeleteGiftRequest_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_giftRequestUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string giftRequestUuid = JNIEnv.GetString (native_giftRequestUuid, JniHandleOwnership.DoNotTransfer);
			__this.DeleteGiftRequest (giftRequestUuid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of deleteGiftRequest; a distinct field from deleteGift's because method IDs
		/// are per name and signature.
		/// </summary>
		static IntPtr id_deleteGiftRequest_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='deleteGiftRequest' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("deleteGiftRequest", "(Ljava/lang/String;)V", "GetDeleteGiftRequest_Ljava_lang_String_Handler")]
		public virtual unsafe void DeleteGiftRequest (string giftRequestUuid)
		{
			if (id_deleteGiftRequest_Ljava_lang_String_ == IntPtr.Zero)
				id_deleteGiftRequest_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "deleteGiftRequest", "(Ljava/lang/String;)V");
			// The identifier's local reference is created before the try and freed in its finally.
			IntPtr native_giftRequestUuid = JNIEnv.NewString (giftRequestUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_giftRequestUuid);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_deleteGiftRequest_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deleteGiftRequest", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_giftRequestUuid);
			}
		}

		/// <summary>
		/// Delegate cache for getContactByRaveId; the wrapped callback takes one object argument
		/// and returns an object reference.
		/// </summary>
		static Delegate cb_getContactByRaveId_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetContactByRaveId_Ljava_lang_String_Handler ()
		{
			if (cb_getContactByRaveId_Ljava_lang_String_ == null)
				cb_getContactByRaveId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetContactByRaveId_Ljava_lang_String_);
			return cb_getContactByRaveId_Ljava_lang_String_;
		}

		/// <summary>
		/// Returns an IntPtr rather than a managed object because Java expects a raw reference as
		/// the method's result.
		/// </summary>
		static IntPtr n_GetContactByRaveId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_raveId)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string raveId = JNIEnv.GetString (native_raveId, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the returned contact into a new local reference that becomes
			// the Java method's return value; a null contact yields a null reference.
			return JNIEnv.ToLocalJniHandle (__this.GetContactByRaveId (raveId));
		}
#pragma warning restore 0169

		/// <summary>
		/// The Java return type in the descriptor is the class RaveContact, while the managed
		/// method returns the interface IRaveContact, so callers receive a wrapper typed by the
		/// interface.
		/// </summary>
		static IntPtr id_getContactByRaveId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='getContactByRaveId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getContactByRaveId", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveContact;", "GetGetContactByRaveId_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Core.IRaveContact GetContactByRaveId (string raveId)
		{
			if (id_getContactByRaveId_Ljava_lang_String_ == IntPtr.Zero)
				id_getContactByRaveId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getContactByRaveId", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveContact;");
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_raveId);
				// Assigned in one of two branches and returned inside the try, so the finally
				// still deletes the argument string after the result wrapper exists.
				global::CO.Valmelia.Sdk.Core.IRaveContact __ret;
				// GetObject with TransferLocalRef takes over the local reference returned by the
				// call, so no other code must delete it; a null result from Java comes back as
				// null.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveContact> (JNIEnv.CallObjectMethod  (Handle, id_getContactByRaveId_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveContact> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getContactByRaveId", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveContact;"), __args), JniHandleOwnership.TransferLocalRef);
				// Returning inside the try still runs the finally afterwards; the result's own
				// reference is unaffected because it was already handed to the wrapper.
				return __ret;
			} finally {
				// Only the argument string is freed here, never the result's reference.
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		/// <summary>
		/// Delegate cache for getHighScore, built the first time the runtime asks for it.
		/// </summary>
		static Delegate cb_getHighScore_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetHighScore_Ljava_lang_String_Handler ()
		{
			if (cb_getHighScore_Ljava_lang_String_ == null)
				cb_getHighScore_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetHighScore_Ljava_lang_String_);
			return cb_getHighScore_Ljava_lang_String_;
		}

		/// <summary>
		/// Passes the leaderboard key to the override and returns its boxed Integer to Java as a
		/// new local reference.
		/// </summary>
		static IntPtr n_GetHighScore_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_lbKey)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string lbKey = JNIEnv.GetString (native_lbKey, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetHighScore (lbKey));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of getHighScore, whose descriptor returns a boxed Integer object rather than a
		/// primitive int.
		/// </summary>
		static IntPtr id_getHighScore_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='getHighScore' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getHighScore", "(Ljava/lang/String;)Ljava/lang/Integer;", "GetGetHighScore_Ljava_lang_String_Handler")]
		public virtual unsafe global::Java.Lang.Integer GetHighScore (string lbKey)
		{
			// Looked up on first use; the rest of the method follows the same string-argument
			// pattern as the other keyed lookups.
			if (id_getHighScore_Ljava_lang_String_ == IntPtr.Zero)
				id_getHighScore_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getHighScore", "(Ljava/lang/String;)Ljava/lang/Integer;");
			IntPtr native_lbKey = JNIEnv.NewString (lbKey);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_lbKey);
				// A boxed Java Integer instead of an int, so a null reference can come back from
				// Java; callers must test for null before reading the value.
				global::Java.Lang.Integer __ret;
				// The returned Integer reference is taken over by GetObject, so only the key
				// string is freed below.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getHighScore_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHighScore", "(Ljava/lang/String;)Ljava/lang/Integer;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_lbKey);
			}
		}

		/// <summary>
		/// Delegate cache for loadAchievementByKey, created once by its handler.
		/// </summary>
		static Delegate cb_loadAchievementByKey_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadAchievementByKey_Ljava_lang_String_Handler ()
		{
			if (cb_loadAchievementByKey_Ljava_lang_String_ == null)
				cb_loadAchievementByKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadAchievementByKey_Ljava_lang_String_);
			return cb_loadAchievementByKey_Ljava_lang_String_;
		}

		/// <summary>
		/// Looks up an achievement by key through the virtual LoadAchievementByKey and returns it
		/// to Java as a local reference, or a null reference for a null result.
		/// </summary>
		static IntPtr n_LoadAchievementByKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadAchievementByKey (key));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of the by-key lookup; a separate field from the by-UUID lookup even though
		/// both take one string and return an Achievement.
		/// </summary>
		static IntPtr id_loadAchievementByKey_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadAchievementByKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadAchievementByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Achievement;", "GetLoadAchievementByKey_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.Achievement LoadAchievementByKey (string key)
		{
			// Resolved on first use; the descriptor's Achievement return type is what lets
			// GetObject below build an Achievement wrapper.
			if (id_loadAchievementByKey_Ljava_lang_String_ == IntPtr.Zero)
				id_loadAchievementByKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadAchievementByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Achievement;");
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_key);
				global::CO.Valmelia.Sdk.Internal.Dao.Achievement __ret;
				// Both branches wrap the returned reference as an Achievement and take ownership
				// of it.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> (JNIEnv.CallObjectMethod  (Handle, id_loadAchievementByKey_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadAchievementByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Achievement;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for loadAchievementByUuid, created on demand.
		/// </summary>
		static Delegate cb_loadAchievementByUuid_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadAchievementByUuid_Ljava_lang_String_Handler ()
		{
			if (cb_loadAchievementByUuid_Ljava_lang_String_ == null)
				cb_loadAchievementByUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadAchievementByUuid_Ljava_lang_String_);
			return cb_loadAchievementByUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the achievement identifier and returns the override's Achievement to Java as a
		/// local reference.
		/// </summary>
		static IntPtr n_LoadAchievementByUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_achievementUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string achievementUuid = JNIEnv.GetString (native_achievementUuid, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadAchievementByUuid (achievementUuid));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadAchievementByUuid, resolved on the first managed call.
		/// </summary>
		static IntPtr id_loadAchievementByUuid_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadAchievementByUuid' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadAchievementByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Achievement;", "GetLoadAchievementByUuid_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.Achievement LoadAchievementByUuid (string achievementUuid)
		{
			// Looked up against class_ref; the subclass branch below performs its own lookup
			// against ThresholdClass instead.
			if (id_loadAchievementByUuid_Ljava_lang_String_ == IntPtr.Zero)
				id_loadAchievementByUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadAchievementByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Achievement;");
			IntPtr native_achievementUuid = JNIEnv.NewString (achievementUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_achievementUuid);
				global::CO.Valmelia.Sdk.Internal.Dao.Achievement __ret;
				// Ownership of the returned reference passes to the Achievement wrapper; the
				// identifier string is freed in the finally.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> (JNIEnv.CallObjectMethod  (Handle, id_loadAchievementByUuid_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadAchievementByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Achievement;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_achievementUuid);
			}
		}

		/// <summary>
		/// Delegate cache for the parameterless loadAchievements overload.
		/// </summary>
		static Delegate cb_loadAchievements;
#pragma warning disable 0169
		static Delegate GetLoadAchievementsHandler ()
		{
			if (cb_loadAchievements == null)
				cb_loadAchievements = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_LoadAchievements);
			return cb_loadAchievements;
		}

		/// <summary>
		/// Hands the managed list back to Java through JavaList.ToLocalJniHandle, which yields a
		/// local reference to a java.util.List for the Java caller.
		/// </summary>
		static IntPtr n_LoadAchievements (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.ToLocalJniHandle (__this.LoadAchievements ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of the parameterless overload; the boolean overload below keeps a separate
		/// one.
		/// </summary>
		static IntPtr id_loadAchievements;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadAchievements' and count(parameter)=0]"
		[Register ("loadAchievements", "()Ljava/util/List;", "GetLoadAchievementsHandler")]
		public virtual global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> LoadAchievements ()
		{
			// With no arguments there is no JValue buffer and the method needs no unsafe context.
			// The descriptor returns a plain java.util.List with no element type, so the element
			// type is fixed only on the managed side.
			if (id_loadAchievements == IntPtr.Zero)
				id_loadAchievements = JNIEnv.GetMethodID (class_ref, "loadAchievements", "()Ljava/util/List;");
			// FromJniHandle takes ownership of the returned list reference and presents it as
			// IList<Achievement>; the Achievement element type comes from this call, not from the
			// Java descriptor.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadAchievements), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadAchievements", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// A separate delegate cache from cb_loadAchievements because the two overloads differ in
		/// Java signature: one takes a boolean, the other nothing.
		/// </summary>
		static Delegate cb_loadAchievements_Z;
#pragma warning disable 0169
		static Delegate GetLoadAchievements_ZHandler ()
		{
			if (cb_loadAchievements_Z == null)
				cb_loadAchievements_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_LoadAchievements_Z);
			return cb_loadAchievements_Z;
		}

		/// <summary>
		/// The JNI boolean arrives already converted to bool and is passed on as the unlocked flag
		/// to the boolean overload.
		/// </summary>
		static IntPtr n_LoadAchievements_Z (IntPtr jnienv, IntPtr native__this, bool unlocked)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.ToLocalJniHandle (__this.LoadAchievements (unlocked));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of the boolean overload. Keeping it apart from id_loadAchievements matters
		/// because JNI method IDs are per signature, and the wrong one would call the other
		/// overload.
		/// </summary>
		static IntPtr id_loadAchievements_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadAchievements' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("loadAchievements", "(Z)Ljava/util/List;", "GetLoadAchievements_ZHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> LoadAchievements (bool unlocked)
		{
			if (id_loadAchievements_Z == IntPtr.Zero)
				id_loadAchievements_Z = JNIEnv.GetMethodID (class_ref, "loadAchievements", "(Z)Ljava/util/List;");
			// A primitive boolean fits in a JValue directly, so no local reference is made and the
			// method needs no finally block.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (unlocked);
			// Same dispatch rule as the parameterless overload; the subclass branch must pass the
			// descriptor with Z to reach this overload.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadAchievements_Z, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadAchievements", "(Z)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for loadApps, whose callback takes two ints and returns a list reference.
		/// </summary>
		static Delegate cb_loadApps_II;
#pragma warning disable 0169
		static Delegate GetLoadApps_IIHandler ()
		{
			if (cb_loadApps_II == null)
				cb_loadApps_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_L) n_LoadApps_II);
			return cb_loadApps_II;
		}

		/// <summary>
		/// Both ints arrive as plain values and are passed to LoadApps in the same order, offset
		/// then limit, before the result list is turned into a Java list reference.
		/// </summary>
		static IntPtr n_LoadApps_II (IntPtr jnienv, IntPtr native__this, int offset, int limit)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Application>.ToLocalJniHandle (__this.LoadApps (offset, limit));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadApps, whose descriptor takes two ints and returns a java.util.List.
		/// </summary>
		static IntPtr id_loadApps_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadApps' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("loadApps", "(II)Ljava/util/List;", "GetLoadApps_IIHandler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Application> LoadApps (int offset, int limit)
		{
			if (id_loadApps_II == IntPtr.Zero)
				id_loadApps_II = JNIEnv.GetMethodID (class_ref, "loadApps", "(II)Ljava/util/List;");
			// Two slots for the two int parameters; slot order must match the Java parameter
			// order. For example, offset 20 and limit 10 land as __args[0] = 20 and __args[1] =
			// 10, and swapping them would still compile.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (offset);
			__args [1] = new JValue (limit);
			// The result is wrapped as IList<Application> that owns the returned list reference;
			// the ints need no cleanup.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Application>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadApps_II, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Application>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadApps", "(II)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for loadGiftByUuid, created on demand.
		/// </summary>
		static Delegate cb_loadGiftByUuid_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadGiftByUuid_Ljava_lang_String_Handler ()
		{
			if (cb_loadGiftByUuid_Ljava_lang_String_ == null)
				cb_loadGiftByUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadGiftByUuid_Ljava_lang_String_);
			return cb_loadGiftByUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the gift identifier and returns the override's Gift to Java as a local
		/// reference, or a null reference when it returns null.
		/// </summary>
		static IntPtr n_LoadGiftByUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_giftUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string giftUuid = JNIEnv.GetString (native_giftUuid, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadGiftByUuid (giftUuid));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadGiftByUuid, resolved the first time the method runs.
		/// </summary>
		static IntPtr id_loadGiftByUuid_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadGiftByUuid' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadGiftByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Gift;", "GetLoadGiftByUuid_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.Gift LoadGiftByUuid (string giftUuid)
		{
			// Looked up against class_ref; the descriptor's Gift return type decides the wrapper
			// built below.
			if (id_loadGiftByUuid_Ljava_lang_String_ == IntPtr.Zero)
				id_loadGiftByUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadGiftByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Gift;");
			IntPtr native_giftUuid = JNIEnv.NewString (giftUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_giftUuid);
				global::CO.Valmelia.Sdk.Internal.Dao.Gift __ret;
				// The returned Gift reference is taken over by GetObject; only the identifier
				// string is released in the finally.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Gift> (JNIEnv.CallObjectMethod  (Handle, id_loadGiftByUuid_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Gift> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadGiftByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Gift;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_giftUuid);
			}
		}

		/// <summary>
		/// Delegate cache for loadGiftRequestByUuid, built once by its handler.
		/// </summary>
		static Delegate cb_loadGiftRequestByUuid_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadGiftRequestByUuid_Ljava_lang_String_Handler ()
		{
			if (cb_loadGiftRequestByUuid_Ljava_lang_String_ == null)
				cb_loadGiftRequestByUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadGiftRequestByUuid_Ljava_lang_String_);
			return cb_loadGiftRequestByUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the gift request identifier and returns the override's GiftRequest as a local
		/// reference.
		/// </summary>
		static IntPtr n_LoadGiftRequestByUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_giftRequestUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string giftRequestUuid = JNIEnv.GetString (native_giftRequestUuid, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadGiftRequestByUuid (giftRequestUuid));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadGiftRequestByUuid; IntPtr.Zero until its first lookup.
		/// </summary>
		static IntPtr id_loadGiftRequestByUuid_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadGiftRequestByUuid' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadGiftRequestByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/GiftRequest;", "GetLoadGiftRequestByUuid_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest LoadGiftRequestByUuid (string giftRequestUuid)
		{
			// Same single-string lookup as LoadGiftByUuid, but the descriptor returns a
			// GiftRequest.
			if (id_loadGiftRequestByUuid_Ljava_lang_String_ == IntPtr.Zero)
				id_loadGiftRequestByUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadGiftRequestByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/GiftRequest;");
			IntPtr native_giftRequestUuid = JNIEnv.NewString (giftRequestUuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_giftRequestUuid);
				global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest __ret;
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest> (JNIEnv.CallObjectMethod  (Handle, id_loadGiftRequestByUuid_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadGiftRequestByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/GiftRequest;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_giftRequestUuid);
			}
		}

		/// <summary>
		/// Delegate cache for loadGiftRequests, with no parameters beyond the object itself.
		/// </summary>
		static Delegate cb_loadGiftRequests;
#pragma warning disable 0169
		static Delegate GetLoadGiftRequestsHandler ()
		{
			if (cb_loadGiftRequests == null)
				cb_loadGiftRequests = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_LoadGiftRequests);
			return cb_loadGiftRequests;
		}

		/// <summary>
		/// Turns the override's list of gift requests into a Java list reference for the caller.
		/// </summary>
		static IntPtr n_LoadGiftRequests (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest>.ToLocalJniHandle (__this.LoadGiftRequests ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadGiftRequests, keyed by its parameterless list-returning descriptor.
		/// </summary>
		static IntPtr id_loadGiftRequests;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadGiftRequests' and count(parameter)=0]"
		[Register ("loadGiftRequests", "()Ljava/util/List;", "GetLoadGiftRequestsHandler")]
		public virtual global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest> LoadGiftRequests ()
		{
			if (id_loadGiftRequests == IntPtr.Zero)
				id_loadGiftRequests = JNIEnv.GetMethodID (class_ref, "loadGiftRequests", "()Ljava/util/List;");
			// FromJniHandle owns the returned reference and types the elements as GiftRequest on
			// the managed side.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadGiftRequests), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadGiftRequests", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for loadGifts, created when the runtime first asks for it.
		/// </summary>
		static Delegate cb_loadGifts;
#pragma warning disable 0169
		static Delegate GetLoadGiftsHandler ()
		{
			if (cb_loadGifts == null)
				cb_loadGifts = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_LoadGifts);
			return cb_loadGifts;
		}

		/// <summary>
		/// Returns the override's gifts to Java as a java.util.List local reference.
		/// </summary>
		static IntPtr n_LoadGifts (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Gift>.ToLocalJniHandle (__this.LoadGifts ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadGifts, resolved on first use.
		/// </summary>
		static IntPtr id_loadGifts;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadGifts' and count(parameter)=0]"
		[Register ("loadGifts", "()Ljava/util/List;", "GetLoadGiftsHandler")]
		public virtual global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Gift> LoadGifts ()
		{
			if (id_loadGifts == IntPtr.Zero)
				id_loadGifts = JNIEnv.GetMethodID (class_ref, "loadGifts", "()Ljava/util/List;");
			// Both branches wrap the returned list as IList<Gift> and take over its reference.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Gift>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadGifts), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Gift>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadGifts", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for loadLeaderboardByKey, created on demand.
		/// </summary>
		static Delegate cb_loadLeaderboardByKey_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadLeaderboardByKey_Ljava_lang_String_Handler ()
		{
			if (cb_loadLeaderboardByKey_Ljava_lang_String_ == null)
				cb_loadLeaderboardByKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadLeaderboardByKey_Ljava_lang_String_);
			return cb_loadLeaderboardByKey_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the key and returns the override's Leaderboard to Java as a local reference.
		/// </summary>
		static IntPtr n_LoadLeaderboardByKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_key)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadLeaderboardByKey (key));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of the key-only leaderboard lookup, separate from the key-and-version lookup
		/// below.
		/// </summary>
		static IntPtr id_loadLeaderboardByKey_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadLeaderboardByKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadLeaderboardByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Leaderboard;", "GetLoadLeaderboardByKey_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard LoadLeaderboardByKey (string key)
		{
			// Resolved on first use against class_ref with the one-string descriptor.
			if (id_loadLeaderboardByKey_Ljava_lang_String_ == IntPtr.Zero)
				id_loadLeaderboardByKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadLeaderboardByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Leaderboard;");
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_key);
				global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard __ret;
				// The returned Leaderboard reference is taken over by the wrapper; the key string
				// is freed afterwards.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> (JNIEnv.CallObjectMethod  (Handle, id_loadLeaderboardByKey_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadLeaderboardByKey", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/Leaderboard;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for loadLeaderboardByKeyAndVersion, whose callback takes a string
		/// reference and an int.
		/// </summary>
		static Delegate cb_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I;
#pragma warning disable 0169
		static Delegate GetLoadLeaderboardByKeyAndVersion_Ljava_lang_String_IHandler ()
		{
			if (cb_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I == null)
				cb_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_L) n_LoadLeaderboardByKeyAndVersion_Ljava_lang_String_I);
			return cb_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I;
		}

		/// <summary>
		/// Receives the key as a Java string reference and the version as a plain int; only the
		/// string needs converting.
		/// </summary>
		static IntPtr n_LoadLeaderboardByKeyAndVersion_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_key, int version)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadLeaderboardByKeyAndVersion (key, version));
		}
#pragma warning restore 0169

		static IntPtr id_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadLeaderboardByKeyAndVersion' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("loadLeaderboardByKeyAndVersion", "(Ljava/lang/String;I)Lco/valmelia/sdk/internal/dao/Leaderboard;", "GetLoadLeaderboardByKeyAndVersion_Ljava_lang_String_IHandler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard LoadLeaderboardByKeyAndVersion (string key, int version)
		{
			// The descriptor reads as a String followed by an int, matching key then version, and
			// returns a Leaderboard.
			if (id_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I == IntPtr.Zero)
				id_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "loadLeaderboardByKeyAndVersion", "(Ljava/lang/String;I)Lco/valmelia/sdk/internal/dao/Leaderboard;");
			IntPtr native_key = JNIEnv.NewString (key);
			try {
				// Two slots: the key's string reference first, then the version value.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_key);
				// The int goes straight into its slot, so native_key is the only reference to free
				// afterwards.
				__args [1] = new JValue (version);
				global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard __ret;
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> (JNIEnv.CallObjectMethod  (Handle, id_loadLeaderboardByKeyAndVersion_Ljava_lang_String_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadLeaderboardByKeyAndVersion", "(Ljava/lang/String;I)Lco/valmelia/sdk/internal/dao/Leaderboard;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		/// <summary>
		/// Delegate cache for the loadLeaderboardView overload that takes a request object.
		/// </summary>
		static Delegate cb_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_;
#pragma warning disable 0169
		static Delegate GetLoadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_Handler ()
		{
			if (cb_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ == null)
				cb_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_);
			return cb_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_;
		}

		/// <summary>
		/// Here the argument is a Java object rather than a string, so it is wrapped with GetObject
		/// instead of GetString, again without taking over the reference.
		/// </summary>
		static IntPtr n_LoadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ (IntPtr jnienv, IntPtr native__this, IntPtr native_leaderboardsArg)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest leaderboardsArg = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest> (native_leaderboardsArg, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadLeaderboardView (leaderboardsArg));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the request overload of loadLeaderboardView.
		/// </summary>
		static IntPtr id_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadLeaderboardView' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.core.RaveLeaderboardsRequest']]"
		[Register ("loadLeaderboardView", "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)Lco/valmelia/sdk/internal/dao/LeaderboardView;", "GetLoadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView LoadLeaderboardView (global::CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest leaderboardsArg)
		{
			// The request overload and the seven-argument overload share the Java name but not the
			// descriptor, so each keeps its own ID field and its own handler.
			if (id_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ == IntPtr.Zero)
				id_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ = JNIEnv.GetMethodID (class_ref, "loadLeaderboardView", "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)Lco/valmelia/sdk/internal/dao/LeaderboardView;");
			// The request object is passed by its existing Handle, so no new local reference
			// exists and the method needs no try/finally.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (leaderboardsArg);
			global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView __ret;
			// Same dispatch rule as the other methods; the wrapper created below owns the returned
			// LeaderboardView reference.
			if (GetType () == ThresholdType)
				__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (JNIEnv.CallObjectMethod  (Handle, id_loadLeaderboardView_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadLeaderboardView", "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)Lco/valmelia/sdk/internal/dao/LeaderboardView;"), __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the seven-argument loadLeaderboardView, kept apart from the request
		/// overload's cache.
		/// </summary>
		static Delegate cb_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ;
#pragma warning disable 0169
		static Delegate GetLoadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZHandler ()
		{
			if (cb_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ == null)
				cb_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIILIIZ_L) n_LoadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ);
			return cb_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ;
		}

		/// <summary>
		/// Seven Java arguments map onto seven managed parameters: both strings are read with
		/// GetString, while the four ints and the boolean come through unchanged.
		/// </summary>
		static IntPtr n_LoadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ (IntPtr jnienv, IntPtr native__this, IntPtr native_key, int page, int pageSize, IntPtr native_uuid, int score, int adjacent, bool isFriends)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string key = JNIEnv.GetString (native_key, JniHandleOwnership.DoNotTransfer);
			string uuid = JNIEnv.GetString (native_uuid, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadLeaderboardView (key, page, pageSize, uuid, score, adjacent, isFriends));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the seven-argument overload, keyed by its full descriptor.
		/// </summary>
		static IntPtr id_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadLeaderboardView' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='boolean']]"
		[Register ("loadLeaderboardView", "(Ljava/lang/String;IILjava/lang/String;IIZ)Lco/valmelia/sdk/internal/dao/LeaderboardView;", "GetLoadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZHandler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView LoadLeaderboardView (string key, int page, int pageSize, string uuid, int score, int adjacent, bool isFriends)
		{
			if (id_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ == IntPtr.Zero)
				id_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ = JNIEnv.GetMethodID (class_ref, "loadLeaderboardView", "(Ljava/lang/String;IILjava/lang/String;IIZ)Lco/valmelia/sdk/internal/dao/LeaderboardView;");
			// Each string argument gets its own local reference; both are created before the try
			// and both are deleted in the finally.
			IntPtr native_key = JNIEnv.NewString (key);
			IntPtr native_uuid = JNIEnv.NewString (uuid);
			try {
				// Slots follow the descriptor order: index 0 key, 1 page, 2 pageSize, 3 uuid, 4
				// score, 5 adjacent, 6 isFriends. Swapping two int slots would compile and run but
				// send the values to the wrong Java parameters.
				JValue* __args = stackalloc JValue [7];
				__args [0] = new JValue (native_key);
				__args [1] = new JValue (page);
				__args [2] = new JValue (pageSize);
				__args [3] = new JValue (native_uuid);
				__args [4] = new JValue (score);
				__args [5] = new JValue (adjacent);
				// The boolean takes the last slot, matching the trailing Z before the closing
				// parenthesis of the descriptor.
				__args [6] = new JValue (isFriends);
				global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView __ret;
				// Either branch hands the returned reference to a LeaderboardView wrapper, which
				// owns it from then on.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (JNIEnv.CallObjectMethod  (Handle, id_loadLeaderboardView_Ljava_lang_String_IILjava_lang_String_IIZ, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadLeaderboardView", "(Ljava/lang/String;IILjava/lang/String;IIZ)Lco/valmelia/sdk/internal/dao/LeaderboardView;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Deletes both string references; the returned LeaderboardView keeps its own
				// reference, which GetObject took over above.
				JNIEnv.DeleteLocalRef (native_key);
				JNIEnv.DeleteLocalRef (native_uuid);
			}
		}

		/// <summary>
		/// Delegate cache for loadLeaderboards, created on demand.
		/// </summary>
		static Delegate cb_loadLeaderboards;
#pragma warning disable 0169
		static Delegate GetLoadLeaderboardsHandler ()
		{
			if (cb_loadLeaderboards == null)
				cb_loadLeaderboards = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_LoadLeaderboards);
			return cb_loadLeaderboards;
		}

		/// <summary>
		/// Returns the override's leaderboards to Java as a java.util.List local reference.
		/// </summary>
		static IntPtr n_LoadLeaderboards (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard>.ToLocalJniHandle (__this.LoadLeaderboards ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadLeaderboards, resolved on its first call.
		/// </summary>
		static IntPtr id_loadLeaderboards;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadLeaderboards' and count(parameter)=0]"
		[Register ("loadLeaderboards", "()Ljava/util/List;", "GetLoadLeaderboardsHandler")]
		public virtual global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> LoadLeaderboards ()
		{
			if (id_loadLeaderboards == IntPtr.Zero)
				id_loadLeaderboards = JNIEnv.GetMethodID (class_ref, "loadLeaderboards", "()Ljava/util/List;");
			// The returned list is presented as IList<Leaderboard>, owning its reference.
			if (GetType () == ThresholdType)
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadLeaderboards), JniHandleOwnership.TransferLocalRef);
			else
				return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadLeaderboards", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate cache for loadScoresByLeaderboardViewId, whose argument is a boxed Long object.
		/// </summary>
		static Delegate cb_loadScoresByLeaderboardViewId_Ljava_lang_Long_;
#pragma warning disable 0169
		static Delegate GetLoadScoresByLeaderboardViewId_Ljava_lang_Long_Handler ()
		{
			if (cb_loadScoresByLeaderboardViewId_Ljava_lang_Long_ == null)
				cb_loadScoresByLeaderboardViewId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadScoresByLeaderboardViewId_Ljava_lang_Long_);
			return cb_loadScoresByLeaderboardViewId_Ljava_lang_Long_;
		}

		/// <summary>
		/// The identifier arrives as a java.lang.Long object, not a primitive long, so it is
		/// wrapped with GetObject and can be null like any object reference.
		/// </summary>
		static IntPtr n_LoadScoresByLeaderboardViewId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_leaderboardViewId)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Long leaderboardViewId = global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (native_leaderboardViewId, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Score>.ToLocalJniHandle (__this.LoadScoresByLeaderboardViewId (leaderboardViewId));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID whose descriptor takes a boxed Long and returns a java.util.List.
		/// </summary>
		static IntPtr id_loadScoresByLeaderboardViewId_Ljava_lang_Long_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadScoresByLeaderboardViewId' and count(parameter)=1 and parameter[1][@type='java.lang.Long']]"
		[Register ("loadScoresByLeaderboardViewId", "(Ljava/lang/Long;)Ljava/util/List;", "GetLoadScoresByLeaderboardViewId_Ljava_lang_Long_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Score> LoadScoresByLeaderboardViewId (global::Java.Lang.Long leaderboardViewId)
		{
			if (id_loadScoresByLeaderboardViewId_Ljava_lang_Long_ == IntPtr.Zero)
				id_loadScoresByLeaderboardViewId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "loadScoresByLeaderboardViewId", "(Ljava/lang/Long;)Ljava/util/List;");
			// The Long wrapper is passed by its Handle, so callers holding a C# long must box it
			// into a Java.Lang.Long first; the method itself creates no reference and frees none.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (leaderboardViewId);
			// Collected into __ret before returning; FromJniHandle owns the returned list
			// reference and types its elements as Score.
			global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Score> __ret;
			if (GetType () == ThresholdType)
				__ret = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Score>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_loadScoresByLeaderboardViewId_Ljava_lang_Long_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Score>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadScoresByLeaderboardViewId", "(Ljava/lang/Long;)Ljava/util/List;"), __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for loadUserByUuid, created once by its handler.
		/// </summary>
		static Delegate cb_loadUserByUuid_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetLoadUserByUuid_Ljava_lang_String_Handler ()
		{
			if (cb_loadUserByUuid_Ljava_lang_String_ == null)
				cb_loadUserByUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadUserByUuid_Ljava_lang_String_);
			return cb_loadUserByUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the user identifier and returns the override's User to Java as a local
		/// reference.
		/// </summary>
		static IntPtr n_LoadUserByUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_uuid)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string uuid = JNIEnv.GetString (native_uuid, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LoadUserByUuid (uuid));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of loadUserByUuid, resolved on the first managed call.
		/// </summary>
		static IntPtr id_loadUserByUuid_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='loadUserByUuid' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadUserByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/User;", "GetLoadUserByUuid_Ljava_lang_String_Handler")]
		public virtual unsafe global::CO.Valmelia.Sdk.Internal.Dao.User LoadUserByUuid (string uuid)
		{
			// Looked up against class_ref with the one-string descriptor that returns a User.
			if (id_loadUserByUuid_Ljava_lang_String_ == IntPtr.Zero)
				id_loadUserByUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadUserByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/User;");
			IntPtr native_uuid = JNIEnv.NewString (uuid);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_uuid);
				global::CO.Valmelia.Sdk.Internal.Dao.User __ret;
				// The User wrapper takes over the returned reference; the identifier string is
				// freed in the finally.
				if (GetType () == ThresholdType)
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.User> (JNIEnv.CallObjectMethod  (Handle, id_loadUserByUuid_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.User> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadUserByUuid", "(Ljava/lang/String;)Lco/valmelia/sdk/internal/dao/User;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_uuid);
			}
		}

		/// <summary>
		/// Delegate cache for saveAchievements, whose callback takes a list reference and a
		/// boolean.
		/// </summary>
		static Delegate cb_saveAchievements_Ljava_util_List_Z;
#pragma warning disable 0169
		static Delegate GetSaveAchievements_Ljava_util_List_ZHandler ()
		{
			if (cb_saveAchievements_Ljava_util_List_Z == null)
				cb_saveAchievements_Ljava_util_List_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_V) n_SaveAchievements_Ljava_util_List_Z);
			return cb_saveAchievements_Ljava_util_List_Z;
		}

		/// <summary>
		/// The incoming java.util.List is wrapped for the managed override together with the delete
		/// flag; DoNotTransfer leaves the list reference owned by the JNI frame.
		/// </summary>
		static void n_SaveAchievements_Ljava_util_List_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_achievements, bool delete)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// FromJniHandle presents the Java list as IList<Achievement> so the override can read
			// the entries with the managed list interface.
			global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> achievements = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.FromJniHandle (native_achievements, JniHandleOwnership.DoNotTransfer);
			__this.SaveAchievements (achievements, delete);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveAchievements, whose descriptor is a list followed by a boolean with a
		/// void result.
		/// </summary>
		static IntPtr id_saveAchievements_Ljava_util_List_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveAchievements' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;co.valmelia.sdk.internal.dao.Achievement&gt;'] and parameter[2][@type='boolean']]"
		[Register ("saveAchievements", "(Ljava/util/List;Z)V", "GetSaveAchievements_Ljava_util_List_ZHandler")]
		public virtual unsafe void SaveAchievements (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> achievements, bool delete)
		{
			if (id_saveAchievements_Ljava_util_List_Z == IntPtr.Zero)
				id_saveAchievements_Ljava_util_List_Z = JNIEnv.GetMethodID (class_ref, "saveAchievements", "(Ljava/util/List;Z)V");
			// ToLocalJniHandle yields a local reference to a Java list holding the achievements.
			// It is created before the try so the finally only deletes a reference that exists.
			IntPtr native_achievements = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Achievement>.ToLocalJniHandle (achievements);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_achievements);
				// The delete flag travels as a primitive boolean after the list, matching the Z
				// that follows the list type in the descriptor.
				__args [1] = new JValue (delete);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveAchievements_Ljava_util_List_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveAchievements", "(Ljava/util/List;Z)V"), __args);
			} finally {
				// Frees the list reference made by ToLocalJniHandle, whichever way the Java call
				// ends.
				JNIEnv.DeleteLocalRef (native_achievements);
			}
		}

		/// <summary>
		/// Delegate cache for saveApps, created on demand.
		/// </summary>
		static Delegate cb_saveApps_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetSaveApps_Ljava_util_List_Handler ()
		{
			if (cb_saveApps_Ljava_util_List_ == null)
				cb_saveApps_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveApps_Ljava_util_List_);
			return cb_saveApps_Ljava_util_List_;
		}

		/// <summary>
		/// Wraps the Java list of applications as IList&lt;Application&gt; and passes it to the
		/// virtual SaveApps.
		/// </summary>
		static void n_SaveApps_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_apps)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Application> apps = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Application>.FromJniHandle (native_apps, JniHandleOwnership.DoNotTransfer);
			__this.SaveApps (apps);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveApps, resolved on first use.
		/// </summary>
		static IntPtr id_saveApps_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveApps' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;co.valmelia.sdk.internal.dao.Application&gt;']]"
		[Register ("saveApps", "(Ljava/util/List;)V", "GetSaveApps_Ljava_util_List_Handler")]
		public virtual unsafe void SaveApps (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Application> apps)
		{
			if (id_saveApps_Ljava_util_List_ == IntPtr.Zero)
				id_saveApps_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "saveApps", "(Ljava/util/List;)V");
			// The managed list becomes a Java list local reference for the duration of the call
			// and is deleted in the finally.
			IntPtr native_apps = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Application>.ToLocalJniHandle (apps);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_apps);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveApps_Ljava_util_List_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveApps", "(Ljava/util/List;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_apps);
			}
		}

		/// <summary>
		/// Delegate cache for saveGift, whose single argument is a Gift object.
		/// </summary>
		static Delegate cb_saveGift_Lco_valmelia_sdk_internal_dao_Gift_;
#pragma warning disable 0169
		static Delegate GetSaveGift_Lco_valmelia_sdk_internal_dao_Gift_Handler ()
		{
			if (cb_saveGift_Lco_valmelia_sdk_internal_dao_Gift_ == null)
				cb_saveGift_Lco_valmelia_sdk_internal_dao_Gift_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveGift_Lco_valmelia_sdk_internal_dao_Gift_);
			return cb_saveGift_Lco_valmelia_sdk_internal_dao_Gift_;
		}

		/// <summary>
		/// Wraps the incoming Gift reference without taking ownership and hands it to the virtual
		/// SaveGift.
		/// </summary>
		static void n_SaveGift_Lco_valmelia_sdk_internal_dao_Gift_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gift)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Internal.Dao.Gift gift = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Gift> (native_gift, JniHandleOwnership.DoNotTransfer);
			__this.SaveGift (gift);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveGift, separate from saveGifts because the Java names and signatures
		/// differ.
		/// </summary>
		static IntPtr id_saveGift_Lco_valmelia_sdk_internal_dao_Gift_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveGift' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.dao.Gift']]"
		[Register ("saveGift", "(Lco/valmelia/sdk/internal/dao/Gift;)V", "GetSaveGift_Lco_valmelia_sdk_internal_dao_Gift_Handler")]
		public virtual unsafe void SaveGift (global::CO.Valmelia.Sdk.Internal.Dao.Gift gift)
		{
			if (id_saveGift_Lco_valmelia_sdk_internal_dao_Gift_ == IntPtr.Zero)
				id_saveGift_Lco_valmelia_sdk_internal_dao_Gift_ = JNIEnv.GetMethodID (class_ref, "saveGift", "(Lco/valmelia/sdk/internal/dao/Gift;)V");
			JValue* __args = stackalloc JValue [1];
			// A single object rather than a list: it is passed by its Handle, so unlike SaveGifts
			// there is no conversion and no cleanup.
			__args [0] = new JValue (gift);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_saveGift_Lco_valmelia_sdk_internal_dao_Gift_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveGift", "(Lco/valmelia/sdk/internal/dao/Gift;)V"), __args);
		}

		/// <summary>
		/// Delegate cache for saveGiftRequests, created on demand.
		/// </summary>
		static Delegate cb_saveGiftRequests_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetSaveGiftRequests_Ljava_util_List_Handler ()
		{
			if (cb_saveGiftRequests_Ljava_util_List_ == null)
				cb_saveGiftRequests_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveGiftRequests_Ljava_util_List_);
			return cb_saveGiftRequests_Ljava_util_List_;
		}

		/// <summary>
		/// Wraps the Java list of gift requests and passes it to the virtual SaveGiftRequests.
		/// </summary>
		static void n_SaveGiftRequests_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_giftRequests)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest> giftRequests = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest>.FromJniHandle (native_giftRequests, JniHandleOwnership.DoNotTransfer);
			__this.SaveGiftRequests (giftRequests);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveGiftRequests, looked up the first time the method runs.
		/// </summary>
		static IntPtr id_saveGiftRequests_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveGiftRequests' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;co.valmelia.sdk.internal.dao.GiftRequest&gt;']]"
		[Register ("saveGiftRequests", "(Ljava/util/List;)V", "GetSaveGiftRequests_Ljava_util_List_Handler")]
		public virtual unsafe void SaveGiftRequests (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest> giftRequests)
		{
			if (id_saveGiftRequests_Ljava_util_List_ == IntPtr.Zero)
				id_saveGiftRequests_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "saveGiftRequests", "(Ljava/util/List;)V");
			// The list's local reference is made before the try and released in the finally.
			IntPtr native_giftRequests = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.GiftRequest>.ToLocalJniHandle (giftRequests);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_giftRequests);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveGiftRequests_Ljava_util_List_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveGiftRequests", "(Ljava/util/List;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_giftRequests);
			}
		}

		/// <summary>
		/// Delegate cache for saveGifts, built once by its handler.
		/// </summary>
		static Delegate cb_saveGifts_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetSaveGifts_Ljava_util_List_Handler ()
		{
			if (cb_saveGifts_Ljava_util_List_ == null)
				cb_saveGifts_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveGifts_Ljava_util_List_);
			return cb_saveGifts_Ljava_util_List_;
		}

		/// <summary>
		/// Presents the Java list as IList&lt;Gift&gt; and forwards it to the virtual SaveGifts.
		/// </summary>
		static void n_SaveGifts_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_gifts)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Gift> gifts = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Gift>.FromJniHandle (native_gifts, JniHandleOwnership.DoNotTransfer);
			__this.SaveGifts (gifts);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveGifts, distinct from saveGift's.
		/// </summary>
		static IntPtr id_saveGifts_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveGifts' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;co.valmelia.sdk.internal.dao.Gift&gt;']]"
		[Register ("saveGifts", "(Ljava/util/List;)V", "GetSaveGifts_Ljava_util_List_Handler")]
		public virtual unsafe void SaveGifts (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Gift> gifts)
		{
			if (id_saveGifts_Ljava_util_List_ == IntPtr.Zero)
				id_saveGifts_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "saveGifts", "(Ljava/util/List;)V");
			// Converts the managed gifts into a Java list local reference that the finally block
			// frees.
			IntPtr native_gifts = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Gift>.ToLocalJniHandle (gifts);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_gifts);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveGifts_Ljava_util_List_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveGifts", "(Ljava/util/List;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_gifts);
			}
		}

		/// <summary>
		/// Delegate cache for saveLeaderboard, whose single argument is a Leaderboard object.
		/// </summary>
		static Delegate cb_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_;
#pragma warning disable 0169
		static Delegate GetSaveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_Handler ()
		{
			if (cb_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_ == null)
				cb_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_);
			return cb_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_;
		}

		/// <summary>
		/// Wraps the incoming Leaderboard reference without taking ownership and calls the virtual
		/// SaveLeaderboard.
		/// </summary>
		static void n_SaveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_ (IntPtr jnienv, IntPtr native__this, IntPtr native_leaderboard)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard leaderboard = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> (native_leaderboard, JniHandleOwnership.DoNotTransfer);
			__this.SaveLeaderboard (leaderboard);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveLeaderboard, resolved on first use.
		/// </summary>
		static IntPtr id_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveLeaderboard' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.dao.Leaderboard']]"
		[Register ("saveLeaderboard", "(Lco/valmelia/sdk/internal/dao/Leaderboard;)V", "GetSaveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_Handler")]
		public virtual unsafe void SaveLeaderboard (global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard leaderboard)
		{
			if (id_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_ == IntPtr.Zero)
				id_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_ = JNIEnv.GetMethodID (class_ref, "saveLeaderboard", "(Lco/valmelia/sdk/internal/dao/Leaderboard;)V");
			JValue* __args = stackalloc JValue [1];
			// Passed by its existing Handle, so no reference has to be created or freed.
			__args [0] = new JValue (leaderboard);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_saveLeaderboard_Lco_valmelia_sdk_internal_dao_Leaderboard_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveLeaderboard", "(Lco/valmelia/sdk/internal/dao/Leaderboard;)V"), __args);
		}

		/// <summary>
		/// Delegate cache for saveLeaderboards, created on demand.
		/// </summary>
		static Delegate cb_saveLeaderboards_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetSaveLeaderboards_Ljava_util_List_Handler ()
		{
			if (cb_saveLeaderboards_Ljava_util_List_ == null)
				cb_saveLeaderboards_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveLeaderboards_Ljava_util_List_);
			return cb_saveLeaderboards_Ljava_util_List_;
		}

		/// <summary>
		/// Wraps the Java list as IList&lt;Leaderboard&gt; for the virtual SaveLeaderboards.
		/// </summary>
		static void n_SaveLeaderboards_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_leaderboards)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> leaderboards = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard>.FromJniHandle (native_leaderboards, JniHandleOwnership.DoNotTransfer);
			__this.SaveLeaderboards (leaderboards);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveLeaderboards; its list argument has no element type in the descriptor.
		/// </summary>
		static IntPtr id_saveLeaderboards_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveLeaderboards' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;co.valmelia.sdk.internal.dao.Leaderboard&gt;']]"
		[Register ("saveLeaderboards", "(Ljava/util/List;)V", "GetSaveLeaderboards_Ljava_util_List_Handler")]
		public virtual unsafe void SaveLeaderboards (global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard> leaderboards)
		{
			if (id_saveLeaderboards_Ljava_util_List_ == IntPtr.Zero)
				id_saveLeaderboards_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "saveLeaderboards", "(Ljava/util/List;)V");
			// The list reference made here lives only until the finally below deletes it.
			IntPtr native_leaderboards = global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Leaderboard>.ToLocalJniHandle (leaderboards);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_leaderboards);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveLeaderboards_Ljava_util_List_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveLeaderboards", "(Ljava/util/List;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_leaderboards);
			}
		}

		/// <summary>
		/// Delegate cache for saveScoreToLocalLB, whose callback takes three object references.
		/// </summary>
		static Delegate cb_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_;
#pragma warning disable 0169
		static Delegate GetSaveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_Handler ()
		{
			if (cb_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_ == null)
				cb_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_SaveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_);
			return cb_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_;
		}

		/// <summary>
		/// Of the three arguments only the key is a string; the score and the timestamp are Java
		/// objects, wrapped as Java.Lang.Integer and Java.Util.Date.
		/// </summary>
		static void n_SaveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_ (IntPtr jnienv, IntPtr native__this, IntPtr native_lbKey, IntPtr native_score, IntPtr native_timestamp)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string lbKey = JNIEnv.GetString (native_lbKey, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Integer score = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_score, JniHandleOwnership.DoNotTransfer);
			global::Java.Util.Date timestamp = global::Java.Lang.Object.GetObject<global::Java.Util.Date> (native_timestamp, JniHandleOwnership.DoNotTransfer);
			__this.SaveScoreToLocalLB (lbKey, score, timestamp);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID whose descriptor takes a String, a boxed Integer and a Date, in that order.
		/// </summary>
		static IntPtr id_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveScoreToLocalLB' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Integer'] and parameter[3][@type='java.util.Date']]"
		[Register ("saveScoreToLocalLB", "(Ljava/lang/String;Ljava/lang/Integer;Ljava/util/Date;)V", "GetSaveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_Handler")]
		public virtual unsafe void SaveScoreToLocalLB (string lbKey, global::Java.Lang.Integer score, global::Java.Util.Date timestamp)
		{
			if (id_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_ == IntPtr.Zero)
				id_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_ = JNIEnv.GetMethodID (class_ref, "saveScoreToLocalLB", "(Ljava/lang/String;Ljava/lang/Integer;Ljava/util/Date;)V");
			// Only lbKey needs a new local reference; score and timestamp already carry their own
			// handles.
			IntPtr native_lbKey = JNIEnv.NewString (lbKey);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_lbKey);
				// The score goes in as a boxed Integer by Handle, so a C# int has to be wrapped in
				// Java.Lang.Integer first, and a null score passes a null reference.
				__args [1] = new JValue (score);
				// The timestamp is a java.util.Date wrapper, not a System.DateTime; a managed time
				// value must be turned into a Date before this call.
				__args [2] = new JValue (timestamp);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveScoreToLocalLB_Ljava_lang_String_Ljava_lang_Integer_Ljava_util_Date_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveScoreToLocalLB", "(Ljava/lang/String;Ljava/lang/Integer;Ljava/util/Date;)V"), __args);
			} finally {
				// Frees the key string; the score and timestamp references belong to their
				// wrappers and are left alone.
				JNIEnv.DeleteLocalRef (native_lbKey);
			}
		}

		/// <summary>
		/// Delegate cache for saveUserPartial, created on demand.
		/// </summary>
		static Delegate cb_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_;
#pragma warning disable 0169
		static Delegate GetSaveUserPartial_Lco_valmelia_sdk_internal_dao_User_Handler ()
		{
			if (cb_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_ == null)
				cb_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SaveUserPartial_Lco_valmelia_sdk_internal_dao_User_);
			return cb_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_;
		}

		/// <summary>
		/// Wraps the incoming User reference without taking ownership and calls the virtual
		/// SaveUserPartial.
		/// </summary>
		static void n_SaveUserPartial_Lco_valmelia_sdk_internal_dao_User_ (IntPtr jnienv, IntPtr native__this, IntPtr native_user)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Internal.Dao.User user = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.User> (native_user, JniHandleOwnership.DoNotTransfer);
			__this.SaveUserPartial (user);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveUserPartial, resolved on first use.
		/// </summary>
		static IntPtr id_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveUserPartial' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.dao.User']]"
		[Register ("saveUserPartial", "(Lco/valmelia/sdk/internal/dao/User;)V", "GetSaveUserPartial_Lco_valmelia_sdk_internal_dao_User_Handler")]
		public virtual unsafe void SaveUserPartial (global::CO.Valmelia.Sdk.Internal.Dao.User user)
		{
			if (id_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_ == IntPtr.Zero)
				id_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_ = JNIEnv.GetMethodID (class_ref, "saveUserPartial", "(Lco/valmelia/sdk/internal/dao/User;)V");
			JValue* __args = stackalloc JValue [1];
			// The User is passed by its Handle, so the method has no try/finally.
			__args [0] = new JValue (user);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_saveUserPartial_Lco_valmelia_sdk_internal_dao_User_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveUserPartial", "(Lco/valmelia/sdk/internal/dao/User;)V"), __args);
		}

		/// <summary>
		/// Delegate cache for saveUserThirdPartyToken, whose callback takes two string references.
		/// </summary>
		static Delegate cb_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSaveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SaveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_);
			return cb_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both arguments are Java strings, each read into a managed string before the override
		/// runs.
		/// </summary>
		static void n_SaveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_uuid, IntPtr native_token)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string uuid = JNIEnv.GetString (native_uuid, JniHandleOwnership.DoNotTransfer);
			string token = JNIEnv.GetString (native_token, JniHandleOwnership.DoNotTransfer);
			__this.SaveUserThirdPartyToken (uuid, token);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of saveUserThirdPartyToken, keyed by its two-string descriptor.
		/// </summary>
		static IntPtr id_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='saveUserThirdPartyToken' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("saveUserThirdPartyToken", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSaveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void SaveUserThirdPartyToken (string uuid, string token)
		{
			if (id_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "saveUserThirdPartyToken", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Two separate local references are created, uuid first and then token; the slot order
			// below must match.
			IntPtr native_uuid = JNIEnv.NewString (uuid);
			IntPtr native_token = JNIEnv.NewString (token);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_uuid);
				// Slot 0 holds uuid and slot 1 holds token, following the descriptor; swapping
				// them would still compile because both are strings, but Java would receive them
				// reversed.
				__args [1] = new JValue (native_token);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_saveUserThirdPartyToken_Ljava_lang_String_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveUserThirdPartyToken", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
			} finally {
				// Both references are deleted whichever way the call ends.
				JNIEnv.DeleteLocalRef (native_uuid);
				JNIEnv.DeleteLocalRef (native_token);
			}
		}

		/// <summary>
		/// Delegate cache for updateAchievement, whose single argument is an Achievement object.
		/// </summary>
		static Delegate cb_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_;
#pragma warning disable 0169
		static Delegate GetUpdateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_Handler ()
		{
			if (cb_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_ == null)
				cb_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UpdateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_);
			return cb_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_;
		}

		/// <summary>
		/// Wraps the incoming Achievement reference without taking ownership and hands it to the
		/// virtual UpdateAchievement.
		/// </summary>
		static void n_UpdateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_ (IntPtr jnienv, IntPtr native__this, IntPtr native_achievement)
		{
			global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Cache.RaveMeCache> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Internal.Dao.Achievement achievement = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Achievement> (native_achievement, JniHandleOwnership.DoNotTransfer);
			__this.UpdateAchievement (achievement);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of updateAchievement, resolved the first time the method runs.
		/// </summary>
		static IntPtr id_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.cache']/class[@name='RaveMeCache']/method[@name='updateAchievement' and count(parameter)=1 and parameter[1][@type='co.valmelia.sdk.internal.dao.Achievement']]"
		[Register ("updateAchievement", "(Lco/valmelia/sdk/internal/dao/Achievement;)V", "GetUpdateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_Handler")]
		public virtual unsafe void UpdateAchievement (global::CO.Valmelia.Sdk.Internal.Dao.Achievement achievement)
		{
			if (id_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_ == IntPtr.Zero)
				id_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_ = JNIEnv.GetMethodID (class_ref, "updateAchievement", "(Lco/valmelia/sdk/internal/dao/Achievement;)V");
			JValue* __args = stackalloc JValue [1];
			// The Achievement is passed by its existing Handle, so nothing is created here that
			// would need freeing.
			__args [0] = new JValue (achievement);
			// Exact instances call updateAchievement virtually; a subclass calls this class's Java
			// body nonvirtually so its own override is not re-entered through the callback.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_updateAchievement_Lco_valmelia_sdk_internal_dao_Achievement_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateAchievement", "(Lco/valmelia/sdk/internal/dao/Achievement;)V"), __args);
		}

	}
}
