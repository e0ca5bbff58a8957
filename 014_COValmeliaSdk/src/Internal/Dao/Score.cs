/*
 * Exposes a Java score record to managed code through JNI, with an id, user identifier, display
 * name, profile image URL, score, position and leaderboard view id, plus a setter for a User. Each
 * constructor, property and method looks up the Java class reference and a method ID once, caches
 * them in static fields, then calls the matching Java constructor, getter or setter on the object
 * behind Handle. Strings cross as new Java local references that are deleted after the call, and
 * returned references are wrapped with ownership passed to the wrapper. The Get...Handler methods
 * and n_ callbacks carry calls the other way, so Java code can reach managed overrides in
 * subclasses. Each call uses virtual dispatch for an exact Score and nonvirtual dispatch on the
 * Score Java class for subclasses.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk.Internal.Dao {
	/// <summary>
	/// Binds this managed type to the existing Java class named in the attribute.
	/// DoNotGenerateAcw=true means no Java wrapper class is produced for Score itself; managed
	/// subclasses still get their own Java types, and those reach managed overrides through the
	/// handler methods below.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("co/valmelia/sdk/internal/dao/Score", DoNotGenerateAcw=true)]
	public class Score : global::Java.Lang.Object, global::Java.IO.ISerializable {
		/// <summary>
		/// Holds the Java class reference once FindClass has filled it. It stays IntPtr.Zero until
		/// class_ref is first read. The new modifier hides the base class member of the same name,
		/// so Score keeps a lookup of its own.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Passing the field by ref lets FindClass do the lookup only while the field is
				// zero and store the result. Every later read returns the cached reference with no
				// new lookup.
				return Android.Runtime.JNIEnv.FindClass ("co/valmelia/sdk/internal/dao/Score", ref java_class_handle);
			}
		}

		/// <summary>
		/// This Java class is the target of every nonvirtual call below. It is Score's own class
		/// even when the managed object is a subclass, so base behaviour is reached directly.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each member compares GetType() against this. On a match it uses a plain virtual JNI
		/// call; otherwise it takes the nonvirtual branch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (Score); }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists. transfer
		/// says whether the wrapper takes over javaReference or leaves it with the caller.
		/// </summary>
		protected Score (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java no-argument constructor. It stays zero until the first exact Score
		/// is built this way, and then serves every later one.
		/// </summary>
		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public unsafe Score () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java object is already attached to this wrapper. Making a
			// second one would leave two Java objects for one managed instance, so the constructor
			// returns early.
			if (Handle != IntPtr.Zero)
				return;
			try {
						// For a managed subclass, the Java object must be made from the subclass's
						// own Java type so its overrides can be reached. Using id_ctor on
						// class_ref would build a plain Score instead.
						if (GetType () != typeof (Score)) {
					// TransferLocalRef hands the local reference from StartCreateInstance to the
					// wrapper, which then owns it. The reference must not be deleted here as well.
					SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
					// The handle is set before the Java constructor runs. This way, callbacks made
					// from inside that constructor already find this managed instance.
					Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;}
				// The method ID is looked up lazily against class_ref and cached. Later
				// exact-Score constructions skip the lookup.
				if (id_ctor == IntPtr.Zero)
								id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
						SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
				Android.Runtime.JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
					} finally {
					}
		}

		/// <summary>
		/// Method ID of the Java constructor that takes a single Long id. It is filled the same
		/// lazy way as id_ctor.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_Long_;
		[Register (".ctor", "(Ljava/lang/Long;)V", "")]
		public unsafe Score (global::Java.Lang.Long id) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early return as the no-argument constructor: an attached handle means the Java
			// side already exists.
			if (Handle != IntPtr.Zero)
				return;
			try {
						// Stack-allocated argument buffer with one slot per Java parameter. It
						// lives only until this constructor returns, which is long enough because
						// both JNI calls finish inside the try.
						JValue* __args = stackalloc JValue [1];
				// The JValue holds the JNI reference behind id, so the Java constructor receives
				// that same Long object.
				__args [0] = new JValue (id);
						// Same split as before: subclasses are created from their own type using
						// the signature string, exact Scores from the cached method ID.
						if (GetType () != typeof (Score)) {
					SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;)V", __args), JniHandleOwnership.TransferLocalRef);
					Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;)V", __args);
					return;}
				if (id_ctor_Ljava_lang_Long_ == IntPtr.Zero)
								id_ctor_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;)V");
						SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_, __args), JniHandleOwnership.TransferLocalRef);
				Android.Runtime.JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_, __args);
					} finally {
					}
		}

		/// <summary>
		/// Method ID of the seven-argument Java constructor. It is cached once and then reused by
		/// every exact Score built with full field values.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Long_;
		[Register (".ctor", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Long;)V", "")]
		public unsafe Score (global::Java.Lang.Long id, string userUuid, string userDisplayName, string userProfileImageUrl, global::Java.Lang.Integer score, global::Java.Lang.Integer position, global::Java.Lang.Long leaderboardViewId) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An attached handle means the Java peer exists. Returning here also skips creating
			// the three strings, so nothing needs cleaning up.
			if (Handle != IntPtr.Zero)
				return;
			// The three managed strings are turned into Java string local references before the
			// try. The finally block then deletes every one of them, including when construction
			// throws.
			IntPtr native_userUuid = JNIEnv.NewString (userUuid);
			IntPtr native_userDisplayName = JNIEnv.NewString (userDisplayName);
			IntPtr native_userProfileImageUrl = JNIEnv.NewString (userProfileImageUrl);
			try {
						// The seven slots must follow the Java signature order exactly: Long,
						// String, String, String, Integer, Integer, Long. Swapping two same-typed
						// slots, such as the two Integer values score and position, would compile
						// and silently store the values in the wrong fields.
						JValue* __args = stackalloc JValue [7];
				__args [0] = new JValue (id);
				// String slots carry the native references made above, not the managed strings.
				// JNI can only pass Java objects.
				__args [1] = new JValue (native_userUuid);
				__args [2] = new JValue (native_userDisplayName);
				__args [3] = new JValue (native_userProfileImageUrl);
				// The boxed Integer and Long arguments go across as their existing Java object
				// references, so no conversion or cleanup is needed for them.
				__args [4] = new JValue (score);
				__args [5] = new JValue (position);
				__args [6] = new JValue (leaderboardViewId);
				// Subclasses are created through their own type with the full signature string.
				// Exact Score instances use the cached method ID.
				if (GetType () != typeof (Score)) {
					SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Long;)V", __args), JniHandleOwnership.TransferLocalRef);
					Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Long;)V", __args);
					return;}
				if (id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Long_ == IntPtr.Zero)
								id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/Long;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;Ljava/lang/Long;)V");
						SetHandle (Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Long_, __args), JniHandleOwnership.TransferLocalRef);
				Android.Runtime.JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_Long_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Integer_Ljava_lang_Integer_Ljava_lang_Long_, __args);
			} finally {
				// Deleting the string local references after the Java constructor returns keeps
				// them from piling up in the current JNI frame. Repeated constructions on one
				// thread would otherwise exhaust the local reference table.
				JNIEnv.DeleteLocalRef (native_userUuid);
				JNIEnv.DeleteLocalRef (native_userDisplayName);
				JNIEnv.DeleteLocalRef (native_userProfileImageUrl);
					}
		}

#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on getId. The runtime calls it while registering native
		/// methods for a Java subclass, and cb_getId makes sure the delegate is built only once.
		/// </summary>
		static Delegate GetGetIdHandler ()
		{
			if (cb_getId == null)
				cb_getId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetId);
			return cb_getId;
		}

		/// <summary>
		/// Java lands here when it calls getId on an object whose Java class belongs to a managed
		/// subclass. The managed Id property then decides the result, including any override.
		/// </summary>
		static IntPtr n_GetId (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because native__this belongs to the Java caller's frame. The
			// wrapper must not delete it.
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed Long is handed back as a new local JNI reference, which the Java caller
			// receives as the method's return value.
			return JNIEnv.ToLocalJniHandle (__this.Id);
		}
#pragma warning restore 0169

		/// <summary>
		/// Builds and caches the delegate that carries Java setId calls into managed code. The
		/// Register attribute on the Id setter names this method.
		/// </summary>
		static Delegate GetSetId_Ljava_lang_Long_Handler ()
		{
			if (cb_setId_Ljava_lang_Long_ == null)
				cb_setId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetId_Ljava_lang_Long_);
			return cb_setId_Ljava_lang_Long_;
		}

		/// <summary>
		/// Entry point for Java setId calls on managed subclass instances. Both incoming references
		/// are borrowed from the Java caller.
		/// </summary>
		static void n_SetId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_id)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming Long is wrapped without taking ownership, because the Java caller still
			// owns native_id.
			global::Java.Lang.Long id = global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (native_id, JniHandleOwnership.DoNotTransfer);
			// Assigning through the virtual property means a managed override of the setter runs,
			// not only the base Java method.
			__this.Id = id;
		}

		/// <summary>
		/// Read and write go straight to the Java getter and setter. The value is never stored in
		/// this managed object, so every read reflects the Java object's current state.
		/// </summary>
		public virtual unsafe global::Java.Lang.Long Id {
			[Register ("getId", "()Ljava/lang/Long;", "GetGetIdHandler")]
			get  {
				// The method ID is resolved against class_ref on first use and cached in id_getId
				// for all later reads.
				if (id_getId == IntPtr.Zero)
					id_getId = JNIEnv.GetMethodID (class_ref, "getId", "()Ljava/lang/Long;");
				// For an exact Score, a virtual call runs Java's getId. For a subclass, the
				// nonvirtual call forces Score's own getId, so a managed override that reads
				// base.Id gets the Java value instead of calling back into itself. The subclass
				// branch looks up its method ID on every call. The returned local reference is
				// owned by the wrapper (TransferLocalRef).
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallObjectMethod  (Handle, id_getId), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
			}
			// The setter passes the Long's Java reference on unchanged, so the Java object ends up
			// holding the same Long.
			[Register ("setId", "(Ljava/lang/Long;)V", "GetSetId_Ljava_lang_Long_Handler")]
			set  {
				if (id_setId_Ljava_lang_Long_ == IntPtr.Zero)
					id_setId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setId", "(Ljava/lang/Long;)V");
				// One-slot argument buffer. It needs no cleanup because it is freed when the
				// setter returns.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// Virtual call for an exact Score, nonvirtual on ThresholdClass for subclasses,
				// for the same reason as in the getter.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setId_Ljava_lang_Long_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setId", "(Ljava/lang/Long;)V"), __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for the getLeaderboardViewId callback, cached in
		/// cb_getLeaderboardViewId after its first creation.
		/// </summary>
		static Delegate GetGetLeaderboardViewIdHandler ()
		{
			if (cb_getLeaderboardViewId == null)
				cb_getLeaderboardViewId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLeaderboardViewId);
			return cb_getLeaderboardViewId;
		}

		/// <summary>
		/// Called from Java for managed subclass instances. It reads LeaderboardViewId through the
		/// virtual property and returns a new local reference.
		/// </summary>
		static IntPtr n_GetLeaderboardViewId (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LeaderboardViewId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate factory for the setLeaderboardViewId callback. It is built on first request and
		/// reused after that.
		/// </summary>
		static Delegate GetSetLeaderboardViewId_Ljava_lang_Long_Handler ()
		{
			if (cb_setLeaderboardViewId_Ljava_lang_Long_ == null)
				cb_setLeaderboardViewId_Ljava_lang_Long_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetLeaderboardViewId_Ljava_lang_Long_);
			return cb_setLeaderboardViewId_Ljava_lang_Long_;
		}

		/// <summary>
		/// Borrows the Java this and the argument references, then assigns through the virtual
		/// property so overrides run.
		/// </summary>
		static void n_SetLeaderboardViewId_Ljava_lang_Long_ (IntPtr jnienv, IntPtr native__this, IntPtr native_leaderboardViewId)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Long leaderboardViewId = global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (native_leaderboardViewId, JniHandleOwnership.DoNotTransfer);
			__this.LeaderboardViewId = leaderboardViewId;
		}

		/// <summary>
		/// A Long that lives only in the Java object. It is read and written on each access, with
		/// no managed copy.
		/// </summary>
		public virtual unsafe global::Java.Lang.Long LeaderboardViewId {
			[Register ("getLeaderboardViewId", "()Ljava/lang/Long;", "GetGetLeaderboardViewIdHandler")]
			get  {
				// Lazy method ID lookup, as for the other getters, cached in
				// id_getLeaderboardViewId.
				if (id_getLeaderboardViewId == IntPtr.Zero)
					id_getLeaderboardViewId = JNIEnv.GetMethodID (class_ref, "getLeaderboardViewId", "()Ljava/lang/Long;");
				// Chooses between virtual and nonvirtual calls by comparing the runtime type with
				// ThresholdType. For example, a subclass instance fails the equality test and
				// calls Score's getLeaderboardViewId directly.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallObjectMethod  (Handle, id_getLeaderboardViewId), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Long> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getLeaderboardViewId", "()Ljava/lang/Long;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setLeaderboardViewId", "(Ljava/lang/Long;)V", "GetSetLeaderboardViewId_Ljava_lang_Long_Handler")]
			set  {
				// Caches the setter's method ID against class_ref on first use.
				if (id_setLeaderboardViewId_Ljava_lang_Long_ == IntPtr.Zero)
					id_setLeaderboardViewId_Ljava_lang_Long_ = JNIEnv.GetMethodID (class_ref, "setLeaderboardViewId", "(Ljava/lang/Long;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// Exact type takes a virtual call; subclasses call the Score implementation
				// nonvirtually.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setLeaderboardViewId_Ljava_lang_Long_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLeaderboardViewId", "(Ljava/lang/Long;)V"), __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for the getPosition callback. The Register attribute on the Position
		/// getter refers to it by name.
		/// </summary>
		static Delegate GetGetPositionHandler ()
		{
			if (cb_getPosition == null)
				cb_getPosition = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPosition);
			return cb_getPosition;
		}

		/// <summary>
		/// Returns the managed Position, which may come from an override, as a local reference for
		/// the Java caller.
		/// </summary>
		static IntPtr n_GetPosition (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Position);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate factory for the setPosition callback, cached so repeated registrations reuse
		/// one delegate.
		/// </summary>
		static Delegate GetSetPosition_Ljava_lang_Integer_Handler ()
		{
			if (cb_setPosition_Ljava_lang_Integer_ == null)
				cb_setPosition_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPosition_Ljava_lang_Integer_);
			return cb_setPosition_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Wraps the incoming Integer without ownership and forwards it through the virtual
		/// Position setter.
		/// </summary>
		static void n_SetPosition_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_position)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Integer position = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_position, JniHandleOwnership.DoNotTransfer);
			__this.Position = position;
		}

		/// <summary>
		/// Position is a boxed Integer, not an int, so it can also carry a Java null.
		/// </summary>
		public virtual unsafe global::Java.Lang.Integer Position {
			[Register ("getPosition", "()Ljava/lang/Integer;", "GetGetPositionHandler")]
			get  {
				// First read resolves and caches getPosition's method ID.
				if (id_getPosition == IntPtr.Zero)
					id_getPosition = JNIEnv.GetMethodID (class_ref, "getPosition", "()Ljava/lang/Integer;");
				// The result is wrapped with TransferLocalRef, so the wrapper releases the local
				// reference that the JNI call returned.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getPosition), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPosition", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setPosition", "(Ljava/lang/Integer;)V", "GetSetPosition_Ljava_lang_Integer_Handler")]
			set  {
				// First write resolves and caches setPosition's method ID.
				if (id_setPosition_Ljava_lang_Integer_ == IntPtr.Zero)
					id_setPosition_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setPosition", "(Ljava/lang/Integer;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				// Same dispatch choice as the getter: virtual for Score, nonvirtual on
				// ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setPosition_Ljava_lang_Integer_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPosition", "(Ljava/lang/Integer;)V"), __args);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for the getUserDisplayName callback, built once and kept in
		/// cb_getUserDisplayName.
		/// </summary>
		static Delegate GetGetUserDisplayNameHandler ()
		{
			if (cb_getUserDisplayName == null)
				cb_getUserDisplayName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUserDisplayName);
			return cb_getUserDisplayName;
		}

		/// <summary>
		/// String results go back to Java differently from object results. The managed string has
		/// to be copied into a new Java string.
		/// </summary>
		static IntPtr n_GetUserDisplayName (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString makes a fresh Java string local reference. It is returned to the caller,
			// not deleted, because Java takes it as the result.
			return JNIEnv.NewString (__this.UserDisplayName);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate factory for the setUserDisplayName callback.
		/// </summary>
		static Delegate GetSetUserDisplayName_Ljava_lang_String_Handler ()
		{
			if (cb_setUserDisplayName_Ljava_lang_String_ == null)
				cb_setUserDisplayName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUserDisplayName_Ljava_lang_String_);
			return cb_setUserDisplayName_Ljava_lang_String_;
		}

		/// <summary>
		/// Turns the Java string argument into a managed string before calling the virtual setter.
		/// </summary>
		static void n_SetUserDisplayName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userDisplayName)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetString copies the characters into a managed string. DoNotTransfer leaves
			// native_userDisplayName alive, since the Java caller owns it.
			string userDisplayName = JNIEnv.GetString (native_userDisplayName, JniHandleOwnership.DoNotTransfer);
			__this.UserDisplayName = userDisplayName;
		}

		/// <summary>
		/// Each read copies the current Java string into a new managed string, and each write
		/// copies the managed string into a new Java string.
		/// </summary>
		public virtual unsafe string UserDisplayName {
			[Register ("getUserDisplayName", "()Ljava/lang/String;", "GetGetUserDisplayNameHandler")]
			get  {
				// Resolves and caches getUserDisplayName's method ID on first use.
				if (id_getUserDisplayName == IntPtr.Zero)
					id_getUserDisplayName = JNIEnv.GetMethodID (class_ref, "getUserDisplayName", "()Ljava/lang/String;");
				// GetString with TransferLocalRef copies the returned Java string and then frees
				// its local reference, so the getter leaves no reference behind.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getUserDisplayName), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUserDisplayName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setUserDisplayName", "(Ljava/lang/String;)V", "GetSetUserDisplayName_Ljava_lang_String_Handler")]
			set  {
				// Resolves and caches setUserDisplayName's method ID on first use.
				if (id_setUserDisplayName_Ljava_lang_String_ == IntPtr.Zero)
					id_setUserDisplayName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserDisplayName", "(Ljava/lang/String;)V");
				// The managed value is copied into a Java string before the call. The finally
				// block deletes it whether the call returns or throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					// Virtual call for an exact Score, nonvirtual on ThresholdClass for
					// subclasses.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setUserDisplayName_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserDisplayName", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Once the Java setter has returned, the local reference is no longer needed
					// here. Deleting it stops references from building up across many sets in one
					// frame.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for the getUserProfileImageUrl callback.
		/// </summary>
		static Delegate GetGetUserProfileImageUrlHandler ()
		{
			if (cb_getUserProfileImageUrl == null)
				cb_getUserProfileImageUrl = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUserProfileImageUrl);
			return cb_getUserProfileImageUrl;
		}

		/// <summary>
		/// Returns the managed property value to Java as a new Java string local reference.
		/// </summary>
		static IntPtr n_GetUserProfileImageUrl (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UserProfileImageUrl);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate factory for the setUserProfileImageUrl callback.
		/// </summary>
		static Delegate GetSetUserProfileImageUrl_Ljava_lang_String_Handler ()
		{
			if (cb_setUserProfileImageUrl_Ljava_lang_String_ == null)
				cb_setUserProfileImageUrl_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUserProfileImageUrl_Ljava_lang_String_);
			return cb_setUserProfileImageUrl_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string argument into managed form and forwards it through the virtual
		/// setter.
		/// </summary>
		static void n_SetUserProfileImageUrl_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userProfileImageUrl)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string userProfileImageUrl = JNIEnv.GetString (native_userProfileImageUrl, JniHandleOwnership.DoNotTransfer);
			__this.UserProfileImageUrl = userProfileImageUrl;
		}

		/// <summary>
		/// String property backed by the Java getUserProfileImageUrl and setUserProfileImageUrl
		/// methods. Each access makes a copy.
		/// </summary>
		public virtual unsafe string UserProfileImageUrl {
			[Register ("getUserProfileImageUrl", "()Ljava/lang/String;", "GetGetUserProfileImageUrlHandler")]
			get  {
				// The method ID is looked up once and then reused.
				if (id_getUserProfileImageUrl == IntPtr.Zero)
					id_getUserProfileImageUrl = JNIEnv.GetMethodID (class_ref, "getUserProfileImageUrl", "()Ljava/lang/String;");
				// The returned Java string is copied and its local reference released by
				// GetString.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getUserProfileImageUrl), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUserProfileImageUrl", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setUserProfileImageUrl", "(Ljava/lang/String;)V", "GetSetUserProfileImageUrl_Ljava_lang_String_Handler")]
			set  {
				// Caches setUserProfileImageUrl's method ID on first use.
				if (id_setUserProfileImageUrl_Ljava_lang_String_ == IntPtr.Zero)
					id_setUserProfileImageUrl_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserProfileImageUrl", "(Ljava/lang/String;)V");
				// A new Java string local reference is made for the call and freed in the finally
				// block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setUserProfileImageUrl_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserProfileImageUrl", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the temporary Java string once the setter has run, whether it
					// succeeded or threw.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for the getUserUuid callback.
		/// </summary>
		static Delegate GetGetUserUuidHandler ()
		{
			if (cb_getUserUuid == null)
				cb_getUserUuid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetUserUuid);
			return cb_getUserUuid;
		}

		/// <summary>
		/// Hands the managed UserUuid back to Java as a fresh Java string.
		/// </summary>
		static IntPtr n_GetUserUuid (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UserUuid);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate factory for the setUserUuid callback.
		/// </summary>
		static Delegate GetSetUserUuid_Ljava_lang_String_Handler ()
		{
			if (cb_setUserUuid_Ljava_lang_String_ == null)
				cb_setUserUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUserUuid_Ljava_lang_String_);
			return cb_setUserUuid_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the incoming Java string without taking ownership and assigns it through the
		/// virtual property.
		/// </summary>
		static void n_SetUserUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userUuid)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string userUuid = JNIEnv.GetString (native_userUuid, JniHandleOwnership.DoNotTransfer);
			__this.UserUuid = userUuid;
		}

		/// <summary>
		/// String property backed by the Java getUserUuid and setUserUuid methods.
		/// </summary>
		public virtual unsafe string UserUuid {
			[Register ("getUserUuid", "()Ljava/lang/String;", "GetGetUserUuidHandler")]
			get  {
				// The getter's method ID is cached after the first lookup.
				if (id_getUserUuid == IntPtr.Zero)
					id_getUserUuid = JNIEnv.GetMethodID (class_ref, "getUserUuid", "()Ljava/lang/String;");
				// Virtual call on an exact Score, nonvirtual on ThresholdClass for a subclass.
				// Either way the Java string is copied and its reference freed.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getUserUuid), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUserUuid", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setUserUuid", "(Ljava/lang/String;)V", "GetSetUserUuid_Ljava_lang_String_Handler")]
			set  {
				// The setter's method ID is cached after the first lookup.
				if (id_setUserUuid_Ljava_lang_String_ == IntPtr.Zero)
					id_setUserUuid_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserUuid", "(Ljava/lang/String;)V");
				// The temporary Java string is created here and deleted in the finally block
				// below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_value);
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_setUserUuid_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserUuid", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Frees the temporary string reference made for this call.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for the getScore callback. The Register attribute on GetScore names it.
		/// </summary>
		static Delegate GetGetScoreHandler ()
		{
			if (cb_getScore == null)
				cb_getScore = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetScore);
			return cb_getScore;
		}

		/// <summary>
		/// Calls the virtual GetScore method, not a property, so a managed override of GetScore
		/// decides what Java receives.
		/// </summary>
		static IntPtr n_GetScore (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Integer is returned to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.GetScore ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate factory for the setScore callback.
		/// </summary>
		static Delegate GetSetScore_Ljava_lang_Integer_Handler ()
		{
			if (cb_setScore_Ljava_lang_Integer_ == null)
				cb_setScore_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetScore_Ljava_lang_Integer_);
			return cb_setScore_Ljava_lang_Integer_;
		}

		/// <summary>
		/// Wraps the incoming Integer without ownership and forwards it to the virtual SetScore.
		/// </summary>
		static void n_SetScore_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_score)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Integer score = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_score, JniHandleOwnership.DoNotTransfer);
			__this.SetScore (score);
		}

		/// <summary>
		/// The score value is exposed as a GetScore/SetScore method pair rather than a property.
		/// Its JNI handling matches Position: a boxed Integer, read with a transferred local
		/// reference.
		/// </summary>
		[Register ("getScore", "()Ljava/lang/Integer;", "GetGetScoreHandler")]
		public virtual unsafe global::Java.Lang.Integer GetScore ()
		{
			// Lazily resolves and caches getScore's method ID against class_ref.
			if (id_getScore == IntPtr.Zero)
				id_getScore = JNIEnv.GetMethodID (class_ref, "getScore", "()Ljava/lang/Integer;");
			// Exact Score uses a virtual call; subclasses call Score's getScore nonvirtually so an
			// override calling base.GetScore does not recurse.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod  (Handle, id_getScore), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getScore", "()Ljava/lang/Integer;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Delegate factory for the setUser callback, cached in
		/// cb_setUser_Lco_valmelia_sdk_internal_dao_User_.
		/// </summary>
		static Delegate GetSetUser_Lco_valmelia_sdk_internal_dao_User_Handler ()
		{
			if (cb_setUser_Lco_valmelia_sdk_internal_dao_User_ == null)
				cb_setUser_Lco_valmelia_sdk_internal_dao_User_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetUser_Lco_valmelia_sdk_internal_dao_User_);
			return cb_setUser_Lco_valmelia_sdk_internal_dao_User_;
		}

		/// <summary>
		/// Wraps both this and the incoming User without ownership, then calls the virtual SetUser.
		/// </summary>
		static void n_SetUser_Lco_valmelia_sdk_internal_dao_User_ (IntPtr jnienv, IntPtr native__this, IntPtr native_user)
		{
			global::CO.Valmelia.Sdk.Internal.Dao.Score __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.Score> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Internal.Dao.User user = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Internal.Dao.User> (native_user, JniHandleOwnership.DoNotTransfer);
			__this.SetUser (user);
		}

		/// <summary>
		/// Sends the Integer's Java reference unchanged to the Java setScore method.
		/// </summary>
		[Register ("setScore", "(Ljava/lang/Integer;)V", "GetSetScore_Ljava_lang_Integer_Handler")]
		public virtual unsafe void SetScore (global::Java.Lang.Integer score)
		{
			// Caches setScore's method ID on first use.
			if (id_setScore_Ljava_lang_Integer_ == IntPtr.Zero)
				id_setScore_Ljava_lang_Integer_ = JNIEnv.GetMethodID (class_ref, "setScore", "(Ljava/lang/Integer;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (score);
			// Same dispatch choice as in every other member, based on GetType() against
			// ThresholdType.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setScore_Ljava_lang_Integer_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setScore", "(Ljava/lang/Integer;)V"), __args);
		}

		/// <summary>
		/// Write-only here: it passes the User's Java reference to setUser, and this class offers
		/// no matching getter for it.
		/// </summary>
		[Register ("setUser", "(Lco/valmelia/sdk/internal/dao/User;)V", "GetSetUser_Lco_valmelia_sdk_internal_dao_User_Handler")]
		public virtual unsafe void SetUser (global::CO.Valmelia.Sdk.Internal.Dao.User user)
		{
			// Caches setUser's method ID on first use.
			if (id_setUser_Lco_valmelia_sdk_internal_dao_User_ == IntPtr.Zero)
				id_setUser_Lco_valmelia_sdk_internal_dao_User_ = JNIEnv.GetMethodID (class_ref, "setUser", "(Lco/valmelia/sdk/internal/dao/User;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (user);
			// Virtual call for an exact Score, nonvirtual on ThresholdClass for subclasses.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setUser_Lco_valmelia_sdk_internal_dao_User_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUser", "(Lco/valmelia/sdk/internal/dao/User;)V"), __args);
		}

		/// <summary>
		/// Callback delegate caches. Each stays null until its Get...Handler runs, then keeps the
		/// delegate for reuse.
		/// </summary>
		static Delegate cb_getId;
#pragma warning disable 0649
		static Delegate cb_setId_Ljava_lang_Long_;
#pragma warning restore 0649
#pragma warning disable 0169
		/// <summary>
		/// Method ID caches. Zero means not yet looked up; once set, each is reused for the
		/// exact-Score branch of its member.
		/// </summary>
		static IntPtr id_getId;
		static IntPtr id_setId_Ljava_lang_Long_;
#pragma warning restore 0169
		static Delegate cb_getLeaderboardViewId;
#pragma warning disable 0649
		static Delegate cb_setLeaderboardViewId_Ljava_lang_Long_;
#pragma warning restore 0649
#pragma warning disable 0169
		static IntPtr id_getLeaderboardViewId;
		static IntPtr id_setLeaderboardViewId_Ljava_lang_Long_;
#pragma warning restore 0169
		static Delegate cb_getPosition;
#pragma warning disable 0649
		static Delegate cb_setPosition_Ljava_lang_Integer_;
#pragma warning restore 0649
#pragma warning disable 0169
		static IntPtr id_getPosition;
		static IntPtr id_setPosition_Ljava_lang_Integer_;
#pragma warning restore 0169
		static Delegate cb_getUserDisplayName;
#pragma warning disable 0649
		static Delegate cb_setUserDisplayName_Ljava_lang_String_;
#pragma warning restore 0649
#pragma warning disable 0169
		static IntPtr id_getUserDisplayName;
		static IntPtr id_setUserDisplayName_Ljava_lang_String_;
#pragma warning restore 0169
		static Delegate cb_getUserProfileImageUrl;
#pragma warning disable 0649
		static Delegate cb_setUserProfileImageUrl_Ljava_lang_String_;
#pragma warning restore 0649
#pragma warning disable 0169
		static IntPtr id_getUserProfileImageUrl;
		static IntPtr id_setUserProfileImageUrl_Ljava_lang_String_;
#pragma warning restore 0169
		static Delegate cb_getUserUuid;
#pragma warning disable 0649
		static Delegate cb_setUserUuid_Ljava_lang_String_;
#pragma warning restore 0649
#pragma warning disable 0169
		static IntPtr id_getUserUuid;
		static IntPtr id_setUserUuid_Ljava_lang_String_;
#pragma warning restore 0169
#pragma warning disable 0169
		/// <summary>
		/// Caches for the getScore callback delegate and method ID, filled lazily like the others.
		/// </summary>
		static Delegate cb_getScore;
		static IntPtr id_getScore;
#pragma warning restore 0169
		/// <summary>
		/// Cache for the setScore callback delegate.
		/// </summary>
		static Delegate cb_setScore_Ljava_lang_Integer_;
#pragma warning disable 0169
		static IntPtr id_setScore_Ljava_lang_Integer_;
#pragma warning restore 0169
#pragma warning disable 0649
		/// <summary>
		/// Cache for the setUser callback delegate. It stays null until the runtime requests the
		/// handler.
		/// </summary>
		static Delegate cb_setUser_Lco_valmelia_sdk_internal_dao_User_;
#pragma warning restore 0649
#pragma warning disable 0169
		static IntPtr id_setUser_Lco_valmelia_sdk_internal_dao_User_;
#pragma warning restore 0169
	}
}
