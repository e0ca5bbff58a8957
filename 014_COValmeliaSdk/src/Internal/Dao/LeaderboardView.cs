/*
 * Wraps a Java object that holds a set of nullable boxed values: a Long id, two strings, a Boolean
 * and six Integers, plus a read-only list of Score objects and four parameterless void operations.
 * Every property accessor and method takes the same path: resolve the Java method ID once into a
 * static field, pick a virtual or nonvirtual JNI call depending on whether the runtime type is
 * this class or a managed subclass, marshal the arguments, and wrap the returned local reference.
 * The static cb_ delegates and n_ methods handle the other direction, where Java calls into
 * managed overrides. All static method IDs and delegates are shared by every instance and created
 * on first use.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Internal.Dao {
	// Metadata.xml XPath class reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']"
	[global::Android.Runtime.Register ("co/valmelia/sdk/internal/dao/LeaderboardView", DoNotGenerateAcw=true)]
	public partial class LeaderboardView : global::Java.Lang.Object {
		/// <summary>
		/// Cached global handle of the Java class, filled by FindClass on the first access to
		/// class_ref and reused by every later lookup.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Resolves the Java class lazily. FindClass stores the result in java_class_handle through
		/// the ref parameter, so only the first access pays for the class lookup, and all method-ID
		/// lookups in this class go through it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("co/valmelia/sdk/internal/dao/LeaderboardView", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, this tells each call whether it is running on this exact
		/// class or on a managed subclass. In the subclass case the call is made nonvirtually
		/// against this class, so it reaches the Java implementation instead of dispatching back
		/// into a managed override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in every accessor and method. For a plain LeaderboardView the
		/// two types match and a normal virtual call is made. For a managed subclass they differ
		/// and the nonvirtual branch is taken.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (LeaderboardView); }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one. The transfer argument says
		/// whether this wrapper takes over the passed reference, as TransferLocalRef does when
		/// property getters wrap returned values.
		/// </summary>
		protected LeaderboardView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java no-argument constructor. It is looked up on first use by an
		/// instance of exactly this class.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/constructor[@name='LeaderboardView' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public LeaderboardView () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor was given IntPtr.Zero. If a handle is already attached by this
			// point, the early return keeps a second Java object from being created.
			if (Handle != IntPtr.Zero)
				return;
			
			try {
				// A managed subclass needs its own Java counterpart, so that Java-side calls can
				// route back to its overrides. StartCreateInstance is therefore given the managed
				// type and the signature rather than this class's constructor ID.
				if (GetType () != typeof (LeaderboardView)) {
					// TransferLocalRef hands the new local reference to this wrapper.
					// FinishCreateInstance then runs the Java constructor on the allocated object,
					// so both calls must stay in this order.
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// This branch is reached only when the runtime type is exactly LeaderboardView.
				// The cached constructor ID is resolved once against class_ref and then reused for
				// every later instance.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Method ID of the Java constructor that takes a single java.lang.Long. It is cached the
		/// same way as the no-argument constructor's ID.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_Long_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/constructor[@name='LeaderboardView' and count(parameter)=1 and parameter[1][@type='java.lang.Long']]"
		[Register (".ctor", "(Ljava/lang/Long;)V", "")]
		public unsafe LeaderboardView (global::Java.Lang.Long id) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same guard as in the other constructors: an already attached handle means no new
			// Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// One JValue slot, stack-allocated, matching the single Long in the
				// "(Ljava/lang/Long;)V" signature. The slot is valid only inside this method.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (id);
				// Subclass path. The argument array is passed along with the signature string, so
				// the Java counterpart of the managed type runs the matching constructor.
				if (GetType () != typeof (LeaderboardView)) {
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;)V", __args), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;)V", __args);
					return;
				}

				// Taken only for an exact LeaderboardView. The ID is resolved once, and the same
				// __args array is passed to both StartCreateInstance and FinishCreateInstance.
				if (id_ctor_Ljava_lang_Long_ == IntPtr.Zero)
					id_ctor_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;)V");
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Method ID of the ten-argument Java constructor. The field name spells out the parameter
		/// types in signature order.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_Boolean_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/constructor[@name='LeaderboardView' and count(parameter)=10 and parameter[1][@type='java.lang.Long'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.Integer'] and parameter[4][@type='java.lang.Integer'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.Boolean'] and parameter[7][@type='java.lang.Integer'] and parameter[8][@type='java.lang.Integer'] and parameter[9][@type='java.lang.Integer'] and parameter[10][@type='java.lang.Integer']]"
		[Register (".ctor", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/Boolean;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;)V", "")]
		public unsafe LeaderboardView (global::Java.Lang.Long id, string? leaderboardKey, global::Java.Lang.Integer? qPage, global::Java.Lang.Integer? qPageSize, string? qUserUuid, global::Java.Lang.Boolean? qIsFriends, global::Java.Lang.Integer? qAdjacent, global::Java.Lang.Integer? qScore, global::Java.Lang.Integer? qVersion, global::Java.Lang.Integer? latestVersion) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips construction when a handle is already attached. In that case no Java strings
			// are created either, because this return comes before the NewString calls.
			if (Handle != IntPtr.Zero)
				return;

			// The two string parameters are the only ones converted here, into Java strings held
			// as local references. The boxed Long, Integer and Boolean arguments are already Java
			// objects and go into JValue directly. Both local references are released in the
			// finally block.
			IntPtr native_leaderboardKey = JNIEnv.NewString (leaderboardKey);
			IntPtr native_qUserUuid = JNIEnv.NewString (qUserUuid);
			try {
				// Ten slots, filled in the constructor signature's order. For example, qIsFriends
				// goes into slot 5, which matches the sixth descriptor, Ljava/lang/Boolean.
				// Reordering these assignments without changing the signature would pass values to
				// the wrong Java parameters.
				JValue* __args = stackalloc JValue [10];
				__args [0] = new JValue (id);
				// The Java string handle goes in here, not the managed string. The same applies to
				// slot 4 for qUserUuid.
				__args [1] = new JValue (native_leaderboardKey);
				__args [2] = new JValue (qPage);
				__args [3] = new JValue (qPageSize);
				__args [4] = new JValue (native_qUserUuid);
				__args [5] = new JValue (qIsFriends);
				__args [6] = new JValue (qAdjacent);
				__args [7] = new JValue (qScore);
				__args [8] = new JValue (qVersion);
				__args [9] = new JValue (latestVersion);
				// Managed-subclass path. It creates the subclass's Java counterpart with the full
				// signature string, then returns early, so the cached constructor ID below is
				// never used for subclasses.
				if (GetType () != typeof (LeaderboardView)) {
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/Boolean;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;)V", __args), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/Boolean;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;)V", __args);
					return;
				}

				// The constructor ID is resolved only once, by the first construction of an exact
				// LeaderboardView. Later constructions skip the lookup.
				if (id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_Boolean_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_ == IntPtr.Zero)
					id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_Boolean_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/String;Ljava/lang/Boolean;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Integer;)V");
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_Boolean_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_String_Ljava_lang_Boolean_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Integer_, __args);
			} finally {
				// Runs on both the normal and the subclass path, and also when construction
				// throws. The temporary Java strings are released once the constructor has
				// consumed them.
				JNIEnv.DeleteLocalRef (native_leaderboardKey);
				JNIEnv.DeleteLocalRef (native_qUserUuid);
			}
		}

		/// <summary>
		/// Cached Java method IDs for getId and setId. Each is filled on the first use of the
		/// matching accessor.
		/// </summary>
		static IntPtr id_getId;
		static IntPtr id_setId_Ljava_lang_Long_;

		/// <summary>
		/// Cached callback delegate. The getId Register attribute names GetGetIdHandler, which
		/// returns this delegate, creating it on the first call. Java uses it to reach a managed
		/// override of Id.
		/// </summary>
		static Delegate? cb_getId;
		static Delegate GetGetIdHandler ()
		{
			if (cb_getId == null)
				cb_getId = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetId));
			return cb_getId;
		}

		/// <summary>
		/// Entry point when Java calls getId on a managed counterpart. It looks up the managed
		/// wrapper for the Java object without taking ownership of the reference, reads the
		/// possibly overridden Id property, and returns a new local reference.
		/// </summary>
		static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the managed Long wrapper into a local reference that Java
			// receives as the return value.
			return JNIEnv.ToLocalJniHandle (__this.Id);
		}

		/// <summary>
		/// Delegate for the setId direction, created once by the handler method below and then
		/// reused.
		/// </summary>
		static Delegate? cb_setId_Ljava_lang_Long_;
		static Delegate GetSetId_Ljava_lang_Long_Handler ()
		{
			if (cb_setId_Ljava_lang_Long_ == null)
				cb_setId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetId_Ljava_lang_Long_));
			return cb_setId_Ljava_lang_Long_;
		}

		/// <summary>
		/// Java-to-managed setter entry. The Java object and the incoming Long are both wrapped
		/// with DoNotTransfer, because the caller keeps ownership of these references. The value is
		/// then assigned through the Id property, so a managed override sees it.
		/// </summary>
		static void n_SetId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_id)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var id = global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (native_id, JniHandleOwnership.DoNotTransfer);
			__this.Id = id;
		}

		/// <summary>
		/// Nullable because the Java getter can return null. The setter passes the boxed Long
		/// through unchanged.
		/// </summary>
		public virtual unsafe global::Java.Lang.Long? Id {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getId' and count(parameter)=0]"
			[Register ("getId", "()Ljava/lang/Long;", "GetGetIdHandler")]
			get {
				// Lazy lookup against class_ref. Later reads reuse the cached ID.
				if (id_getId == IntPtr.Zero)
					id_getId = JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/Long;");
				try {

					// For an exact LeaderboardView a virtual call is safe. For a subclass, the
					// else branch calls the base implementation nonvirtually and looks up the
					// method ID on ThresholdClass at every call. TransferLocalRef lets the
					// returned wrapper take over the result's local reference.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallObjectMethod  (Handle, id_getId), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setId' and count(parameter)=1 and parameter[1][@type='java.lang.Long']]"
			[Register ("setId", "(Ljava/lang/Long;)V", "GetSetId_Ljava_lang_Long_Handler")]
			set {
				// Setter counterpart of the lazy ID lookup above, using a separate cached field
				// because the signature differs.
				if (id_setId_Ljava_lang_Long_ == IntPtr.Zero)
					id_setId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setId", "(Ljava/lang/Long;)V");
				try {
					// The boxed Long is passed as an object reference in a single JValue slot,
					// matching "(Ljava/lang/Long;)V".
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					// Same dispatch rule as the getter: a virtual call when the types match,
					// otherwise a nonvirtual call against ThresholdClass, so a managed override
					// does not recurse into itself.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setId_Ljava_lang_Long_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setId", "(Ljava/lang/Long;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for getLatestVersion and setLatestVersion, resolved lazily like the Id pair.
		/// </summary>
		static IntPtr id_getLatestVersion;
		static IntPtr id_setLatestVersion_Ljava_lang_Integer_;

		static Delegate? cb_getLatestVersion;
		/// <summary>
		/// Returns the callback delegate that lets Java invoke a managed override of LatestVersion,
		/// creating it only on the first call.
		/// </summary>
		static Delegate GetGetLatestVersionHandler ()
		{
			if (cb_getLatestVersion == null)
				cb_getLatestVersion = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetLatestVersion));
			return cb_getLatestVersion;
		}

		/// <summary>
		/// Wraps the Java object without taking ownership, reads LatestVersion through the managed
		/// property, and hands Java a new local reference.
		/// </summary>
		static IntPtr n_GetLatestVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LatestVersion);
		}

		static Delegate? cb_setLatestVersion_Ljava_lang_Integer_;
		static Delegate GetSetLatestVersion_Ljava_lang_Integer_Handler ()
		{
			if (cb_setLatestVersion_Ljava_lang_Integer_ == null)
				cb_setLatestVersion_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetLatestVersion_Ljava_lang_Integer_));
			return cb_setLatestVersion_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Wraps the incoming Integer with DoNotTransfer, since Java still owns that reference,
		/// then assigns it through the managed LatestVersion property.
		/// </summary>
		static void n_SetLatestVersion_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_latestVersion)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var latestVersion = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_latestVersion, JniHandleOwnership.DoNotTransfer);
			__this.LatestVersion = latestVersion;
		}

		/// <summary>
		/// Boxed Integer round-trip with the same lazy-ID and dispatch pattern as Id. Null values
		/// pass through as null object references.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? LatestVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getLatestVersion' and count(parameter)=0]"
			[Register ("getLatestVersion", "()Ljava/lang/Integer;", "GetGetLatestVersionHandler")]
			get {
				if (id_getLatestVersion == IntPtr.Zero)
					id_getLatestVersion = JNIEnv.GetMethodID (class_ref, "getLatestVersion", "()Ljava/lang/Integer;");
				try {

					// Virtual call for an exact LeaderboardView, nonvirtual base call for
					// subclasses. The wrapper takes ownership of the returned local reference.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getLatestVersion), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLatestVersion", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setLatestVersion' and count(parameter)=1 and parameter[1][@type='java.lang.Integer']]"
			[Register ("setLatestVersion", "(Ljava/lang/Integer;)V", "GetSetLatestVersion_Ljava_lang_Integer_Handler")]
			set {
				// Separate cached ID for the setter signature "(Ljava/lang/Integer;)V".
				if (id_setLatestVersion_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setLatestVersion_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setLatestVersion", "(Ljava/lang/Integer;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setLatestVersion_Ljava_lang_Integer_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLatestVersion", "(Ljava/lang/Integer;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for the string property LeaderboardKey, one per accessor signature.
		/// </summary>
		static IntPtr id_getLeaderboardKey;
		static IntPtr id_setLeaderboardKey_Ljava_lang_String_;

		static Delegate? cb_getLeaderboardKey;
		static Delegate GetGetLeaderboardKeyHandler ()
		{
			if (cb_getLeaderboardKey == null)
				cb_getLeaderboardKey = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetLeaderboardKey));
			return cb_getLeaderboardKey;
		}

		/// <summary>
		/// Java-to-managed getter for the string property. Unlike the boxed properties, the managed
		/// string has to be turned into a fresh Java string before it is returned.
		/// </summary>
		static IntPtr n_GetLeaderboardKey (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a Java string local reference from the managed value, and that
			// reference becomes the method's return value.
			return JNIEnv.NewString (__this.LeaderboardKey);
		}

		static Delegate? cb_setLeaderboardKey_Ljava_lang_String_;
		static Delegate GetSetLeaderboardKey_Ljava_lang_String_Handler ()
		{
			if (cb_setLeaderboardKey_Ljava_lang_String_ == null)
				cb_setLeaderboardKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetLeaderboardKey_Ljava_lang_String_));
			return cb_setLeaderboardKey_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed setter. GetString copies the Java string into a managed string without
		/// taking ownership of the caller's reference, then assigns it through the property.
		/// </summary>
		static void n_SetLeaderboardKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_leaderboardKey)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var leaderboardKey = JNIEnv.GetString (native_leaderboardKey, JniHandleOwnership.DoNotTransfer);
			__this.LeaderboardKey = leaderboardKey;
		}

		/// <summary>
		/// String-valued counterpart of the boxed properties. Values are copied across as new Java
		/// or managed strings, not shared wrappers.
		/// </summary>
		public virtual unsafe string? LeaderboardKey {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getLeaderboardKey' and count(parameter)=0]"
			[Register ("getLeaderboardKey", "()Ljava/lang/String;", "GetGetLeaderboardKeyHandler")]
			get {
				if (id_getLeaderboardKey == IntPtr.Zero)
					id_getLeaderboardKey = JNIEnv.GetMethodID (class_ref, "getLeaderboardKey", "()Ljava/lang/String;");
				try {

					// GetString with TransferLocalRef converts the returned Java string to a
					// managed string and releases the local reference.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLeaderboardKey), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLeaderboardKey", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setLeaderboardKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setLeaderboardKey", "(Ljava/lang/String;)V", "GetSetLeaderboardKey_Ljava_lang_String_Handler")]
			set {
				if (id_setLeaderboardKey_Ljava_lang_String_ == IntPtr.Zero)
					id_setLeaderboardKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setLeaderboardKey", "(Ljava/lang/String;)V");
				// The managed value is copied into a temporary Java string before the call,
				// because Java methods take only Java references.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setLeaderboardKey_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLeaderboardKey", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the temporary Java string after the setter call, including when the
					// call throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Method IDs for getQAdjacent and setQAdjacent, each filled on the first use of its
		/// accessor.
		/// </summary>
		static IntPtr id_getQAdjacent;
		static IntPtr id_setQAdjacent_Ljava_lang_Integer_;

		static Delegate? cb_getQAdjacent;
		/// <summary>
		/// Lazily creates and caches the delegate that lets Java call a managed override of the
		/// QAdjacent getter.
		/// </summary>
		static Delegate GetGetQAdjacentHandler ()
		{
			if (cb_getQAdjacent == null)
				cb_getQAdjacent = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQAdjacent));
			return cb_getQAdjacent;
		}

		/// <summary>
		/// Entry for Java calling getQAdjacent on a managed counterpart. It returns the override's
		/// value as a new local reference.
		/// </summary>
		static IntPtr n_GetQAdjacent (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.QAdjacent);
		}

		static Delegate? cb_setQAdjacent_Ljava_lang_Integer_;
		static Delegate GetSetQAdjacent_Ljava_lang_Integer_Handler ()
		{
			if (cb_setQAdjacent_Ljava_lang_Integer_ == null)
				cb_setQAdjacent_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQAdjacent_Ljava_lang_Integer_));
			return cb_setQAdjacent_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Entry for Java calling setQAdjacent. It wraps the incoming Integer without taking
		/// ownership and assigns it through the property.
		/// </summary>
		static void n_SetQAdjacent_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qAdjacent)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qAdjacent = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_qAdjacent, JniHandleOwnership.DoNotTransfer);
			__this.QAdjacent = qAdjacent;
		}

		/// <summary>
		/// Nullable boxed Integer, passed to and from Java with the same dispatch rule as the other
		/// boxed properties.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? QAdjacent {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQAdjacent' and count(parameter)=0]"
			[Register ("getQAdjacent", "()Ljava/lang/Integer;", "GetGetQAdjacentHandler")]
			get {
				// Resolves getQAdjacent once, against the class itself.
				if (id_getQAdjacent == IntPtr.Zero)
					id_getQAdjacent = JNIEnv.GetMethodID (class_ref, "getQAdjacent", "()Ljava/lang/Integer;");
				try {

					// Selects a virtual or a nonvirtual call by comparing the runtime type with
					// ThresholdType.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getQAdjacent), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQAdjacent", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQAdjacent' and count(parameter)=1 and parameter[1][@type='java.lang.Integer']]"
			[Register ("setQAdjacent", "(Ljava/lang/Integer;)V", "GetSetQAdjacent_Ljava_lang_Integer_Handler")]
			set {
				// Resolves setQAdjacent once. A single JValue slot then carries the boxed value.
				if (id_setQAdjacent_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setQAdjacent_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setQAdjacent", "(Ljava/lang/Integer;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQAdjacent_Ljava_lang_Integer_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQAdjacent", "(Ljava/lang/Integer;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for the Boolean property QIsFriends.
		/// </summary>
		static IntPtr id_getQIsFriends;
		static IntPtr id_setQIsFriends_Ljava_lang_Boolean_;

		static Delegate? cb_getQIsFriends;
		/// <summary>
		/// Creates the getter callback delegate on the first call and returns the cached one after
		/// that.
		/// </summary>
		static Delegate GetGetQIsFriendsHandler ()
		{
			if (cb_getQIsFriends == null)
				cb_getQIsFriends = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQIsFriends));
			return cb_getQIsFriends;
		}

		static IntPtr n_GetQIsFriends (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands the managed Boolean wrapper back to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.QIsFriends);
		}

		static Delegate? cb_setQIsFriends_Ljava_lang_Boolean_;
		static Delegate GetSetQIsFriends_Ljava_lang_Boolean_Handler ()
		{
			if (cb_setQIsFriends_Ljava_lang_Boolean_ == null)
				cb_setQIsFriends_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQIsFriends_Ljava_lang_Boolean_));
			return cb_setQIsFriends_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Wraps the incoming Java Boolean with DoNotTransfer and stores it through the property,
		/// so an override receives it.
		/// </summary>
		static void n_SetQIsFriends_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qIsFriends)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qIsFriends = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_qIsFriends, JniHandleOwnership.DoNotTransfer);
			__this.QIsFriends = qIsFriends;
		}

		/// <summary>
		/// Boxed java.lang.Boolean rather than bool, so a null from Java can be represented. The
		/// property is nullable for that reason.
		/// </summary>
		public virtual unsafe global::Java.Lang.Boolean? QIsFriends {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQIsFriends' and count(parameter)=0]"
			[Register ("getQIsFriends", "()Ljava/lang/Boolean;", "GetGetQIsFriendsHandler")]
			get {
				if (id_getQIsFriends == IntPtr.Zero)
					id_getQIsFriends = JNIEnv.GetMethodID (class_ref, "getQIsFriends", "()Ljava/lang/Boolean;");
				try {

					// Virtual call for an exact LeaderboardView, nonvirtual base call for a
					// subclass. The returned local reference is owned by the new wrapper.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallObjectMethod  (Handle, id_getQIsFriends), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQIsFriends", "()Ljava/lang/Boolean;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQIsFriends' and count(parameter)=1 and parameter[1][@type='java.lang.Boolean']]"
			[Register ("setQIsFriends", "(Ljava/lang/Boolean;)V", "GetSetQIsFriends_Ljava_lang_Boolean_Handler")]
			set {
				// Resolves the setter ID lazily, then passes the Boolean object as the single
				// argument.
				if (id_setQIsFriends_Ljava_lang_Boolean_ == IntPtr.Zero)
					id_setQIsFriends_Ljava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "setQIsFriends", "(Ljava/lang/Boolean;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQIsFriends_Ljava_lang_Boolean_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQIsFriends", "(Ljava/lang/Boolean;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for the QPage property.
		/// </summary>
		static IntPtr id_getQPage;
		static IntPtr id_setQPage_Ljava_lang_Integer_;

		static Delegate? cb_getQPage;
		/// <summary>
		/// Lazily builds the callback that Java uses to reach a managed QPage getter override.
		/// </summary>
		static Delegate GetGetQPageHandler ()
		{
			if (cb_getQPage == null)
				cb_getQPage = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQPage));
			return cb_getQPage;
		}

		/// <summary>
		/// Returns the managed QPage value to Java as a local reference.
		/// </summary>
		static IntPtr n_GetQPage (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.QPage);
		}

		static Delegate? cb_setQPage_Ljava_lang_Integer_;
		static Delegate GetSetQPage_Ljava_lang_Integer_Handler ()
		{
			if (cb_setQPage_Ljava_lang_Integer_ == null)
				cb_setQPage_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQPage_Ljava_lang_Integer_));
			return cb_setQPage_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Assigns the Java-supplied Integer to QPage without taking ownership of its reference.
		/// </summary>
		static void n_SetQPage_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qPage)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qPage = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_qPage, JniHandleOwnership.DoNotTransfer);
			__this.QPage = qPage;
		}

		/// <summary>
		/// Nullable boxed Integer following the shared get/set dispatch pattern.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? QPage {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQPage' and count(parameter)=0]"
			[Register ("getQPage", "()Ljava/lang/Integer;", "GetGetQPageHandler")]
			get {
				if (id_getQPage == IntPtr.Zero)
					id_getQPage = JNIEnv.GetMethodID (class_ref, "getQPage", "()Ljava/lang/Integer;");
				try {

					// Chooses between a virtual call and a nonvirtual base call in the same way as
					// every other accessor in this class.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getQPage), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQPage", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQPage' and count(parameter)=1 and parameter[1][@type='java.lang.Integer']]"
			[Register ("setQPage", "(Ljava/lang/Integer;)V", "GetSetQPage_Ljava_lang_Integer_Handler")]
			set {
				// Resolves setQPage once. Later writes reuse the ID.
				if (id_setQPage_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setQPage_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setQPage", "(Ljava/lang/Integer;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQPage_Ljava_lang_Integer_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQPage", "(Ljava/lang/Integer;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for the QPageSize property.
		/// </summary>
		static IntPtr id_getQPageSize;
		static IntPtr id_setQPageSize_Ljava_lang_Integer_;

		static Delegate? cb_getQPageSize;
		/// <summary>
		/// Returns the cached getter callback delegate for QPageSize, creating it on the first
		/// request.
		/// </summary>
		static Delegate GetGetQPageSizeHandler ()
		{
			if (cb_getQPageSize == null)
				cb_getQPageSize = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQPageSize));
			return cb_getQPageSize;
		}

		/// <summary>
		/// Reads QPageSize through the managed property and returns it to Java as a local
		/// reference.
		/// </summary>
		static IntPtr n_GetQPageSize (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.QPageSize);
		}

		static Delegate? cb_setQPageSize_Ljava_lang_Integer_;
		static Delegate GetSetQPageSize_Ljava_lang_Integer_Handler ()
		{
			if (cb_setQPageSize_Ljava_lang_Integer_ == null)
				cb_setQPageSize_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQPageSize_Ljava_lang_Integer_));
			return cb_setQPageSize_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Wraps the incoming Integer without taking ownership and stores it through QPageSize.
		/// </summary>
		static void n_SetQPageSize_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qPageSize)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qPageSize = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_qPageSize, JniHandleOwnership.DoNotTransfer);
			__this.QPageSize = qPageSize;
		}

		/// <summary>
		/// Nullable boxed Integer with the same marshalling as QPage.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? QPageSize {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQPageSize' and count(parameter)=0]"
			[Register ("getQPageSize", "()Ljava/lang/Integer;", "GetGetQPageSizeHandler")]
			get {
				if (id_getQPageSize == IntPtr.Zero)
					id_getQPageSize = JNIEnv.GetMethodID (class_ref, "getQPageSize", "()Ljava/lang/Integer;");
				try {

					// Same type comparison as elsewhere, so subclasses reach the Java base
					// implementation directly.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getQPageSize), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQPageSize", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQPageSize' and count(parameter)=1 and parameter[1][@type='java.lang.Integer']]"
			[Register ("setQPageSize", "(Ljava/lang/Integer;)V", "GetSetQPageSize_Ljava_lang_Integer_Handler")]
			set {
				// Lazy setter ID lookup. The boxed value goes in the only JValue slot.
				if (id_setQPageSize_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setQPageSize_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setQPageSize", "(Ljava/lang/Integer;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQPageSize_Ljava_lang_Integer_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQPageSize", "(Ljava/lang/Integer;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for the QScore property.
		/// </summary>
		static IntPtr id_getQScore;
		static IntPtr id_setQScore_Ljava_lang_Integer_;

		static Delegate? cb_getQScore;
		/// <summary>
		/// Lazily creates the callback delegate for Java calls to a managed QScore getter.
		/// </summary>
		static Delegate GetGetQScoreHandler ()
		{
			if (cb_getQScore == null)
				cb_getQScore = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQScore));
			return cb_getQScore;
		}

		/// <summary>
		/// Returns the managed QScore value to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetQScore (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.QScore);
		}

		static Delegate? cb_setQScore_Ljava_lang_Integer_;
		static Delegate GetSetQScore_Ljava_lang_Integer_Handler ()
		{
			if (cb_setQScore_Ljava_lang_Integer_ == null)
				cb_setQScore_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQScore_Ljava_lang_Integer_));
			return cb_setQScore_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Wraps the incoming Integer with DoNotTransfer and assigns it through QScore.
		/// </summary>
		static void n_SetQScore_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qScore)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qScore = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_qScore, JniHandleOwnership.DoNotTransfer);
			__this.QScore = qScore;
		}

		/// <summary>
		/// Nullable boxed Integer, marshalled the same way as the other Integer properties.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? QScore {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQScore' and count(parameter)=0]"
			[Register ("getQScore", "()Ljava/lang/Integer;", "GetGetQScoreHandler")]
			get {
				if (id_getQScore == IntPtr.Zero)
					id_getQScore = JNIEnv.GetMethodID (class_ref, "getQScore", "()Ljava/lang/Integer;");
				try {

					// Virtual call for this exact type, otherwise a nonvirtual call against
					// ThresholdClass.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getQScore), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQScore", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQScore' and count(parameter)=1 and parameter[1][@type='java.lang.Integer']]"
			[Register ("setQScore", "(Ljava/lang/Integer;)V", "GetSetQScore_Ljava_lang_Integer_Handler")]
			set {
				// Resolves setQScore once and passes the boxed value as its only argument.
				if (id_setQScore_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setQScore_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setQScore", "(Ljava/lang/Integer;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQScore_Ljava_lang_Integer_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQScore", "(Ljava/lang/Integer;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method IDs for the string property QUserUuid.
		/// </summary>
		static IntPtr id_getQUserUuid;
		static IntPtr id_setQUserUuid_Ljava_lang_String_;

		static Delegate? cb_getQUserUuid;
		/// <summary>
		/// Lazily creates the callback delegate through which Java reaches a managed QUserUuid
		/// getter.
		/// </summary>
		static Delegate GetGetQUserUuidHandler ()
		{
			if (cb_getQUserUuid == null)
				cb_getQUserUuid = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQUserUuid));
			return cb_getQUserUuid;
		}

		static IntPtr n_GetQUserUuid (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the managed string into a new Java string, which Java receives as the return
			// value.
			return JNIEnv.NewString (__this.QUserUuid);
		}

		static Delegate? cb_setQUserUuid_Ljava_lang_String_;
		static Delegate GetSetQUserUuid_Ljava_lang_String_Handler ()
		{
			if (cb_setQUserUuid_Ljava_lang_String_ == null)
				cb_setQUserUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQUserUuid_Ljava_lang_String_));
			return cb_setQUserUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string argument into a managed string, leaving the caller's reference
		/// alone, and assigns it through the property.
		/// </summary>
		static void n_SetQUserUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qUserUuid)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qUserUuid = JNIEnv.GetString (native_qUserUuid, JniHandleOwnership.DoNotTransfer);
			__this.QUserUuid = qUserUuid;
		}

		/// <summary>
		/// String property with the same copy-in, copy-out handling as LeaderboardKey.
		/// </summary>
		public virtual unsafe string? QUserUuid {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQUserUuid' and count(parameter)=0]"
			[Register ("getQUserUuid", "()Ljava/lang/String;", "GetGetQUserUuidHandler")]
			get {
				if (id_getQUserUuid == IntPtr.Zero)
					id_getQUserUuid = JNIEnv.GetMethodID (class_ref, "getQUserUuid", "()Ljava/lang/String;");
				try {

					// The returned Java string is converted to managed text and its local
					// reference released in one step, through TransferLocalRef.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getQUserUuid), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQUserUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQUserUuid' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setQUserUuid", "(Ljava/lang/String;)V", "GetSetQUserUuid_Ljava_lang_String_Handler")]
			set {
				if (id_setQUserUuid_Ljava_lang_String_ == IntPtr.Zero)
					id_setQUserUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setQUserUuid", "(Ljava/lang/String;)V");
				// Creates a temporary Java string for the setter argument. The finally block below
				// releases it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQUserUuid_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQUserUuid", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the temporary Java string, whether the call succeeded or threw.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Method IDs for the QVersion property.
		/// </summary>
		static IntPtr id_getQVersion;
		static IntPtr id_setQVersion_Ljava_lang_Integer_;

		static Delegate? cb_getQVersion;
		/// <summary>
		/// Creates the getter callback delegate for QVersion on the first call and returns the
		/// cached one after that.
		/// </summary>
		static Delegate GetGetQVersionHandler ()
		{
			if (cb_getQVersion == null)
				cb_getQVersion = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetQVersion));
			return cb_getQVersion;
		}

		/// <summary>
		/// Returns the managed QVersion value to Java as a local reference.
		/// </summary>
		static IntPtr n_GetQVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.QVersion);
		}

		static Delegate? cb_setQVersion_Ljava_lang_Integer_;
		static Delegate GetSetQVersion_Ljava_lang_Integer_Handler ()
		{
			if (cb_setQVersion_Ljava_lang_Integer_ == null)
				cb_setQVersion_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetQVersion_Ljava_lang_Integer_));
			return cb_setQVersion_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Wraps the incoming Integer without taking ownership and stores it through QVersion.
		/// </summary>
		static void n_SetQVersion_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_qVersion)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var qVersion = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_qVersion, JniHandleOwnership.DoNotTransfer);
			__this.QVersion = qVersion;
		}

		/// <summary>
		/// Nullable boxed Integer, following the same dispatch and ownership rules as the other
		/// Integer properties.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer? QVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getQVersion' and count(parameter)=0]"
			[Register ("getQVersion", "()Ljava/lang/Integer;", "GetGetQVersionHandler")]
			get {
				if (id_getQVersion == IntPtr.Zero)
					id_getQVersion = JNIEnv.GetMethodID (class_ref, "getQVersion", "()Ljava/lang/Integer;");
				try {

					// Picks a virtual or a nonvirtual call by comparing the runtime type with
					// ThresholdType.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getQVersion), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getQVersion", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='setQVersion' and count(parameter)=1 and parameter[1][@type='java.lang.Integer']]"
			[Register ("setQVersion", "(Ljava/lang/Integer;)V", "GetSetQVersion_Ljava_lang_Integer_Handler")]
			set {
				// Resolves setQVersion once. The boxed value is the single argument.
				if (id_setQVersion_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setQVersion_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setQVersion", "(Ljava/lang/Integer;)V");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setQVersion_Ljava_lang_Integer_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setQVersion", "(Ljava/lang/Integer;)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Method ID for getScoreList, the only accessor of this read-only property.
		/// </summary>
		static IntPtr id_getScoreList;

		static Delegate? cb_getScoreList;
		/// <summary>
		/// Lazily creates the callback delegate through which Java reaches a managed ScoreList
		/// getter override.
		/// </summary>
		static Delegate GetGetScoreListHandler ()
		{
			if (cb_getScoreList == null)
				cb_getScoreList = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetScoreList));
			return cb_getScoreList;
		}

		/// <summary>
		/// Java-to-managed entry for getScoreList. It reads the managed list and converts it back
		/// to a Java list handle.
		/// </summary>
		static IntPtr n_GetScoreList (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaList.ToLocalJniHandle turns the managed IList of Score into a local reference to
			// a java.util.List that Java can use as the return value.
			return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Score>.ToLocalJniHandle (__this.ScoreList);
		}

		/// <summary>
		/// Get-only. It exposes the Java list as an IList of Score, so reads and any changes go
		/// through the Java list object.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Internal.Dao.Score> ScoreList {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='getScoreList' and count(parameter)=0]"
			[Register ("getScoreList", "()Ljava/util/List;", "GetGetScoreListHandler")]
			get {
				if (id_getScoreList == IntPtr.Zero)
					id_getScoreList = JNIEnv.GetMethodID (class_ref, "getScoreList", "()Ljava/util/List;");
				try {

					// JavaList.FromJniHandle wraps the returned java.util.List and takes ownership
					// of its local reference through TransferLocalRef. Elements are typed as Score
					// on the managed side.
					if (GetType () == ThresholdType)
						return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Score>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getScoreList), JniHandleOwnership.TransferLocalRef);
					else
						return global::Android.Runtime.JavaList<global::CO.Valmelia.Sdk.Internal.Dao.Score>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getScoreList", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Callback delegate for Java calls to a managed Delete override, created by the handler
		/// below on its first call.
		/// </summary>
		static Delegate? cb_delete;
		static Delegate GetDeleteHandler ()
		{
			if (cb_delete == null)
				cb_delete = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Delete));
			return cb_delete;
		}

		/// <summary>
		/// Wraps the Java object without taking ownership and calls the managed Delete, so a
		/// subclass override runs.
		/// </summary>
		static void n_Delete (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Delete ();
		}

		/// <summary>
		/// Method ID of the parameterless Java delete, cached after the first call.
		/// </summary>
		static IntPtr id_delete;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='delete' and count(parameter)=0]"
		[Register ("delete", "()V", "GetDeleteHandler")]
		public virtual unsafe void Delete ()
		{
			// Resolved against class_ref once. Later calls reuse it.
			if (id_delete == IntPtr.Zero)
				id_delete = JNIEnv.GetMethodID (class_ref, "delete", "()V");
			try {
				// No arguments and no result. An exact LeaderboardView calls Java virtually, while
				// a subclass calls the Java base implementation nonvirtually, so an override that
				// calls the base does not loop back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_delete);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "delete", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for a managed Refresh override, created once and then reused.
		/// </summary>
		static Delegate? cb_refresh;
		static Delegate GetRefreshHandler ()
		{
			if (cb_refresh == null)
				cb_refresh = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Refresh));
			return cb_refresh;
		}

		/// <summary>
		/// Entry for Java calling refresh on a managed counterpart. It wraps the object without
		/// taking ownership and calls Refresh.
		/// </summary>
		static void n_Refresh (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Refresh ();
		}

		/// <summary>
		/// Method ID of the parameterless Java refresh, cached after the first call.
		/// </summary>
		static IntPtr id_refresh;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='refresh' and count(parameter)=0]"
		[Register ("refresh", "()V", "GetRefreshHandler")]
		public virtual unsafe void Refresh ()
		{
			if (id_refresh == IntPtr.Zero)
				id_refresh = JNIEnv.GetMethodID (class_ref, "refresh", "()V");
			try {
				// Virtual call when the runtime type is exactly LeaderboardView, otherwise a
				// nonvirtual call against ThresholdClass.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_refresh);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "refresh", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for a managed ResetScoreList override, created on the first request.
		/// </summary>
		static Delegate? cb_resetScoreList;
		static Delegate GetResetScoreListHandler ()
		{
			if (cb_resetScoreList == null)
				cb_resetScoreList = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_ResetScoreList));
			return cb_resetScoreList;
		}

		/// <summary>
		/// Forwards a Java resetScoreList call on a managed counterpart to the managed
		/// ResetScoreList method.
		/// </summary>
		static void n_ResetScoreList (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ResetScoreList ();
		}

		/// <summary>
		/// Method ID of the parameterless Java resetScoreList, cached after the first call.
		/// </summary>
		static IntPtr id_resetScoreList;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='resetScoreList' and count(parameter)=0]"
		[Register ("resetScoreList", "()V", "GetResetScoreListHandler")]
		public virtual unsafe void ResetScoreList ()
		{
			if (id_resetScoreList == IntPtr.Zero)
				id_resetScoreList = JNIEnv.GetMethodID (class_ref, "resetScoreList", "()V");
			try {
				// Same dispatch rule as the other void methods: virtual for this exact type,
				// nonvirtual base call for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_resetScoreList);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "resetScoreList", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Callback delegate for a managed Update override, created once by the handler method.
		/// </summary>
		static Delegate? cb_update;
		static Delegate GetUpdateHandler ()
		{
			if (cb_update == null)
				cb_update = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_Update));
			return cb_update;
		}

		/// <summary>
		/// Forwards a Java update call on a managed counterpart to the managed Update method.
		/// </summary>
		static void n_Update (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.LeaderboardView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Update ();
		}

		/// <summary>
		/// Method ID of the parameterless Java update, cached after the first call.
		/// </summary>
		static IntPtr id_update;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.internal.dao']/class[@name='LeaderboardView']/method[@name='update' and count(parameter)=0]"
		[Register ("update", "()V", "GetUpdateHandler")]
		public virtual unsafe void Update ()
		{
			if (id_update == IntPtr.Zero)
				id_update = JNIEnv.GetMethodID (class_ref, "update", "()V");
			try {
				// A virtual call when GetType() matches ThresholdType, otherwise a nonvirtual call
				// whose method ID is looked up on ThresholdClass at each call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_update);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "update", "()V"));
			} finally {
			}
		}
	}
}
