/*
 * Forwards the purchase members of BfgPurchase to a Java object reached through this instance's
 * Handle, using JNI. Each member first resolves its Java method ID by name and signature against
 * class_ref and caches the ID in a static field, so later calls skip the lookup. It then turns
 * .NET arguments into JNI local references, makes the call, and converts any Java result back into
 * a .NET value or wrapper. Argument references the code creates are deleted in finally blocks, so
 * they are released whether the Java call returns or throws. The only shared state is the
 * method-ID cache, which all instances use.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Bfgpurchase {

	/// <summary>
	/// DoNotGenerateAcw stops the build from emitting a Java callable wrapper for this class,
	/// because the class wraps the existing Java class named here instead of defining a new one.
	/// </summary>
	[Register ("com/dalrivel/belvadex/bfgpurchase/bfgPurchase", DoNotGenerateAcw=true)]
	internal class BfgPurchaseInvoker : BfgPurchase {

		/// <summary>
		/// These fields cache JNI method IDs, and IntPtr.Zero means the lookup has not run yet. The
		/// fields are static because a method ID belongs to the Java class, not to one object.
		/// </summary>
		static IntPtr id_getAppstoreName;
		static IntPtr id_getCurrentUser;
		static IntPtr id_setCurrentUser_Ljava_lang_String_;
		static IntPtr id_getVolatileInventory;
		static IntPtr id_acquireProductInformation;
		/// <summary>
		/// Each overload has its own field because JNI resolves a method by name plus signature. If
		/// overloads shared one field, every call would go to whichever overload was looked up
		/// first.
		/// </summary>
		static IntPtr id_acquireProductInformation_Ljava_lang_String_;
		static IntPtr id_acquireProductInformation_Ljava_util_List_;
		static IntPtr id_beginPurchase;
		static IntPtr id_beginPurchase_Ljava_lang_String_;
		static IntPtr id_canStartPurchase;
		static IntPtr id_canStartPurchase_Ljava_lang_String_;
		static IntPtr id_cleanupService;
		static IntPtr id_completePurchase_Ljava_lang_String_;
		static IntPtr id_consumePurchase_Ljava_lang_String_;
		/// <summary>
		/// The suffix records the java.util.Set parameter in the Java signature, even though the
		/// .NET side accepts any ICollection.
		/// </summary>
		static IntPtr id_defineConsumableSKUs_Ljava_util_Set_;
		static IntPtr id_finishPurchase_Ljava_lang_String_;
		static IntPtr id_postCurrentInventory;
		static IntPtr id_productInformation;
		static IntPtr id_productInformation_Ljava_lang_String_;
		static IntPtr id_restorePurchase;
		static IntPtr id_restorePurchase_Ljava_lang_String_;
		static IntPtr id_restorePurchase_Ljava_util_List_;
		static IntPtr id_resumeUsingService;
		static IntPtr id_setCurrentUserMarketplace_Ljava_lang_String_;
		/// <summary>
		/// This is the only lookup whose parameter is an Android Activity rather than a string or
		/// collection.
		/// </summary>
		static IntPtr id_setupService_Landroid_app_Activity_;
		static IntPtr id_startUsingService;
		static IntPtr id_stopUsingService;

		/// <summary>
		/// Wraps an existing Java object. The transfer value states how ownership of the incoming
		/// JNI reference passes to the new wrapper.
		/// </summary>
		public BfgPurchaseInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Returns the invoker's own type as the threshold type for the Java.Lang.Object base.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (BfgPurchaseInvoker); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='getAppstoreName' and count(parameter)=0]"
		public override global::System.String AppstoreName {
			// Ties this getter to the Java method getAppstoreName, which takes no arguments and
			// returns a String. The third argument names the handler used for callbacks from Java
			// into managed overrides.
			[Register ("getAppstoreName", "()Ljava/lang/String;", "GetGetAppstoreNameHandler")]
			get {
				// If two threads race here, both fetch and store the same ID for the same class,
				// name and signature, so the cached value ends up the same.
				if (id_getAppstoreName == IntPtr.Zero)
					id_getAppstoreName = JNIEnv.GetMethodID (class_ref, "getAppstoreName", "()Ljava/lang/String;");
				// CallObjectMethod yields a local reference to the Java string. With
				// TransferLocalRef, GetString converts it to a .NET string and releases that
				// reference, so no reference builds up per read.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAppstoreName), JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='getCurrentUser' and count(parameter)=0]"
		public override unsafe global::System.String CurrentUser {
			// The getter and setter map to two separate Java methods, getCurrentUser and
			// setCurrentUser. Each has its own cached ID.
			[Register ("getCurrentUser", "()Ljava/lang/String;", "GetGetCurrentUserHandler")]
			get {
				if (id_getCurrentUser == IntPtr.Zero)
					id_getCurrentUser = JNIEnv.GetMethodID (class_ref, "getCurrentUser", "()Ljava/lang/String;");
				// Converts the result the same way as AppstoreName: the returned local reference
				// is handed to GetString, which releases it after conversion.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getCurrentUser), JniHandleOwnership.TransferLocalRef);
			}
			// The setter registers a void method that takes one String, matching the Java setter's
			// signature.
			[Register ("setCurrentUser", "(Ljava/lang/String;)V", "GetSetCurrentUser_Ljava_lang_String_Handler")]
			set {
				// This lookup is separate from the getter's, so reading CurrentUser never fills
				// this field, and the first set still pays for one lookup.
				if (id_setCurrentUser_Ljava_lang_String_ == IntPtr.Zero)
					id_setCurrentUser_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setCurrentUser", "(Ljava/lang/String;)V");
				// Creates a Java string holding value as a new local reference, which this setter
				// owns and must delete.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// Uses one JValue slot per Java parameter. stackalloc puts the array on the
					// stack and frees it on return, which is why the member is marked unsafe.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCurrentUser_Ljava_lang_String_, __args);
				} finally {
					// Runs even if the Java call throws, so repeated sets do not leave local
					// references behind.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='getVolatileInventory' and count(parameter)=0]"
		public override global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory VolatileInventory {
			// The Java method declares PublicInventory as its return type, while the .NET property
			// exposes it through IPublicInventory.
			[Register ("getVolatileInventory", "()Lcom/dalrivel/belvadex/bfgpurchase/PublicInventory;", "GetGetVolatileInventoryHandler")]
			get {
				if (id_getVolatileInventory == IntPtr.Zero)
					id_getVolatileInventory = JNIEnv.GetMethodID (class_ref, "getVolatileInventory", "()Lcom/dalrivel/belvadex/bfgpurchase/PublicInventory;");
				// GetObject wraps the returned reference in a managed IPublicInventory.
				// TransferLocalRef hands the local reference to that wrapping, so this getter
				// deletes nothing itself.
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgpurchase.IPublicInventory> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getVolatileInventory), JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='acquireProductInformation' and count(parameter)=0]"
		[Register ("acquireProductInformation", "()Z", "GetAcquireProductInformationHandler")]
		public override bool AcquireProductInformation ()
		{
			// This is the no-argument overload. Its ID is cached apart from the String and List
			// overloads below.
			if (id_acquireProductInformation == IntPtr.Zero)
				id_acquireProductInformation = JNIEnv.GetMethodID (class_ref, "acquireProductInformation", "()Z");
			// No argument array is needed. CallBooleanMethod returns the Java boolean as a .NET
			// bool.
			return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_acquireProductInformation);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='acquireProductInformation' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("acquireProductInformation", "(Ljava/lang/String;)Z", "GetAcquireProductInformation_Ljava_lang_String_Handler")]
		public override unsafe bool AcquireProductInformation (string p0)
		{
			// This lookup matches only the overload whose single parameter is a Java String.
			if (id_acquireProductInformation_Ljava_lang_String_ == IntPtr.Zero)
				id_acquireProductInformation_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "acquireProductInformation", "(Ljava/lang/String;)Z");
			// Turns p0 into a Java String local reference that must be deleted once the call
			// completes.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The result is kept in __rm while the finally block deletes native_p0, which
				// leaves the returned bool unaffected.
				bool __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_acquireProductInformation_Ljava_lang_String_, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='acquireProductInformation' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
		[Register ("acquireProductInformation", "(Ljava/util/List;)Z", "GetAcquireProductInformation_Ljava_util_List_Handler")]
		public override unsafe bool AcquireProductInformation (global::System.Collections.Generic.IList<string> p0)
		{
			// This lookup selects the overload whose parameter is a java.util.List, distinct from
			// the String overload above.
			if (id_acquireProductInformation_Ljava_util_List_ == IntPtr.Zero)
				id_acquireProductInformation_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "acquireProductInformation", "(Ljava/util/List;)Z");
			// ToLocalJniHandle produces a java.util.List local reference for p0, which this method
			// owns.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_acquireProductInformation_Ljava_util_List_, __args);
				return __rm;
			} finally {
				// Deletes the list reference whether the call returned or threw, the same way
				// string arguments are released.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='beginPurchase' and count(parameter)=0]"
		[Register ("beginPurchase", "()Z", "GetBeginPurchaseHandler")]
		public override bool BeginPurchase ()
		{
			// The parameterless overload of beginPurchase has its own cached ID.
			if (id_beginPurchase == IntPtr.Zero)
				id_beginPurchase = JNIEnv.GetMethodID (class_ref, "beginPurchase", "()Z");
			// Returns Java's boolean answer directly. There are no arguments to marshal or
			// release.
			return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_beginPurchase);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='beginPurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("beginPurchase", "(Ljava/lang/String;)Z", "GetBeginPurchase_Ljava_lang_String_Handler")]
		public override unsafe bool BeginPurchase (string p0)
		{
			// The String overload of beginPurchase is resolved separately from the parameterless
			// one.
			if (id_beginPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_beginPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "beginPurchase", "(Ljava/lang/String;)Z");
			// Converts p0 to a Java string for the single argument slot.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_beginPurchase_Ljava_lang_String_, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='canStartPurchase' and count(parameter)=0]"
		[Register ("canStartPurchase", "()Z", "GetCanStartPurchaseHandler")]
		public override bool CanStartPurchase ()
		{
			// The parameterless canStartPurchase is looked up once and then reused.
			if (id_canStartPurchase == IntPtr.Zero)
				id_canStartPurchase = JNIEnv.GetMethodID (class_ref, "canStartPurchase", "()Z");
			// Passes back the Java boolean without further processing.
			return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_canStartPurchase);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='canStartPurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("canStartPurchase", "(Ljava/lang/String;)Z", "GetCanStartPurchase_Ljava_lang_String_Handler")]
		public override unsafe bool CanStartPurchase (string p0)
		{
			// The String overload of canStartPurchase has its own cached ID.
			if (id_canStartPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_canStartPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "canStartPurchase", "(Ljava/lang/String;)Z");
			// Converts p0 into the Java string the call takes, deleted in the finally block below.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				bool __rm = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_canStartPurchase_Ljava_lang_String_, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='cleanupService' and count(parameter)=0]"
		[Register ("cleanupService", "()V", "GetCleanupServiceHandler")]
		public override void CleanupService ()
		{
			// cleanupService takes nothing and returns nothing, so the call needs only the handle
			// and ID.
			if (id_cleanupService == IntPtr.Zero)
				id_cleanupService = JNIEnv.GetMethodID (class_ref, "cleanupService", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_cleanupService);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='completePurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("completePurchase", "(Ljava/lang/String;)V", "GetCompletePurchase_Ljava_lang_String_Handler")]
		public override unsafe void CompletePurchase (string p0)
		{
			// completePurchase has only a String form, so one cached ID covers it.
			if (id_completePurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_completePurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "completePurchase", "(Ljava/lang/String;)V");
			// Creates the Java string argument, released after the void call in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_completePurchase_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='consumePurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("consumePurchase", "(Ljava/lang/String;)V", "GetConsumePurchase_Ljava_lang_String_Handler")]
		public override unsafe void ConsumePurchase (string p0)
		{
			// consumePurchase also has only a String form.
			if (id_consumePurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_consumePurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "consumePurchase", "(Ljava/lang/String;)V");
			// p0 becomes a local Java string owned here until finally deletes it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_consumePurchase_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='defineConsumableSKUs' and count(parameter)=1 and parameter[1][@type='java.util.Set']]"
		[Register ("defineConsumableSKUs", "(Ljava/util/Set;)V", "GetDefineConsumableSKUs_Ljava_util_Set_Handler")]
		public override unsafe void DefineConsumableSKUs (global::System.Collections.Generic.ICollection<string> p0)
		{
			// This lookup uses the Set signature, so the Java method must accept a java.util.Set.
			if (id_defineConsumableSKUs_Ljava_util_Set_ == IntPtr.Zero)
				id_defineConsumableSKUs_Ljava_util_Set_ = JNIEnv.GetMethodID (class_ref, "defineConsumableSKUs", "(Ljava/util/Set;)V");
			// JavaSet<string>.ToLocalJniHandle turns p0 into a java.util.Set local reference. A
			// Java set keeps each distinct string once.
			IntPtr native_p0 = global::Android.Runtime.JavaSet<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_defineConsumableSKUs_Ljava_util_Set_, __args);
			} finally {
				// Releases the set reference after the call, even when Java throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='finishPurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("finishPurchase", "(Ljava/lang/String;)V", "GetFinishPurchase_Ljava_lang_String_Handler")]
		public override unsafe void FinishPurchase (string p0)
		{
			// finishPurchase is a void method with one String argument.
			if (id_finishPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_finishPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "finishPurchase", "(Ljava/lang/String;)V");
			// Creates the string argument that finally deletes after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_finishPurchase_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='postCurrentInventory' and count(parameter)=0]"
		[Register ("postCurrentInventory", "()Z", "GetPostCurrentInventoryHandler")]
		public override bool PostCurrentInventory ()
		{
			// postCurrentInventory takes no arguments and returns a boolean.
			if (id_postCurrentInventory == IntPtr.Zero)
				id_postCurrentInventory = JNIEnv.GetMethodID (class_ref, "postCurrentInventory", "()Z");
			// Returns the Java result directly.
			return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_postCurrentInventory);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='productInformation' and count(parameter)=0]"
		[Register ("productInformation", "()Ljava/util/Hashtable;", "GetProductInformationHandler")]
		public override global::Java.Util.Hashtable ProductInformation ()
		{
			// This parameterless overload returns a java.util.Hashtable.
			if (id_productInformation == IntPtr.Zero)
				id_productInformation = JNIEnv.GetMethodID (class_ref, "productInformation", "()Ljava/util/Hashtable;");
			// GetObject wraps the returned Hashtable and takes over its local reference through
			// TransferLocalRef.
			return global::Java.Lang.Object.GetObject<global::Java.Util.Hashtable> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_productInformation), JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='productInformation' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("productInformation", "(Ljava/lang/String;)Ljava/util/Hashtable;", "GetProductInformation_Ljava_lang_String_Handler")]
		public override unsafe global::Java.Util.Hashtable ProductInformation (string p0)
		{
			// The String overload of productInformation is looked up by its own signature.
			if (id_productInformation_Ljava_lang_String_ == IntPtr.Zero)
				id_productInformation_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "productInformation", "(Ljava/lang/String;)Ljava/util/Hashtable;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The Hashtable is wrapped before finally runs, so deleting native_p0 does not
				// affect the returned object.
				global::Java.Util.Hashtable __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Hashtable> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_productInformation_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='restorePurchase' and count(parameter)=0]"
		[Register ("restorePurchase", "()V", "GetRestorePurchaseHandler")]
		public override void RestorePurchase ()
		{
			// restorePurchase has three overloads, and this parameterless one has its own cached
			// ID.
			if (id_restorePurchase == IntPtr.Zero)
				id_restorePurchase = JNIEnv.GetMethodID (class_ref, "restorePurchase", "()V");
			// A void call with no arguments: nothing is marshaled or released.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_restorePurchase);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='restorePurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("restorePurchase", "(Ljava/lang/String;)V", "GetRestorePurchase_Ljava_lang_String_Handler")]
		public override unsafe void RestorePurchase (string p0)
		{
			// This is the String overload of restorePurchase.
			if (id_restorePurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_restorePurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "restorePurchase", "(Ljava/lang/String;)V");
			// Converts p0 to a Java string for the single argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_restorePurchase_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='restorePurchase' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
		[Register ("restorePurchase", "(Ljava/util/List;)V", "GetRestorePurchase_Ljava_util_List_Handler")]
		public override unsafe void RestorePurchase (global::System.Collections.Generic.IList<string> p0)
		{
			// This lookup selects the java.util.List overload of restorePurchase.
			if (id_restorePurchase_Ljava_util_List_ == IntPtr.Zero)
				id_restorePurchase_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "restorePurchase", "(Ljava/util/List;)V");
			// Builds a java.util.List local reference from p0 for the call.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_restorePurchase_Ljava_util_List_, __args);
			} finally {
				// Deletes the list reference after the call returns or throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='resumeUsingService' and count(parameter)=0]"
		[Register ("resumeUsingService", "()V", "GetResumeUsingServiceHandler")]
		public override void ResumeUsingService ()
		{
			// resumeUsingService takes no arguments and returns nothing.
			if (id_resumeUsingService == IntPtr.Zero)
				id_resumeUsingService = JNIEnv.GetMethodID (class_ref, "resumeUsingService", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_resumeUsingService);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='setCurrentUserMarketplace' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setCurrentUserMarketplace", "(Ljava/lang/String;)V", "GetSetCurrentUserMarketplace_Ljava_lang_String_Handler")]
		public override unsafe void SetCurrentUserMarketplace (string p0)
		{
			// setCurrentUserMarketplace takes one String and is void.
			if (id_setCurrentUserMarketplace_Ljava_lang_String_ == IntPtr.Zero)
				id_setCurrentUserMarketplace_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setCurrentUserMarketplace", "(Ljava/lang/String;)V");
			// Creates the Java string argument, released in finally.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setCurrentUserMarketplace_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='setupService' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("setupService", "(Landroid/app/Activity;)V", "GetSetupService_Landroid_app_Activity_Handler")]
		public override unsafe void SetupService (global::Android.App.Activity p0)
		{
			// Looks up setupService by its Activity signature.
			if (id_setupService_Landroid_app_Activity_ == IntPtr.Zero)
				id_setupService_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "setupService", "(Landroid/app/Activity;)V");
			JValue* __args = stackalloc JValue [1];
			// JValue(p0) uses the Activity's existing handle, so no new reference is created and
			// there is no try/finally to delete one.
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setupService_Landroid_app_Activity_, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='startUsingService' and count(parameter)=0]"
		[Register ("startUsingService", "()Z", "GetStartUsingServiceHandler")]
		public override bool StartUsingService ()
		{
			// startUsingService takes no arguments and returns a boolean.
			if (id_startUsingService == IntPtr.Zero)
				id_startUsingService = JNIEnv.GetMethodID (class_ref, "startUsingService", "()Z");
			// Returns Java's boolean result as is.
			return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_startUsingService);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgpurchase']/class[@name='bfgPurchase']/method[@name='stopUsingService' and count(parameter)=0]"
		[Register ("stopUsingService", "()V", "GetStopUsingServiceHandler")]
		public override void StopUsingService ()
		{
			// stopUsingService is a void method with no arguments.
			if (id_stopUsingService == IntPtr.Zero)
				id_stopUsingService = JNIEnv.GetMethodID (class_ref, "stopUsingService", "()V");
			// Calls through the cached ID on this instance's Java object.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_stopUsingService);
		}
	}
}
