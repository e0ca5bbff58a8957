/*
 * Lets managed code use a Java object that implements the Java interface
 * com/dalrivel/belvadex/bfgpurchase/PublicInventory through JNI, and also supplies static
 * callbacks that let Java reach a managed IPublicInventory implementation. Every instance member
 * works the same way. It looks up its Java method ID the first time it is used, against the class
 * reference stored by the constructor. It turns any string argument into a Java string, calls the
 * method, and wraps the result as a managed list, set, object or bool. Each n_ callback runs the
 * other way: it finds the managed object behind the Java handle, converts the argument, calls the
 * managed member and hands back a new local JNI handle. The constructor checks the handle before
 * the base class takes it, and Dispose frees the class reference the constructor made.
 */
using IJavaObject = Android.Runtime.IJavaObject;
using System;
using System.Collections.Generic;
using Android.Runtime;
using System.Collections;


namespace Com.Dalrivel.Belvadex.Bfgpurchase
{
	/// <summary>
	/// Binds this managed type to the Java interface name. DoNotGenerateAcw keeps the build from
	/// creating a Java callable wrapper for this type.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/dalrivel/belvadex/bfgpurchase/PublicInventory", DoNotGenerateAcw=true)]
	internal class IPublicInventoryInvoker : Java.Lang.Object, IPublicInventory
	{
		
		/// <summary>
		/// Global reference to the runtime class of the wrapped instance, not the interface, and
		/// every method ID below is looked up against it. It is global so it stays valid after the
		/// constructor returns, and Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer registered for the handle, or creates one. The transfer value
		/// says whether the caller's JNI reference is only borrowed or handed over.
		/// </summary>
		public static new IPublicInventory GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IPublicInventory> (handle, transfer);
		}

		/// <summary>
		/// Runs as the argument to the base constructor, so a handle that is not a PublicInventory
		/// throws InvalidCastException before the wrapper takes ownership of it. The message names
		/// the actual Java class of the object.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dalrivel.belvadex.bfgpurchase.PublicInventory"));
			return handle;
		}
		
		/// <summary>
		/// The zero check and the reset that follows mean a second Dispose does not delete the
		/// global reference again. The base call then releases the instance handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IPublicInventoryInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which would go stale once the current JNI
			// frame ends. It is promoted to a global reference and the local one is deleted at
			// once, so no entry stays in the local reference table.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getAllOwnedSkus;
#pragma warning disable 0169
		static Delegate GetGetAllOwnedSkusHandler ()
		{
			if (cb_getAllOwnedSkus == null)
				cb_getAllOwnedSkus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAllOwnedSkus);
			return cb_getAllOwnedSkus;
		}

		/// <summary>
		/// DoNotTransfer is used because Java still owns native__this. The managed list is copied
		/// into a new local reference that Java receives as the return value.
		/// </summary>
		static IntPtr n_GetAllOwnedSkus (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<string>.ToLocalJniHandle (__this.AllOwnedSkus);
		}
#pragma warning restore 0169

		/// <summary>
		/// JNI method ID cache, zero until the first call of the property fills it.
		/// </summary>
		IntPtr id_getAllOwnedSkus;
		public System.Collections.Generic.IList<string> AllOwnedSkus {
			get {
				if (id_getAllOwnedSkus == IntPtr.Zero)
					id_getAllOwnedSkus = JNIEnv.GetMethodID (class_ref, "getAllOwnedSkus", "()Ljava/util/List;");
				// TransferLocalRef gives the local reference returned by the call to the JavaList
				// wrapper, which becomes responsible for freeing it.
				return JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getAllOwnedSkus), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getAllPurchases;
#pragma warning disable 0169
		static Delegate GetGetAllPurchasesHandler ()
		{
			if (cb_getAllPurchases == null)
				cb_getAllPurchases = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAllPurchases);
			return cb_getAllPurchases;
		}

		static IntPtr n_GetAllPurchases (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Dalrivel.Belvadex.Bfgpurchase.Purchase>.ToLocalJniHandle (__this.AllPurchases);
		}
#pragma warning restore 0169

		IntPtr id_getAllPurchases;
		public System.Collections.Generic.IList<global::Com.Dalrivel.Belvadex.Bfgpurchase.Purchase> AllPurchases {
			get {
				if (id_getAllPurchases == IntPtr.Zero)
					id_getAllPurchases = JNIEnv.GetMethodID (class_ref, "getAllPurchases", "()Ljava/util/List;");
				// Same pattern as AllOwnedSkus: each element of the Java list is exposed as a
				// Purchase wrapper.
				return global::Android.Runtime.JavaList<global::Com.Dalrivel.Belvadex.Bfgpurchase.Purchase>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getAllPurchases), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getSkuDetailsKeySet;
#pragma warning disable 0169
		static Delegate GetGetSkuDetailsKeySetHandler ()
		{
			if (cb_getSkuDetailsKeySet == null)
				cb_getSkuDetailsKeySet = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSkuDetailsKeySet);
			return cb_getSkuDetailsKeySet;
		}

		static IntPtr n_GetSkuDetailsKeySet (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed collection is turned into a Java set, matching the ()Ljava/util/Set;
			// signature that the managed getter requests.
			return JavaSet<string>.ToLocalJniHandle (__this.SkuDetailsKeySet);
		}
#pragma warning restore 0169

		IntPtr id_getSkuDetailsKeySet;
		public System.Collections.Generic.ICollection<string> SkuDetailsKeySet {
			get {
				if (id_getSkuDetailsKeySet == IntPtr.Zero)
					id_getSkuDetailsKeySet = JNIEnv.GetMethodID (class_ref, "getSkuDetailsKeySet", "()Ljava/util/Set;");
				// The returned Java set is wrapped by JavaSet and exposed through
				// ICollection<string>, so no order is implied.
				return JavaSet<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getSkuDetailsKeySet), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getAllOwnedSkus_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetAllOwnedSkus_Ljava_lang_String_Handler ()
		{
			if (cb_getAllOwnedSkus_Ljava_lang_String_ == null)
				cb_getAllOwnedSkus_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetAllOwnedSkus_Ljava_lang_String_);
			return cb_getAllOwnedSkus_Ljava_lang_String_;
		}

		/// <summary>
		/// The string argument is read with DoNotTransfer because the Java caller keeps ownership
		/// of native_p0.
		/// </summary>
		static IntPtr n_GetAllOwnedSkus_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JavaList<string>.ToLocalJniHandle (__this.GetAllOwnedSkus (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getAllOwnedSkus_Ljava_lang_String_;
		public unsafe global::System.Collections.Generic.IList<string> GetAllOwnedSkus (string p0)
		{
			// Java overload of getAllOwnedSkus that takes a String, told apart from the
			// no-argument getter by its JNI signature, so it needs its own cached ID.
			if (id_getAllOwnedSkus_Ljava_lang_String_ == IntPtr.Zero)
				id_getAllOwnedSkus_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getAllOwnedSkus", "(Ljava/lang/String;)Ljava/util/List;");
			// NewString creates a local reference to a Java copy of p0. It must stay alive until
			// the call returns and is deleted straight after.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// A single JValue on the stack holds the argument. It needs no heap allocation and
			// goes away when the method returns.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			global::System.Collections.Generic.IList<string> __ret = JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getAllOwnedSkus_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_getPurchase_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetPurchase_Ljava_lang_String_Handler ()
		{
			if (cb_getPurchase_Ljava_lang_String_ == null)
				cb_getPurchase_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetPurchase_Ljava_lang_String_);
			return cb_getPurchase_Ljava_lang_String_;
		}

		static IntPtr n_GetPurchase_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// JNIEnv.ToLocalJniHandle returns a new local reference to the Java peer of the
			// managed Purchase, which Java then owns.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetPurchase (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getPurchase_Ljava_lang_String_;
		public unsafe global::Com.Dalrivel.Belvadex.Bfgpurchase.Purchase GetPurchase (string p0)
		{
			if (id_getPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_getPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getPurchase", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/bfgpurchase/Purchase;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// GetObject returns the managed peer for the Purchase handle returned by the call,
			// taking over its local reference.
			global::Com.Dalrivel.Belvadex.Bfgpurchase.Purchase __ret = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.Purchase> (JNIEnv.CallObjectMethod  (Handle, id_getPurchase_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_getSkuDetails_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetSkuDetails_Ljava_lang_String_Handler ()
		{
			if (cb_getSkuDetails_Ljava_lang_String_ == null)
				cb_getSkuDetails_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetSkuDetails_Ljava_lang_String_);
			return cb_getSkuDetails_Ljava_lang_String_;
		}

		static IntPtr n_GetSkuDetails_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Like the purchase callback, the managed SkuDetails result goes back to Java as a new
			// local reference.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetSkuDetails (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getSkuDetails_Ljava_lang_String_;
		public unsafe global::Com.Dalrivel.Belvadex.Bfgpurchase.SkuDetails GetSkuDetails (string p0)
		{
			if (id_getSkuDetails_Ljava_lang_String_ == IntPtr.Zero)
				id_getSkuDetails_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getSkuDetails", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/bfgpurchase/SkuDetails;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// The returned Java object is wrapped as SkuDetails, and the wrapper takes ownership
			// of the call's local reference.
			global::Com.Dalrivel.Belvadex.Bfgpurchase.SkuDetails __ret = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.SkuDetails> (JNIEnv.CallObjectMethod  (Handle, id_getSkuDetails_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_hasDetails_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetHasDetails_Ljava_lang_String_Handler ()
		{
			if (cb_hasDetails_Ljava_lang_String_ == null)
				cb_hasDetails_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_HasDetails_Ljava_lang_String_);
			return cb_hasDetails_Ljava_lang_String_;
		}

		/// <summary>
		/// The bool result goes back to Java directly, so no handle is created.
		/// </summary>
		static bool n_HasDetails_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.HasDetails (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_hasDetails_Ljava_lang_String_;
		public unsafe bool HasDetails (string p0)
		{
			if (id_hasDetails_Ljava_lang_String_ == IntPtr.Zero)
				id_hasDetails_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "hasDetails", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// CallBooleanMethod matches the Z return type in the signature and yields a managed
			// bool, so there is no result reference to release. Only the argument string is
			// deleted.
			bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_hasDetails_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_hasPurchase_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetHasPurchase_Ljava_lang_String_Handler ()
		{
			if (cb_hasPurchase_Ljava_lang_String_ == null)
				cb_hasPurchase_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_HasPurchase_Ljava_lang_String_);
			return cb_hasPurchase_Ljava_lang_String_;
		}

		static bool n_HasPurchase_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Passes the string key to the managed implementation and returns its bool unchanged.
			bool __ret = __this.HasPurchase (p0);
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_hasPurchase_Ljava_lang_String_;
		public unsafe bool HasPurchase (string p0)
		{
			if (id_hasPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_hasPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "hasPurchase", "(Ljava/lang/String;)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_hasPurchase_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Class reference for the interface itself, set when the type is initialised and used only
		/// by Validate for the instance check. It differs from class_ref, which is the concrete
		/// class of each wrapped object.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/dalrivel/belvadex/bfgpurchase/PublicInventory");

		/// <summary>
		/// Tells the base class to resolve calls against the instance's runtime class, taken from
		/// class_ref.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports this wrapper type as the managed type that goes with ThresholdClass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IPublicInventoryInvoker); }
		}

	}
}
