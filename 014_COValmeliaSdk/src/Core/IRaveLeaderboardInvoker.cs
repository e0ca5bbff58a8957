/*
 * Lets managed code read a Java leaderboard object's descriptive values and score lists, and
 * submit or refresh scores, by forwarding each IRaveLeaderboard member over JNI to the Java method
 * of the same name. Each member has three parts: a static delegate built on first request, a
 * static n_ callback that turns a Java call on a managed implementation into an interface call and
 * converts the result back into a JNI handle, and an instance accessor that looks up its method ID
 * once and then calls into Java. All instance accessors resolve their method IDs against
 * class_ref, which the constructor creates and Dispose releases, so lookups only work between
 * those two calls. Each object result from Java arrives as a local reference whose ownership
 * passes to the wrapper or string conversion that receives it.
 */
using System;
using Android.Runtime;
using System.Collections.Generic;

namespace CO.Valmelia.Sdk.Core
{
    /// <summary>
    /// Wraps a Java object that already implements co.valmelia.sdk.core.RaveLeaderboard, so managed
    /// code can call it through IRaveLeaderboard. DoNotGenerateAcw stops the build from emitting a
    /// Java peer class for this type, so the Java side is always the library's own object.
    /// </summary>
    [global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveLeaderboard", DoNotGenerateAcw=true)]
	internal class IRaveLeaderboardInvoker : global::Java.Lang.Object, global::CO.Valmelia.Sdk.Core.IRaveLeaderboard {
		/// <summary>
		/// Static cache shared by all instances. It stays null until GetGetDescHandler first runs;
		/// after that, the same delegate object is returned on every request.
		/// </summary>
		static System.Delegate cb_getDesc;
		#pragma warning disable 0169
		/// <summary>
		/// Creates the callback delegate only on first use and keeps it in cb_getDesc. The
		/// Func&lt;IntPtr, IntPtr, IntPtr&gt; shape must match n_GetDesc exactly: the JNI
		/// environment, the Java this handle, and a returned string handle.
		/// </summary>
		static Delegate GetGetDescHandler ()
		{
			if (cb_getDesc == null)
				cb_getDesc = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDesc);
			return cb_getDesc;
		}

		/// <summary>
		/// Runs when Java calls getDesc on a managed implementation. The this handle is borrowed
		/// with DoNotTransfer because the JNI frame still owns it. The managed object behind it is
		/// looked up, and its Desc is copied into a new Java string handle that is returned to the
		/// caller.
		/// </summary>
		static IntPtr n_GetDesc (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Desc);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID cache for getDesc. IntPtr.Zero means it has not been looked up
		/// yet, so the first Desc read pays for GetMethodID and later reads reuse the ID. It lives
		/// on the instance because it is resolved against this instance's class_ref.
		/// </summary>
		IntPtr id_getDesc;
		public string Desc {
			get {
				if (id_getDesc == IntPtr.Zero)
					id_getDesc = JNIEnv.GetMethodID (class_ref, "getDesc", "()Ljava/lang/String;");
				// CallObjectMethod returns a local reference to a java.lang.String.
				// TransferLocalRef lets GetString release that reference once the characters have
				// been copied into a managed string.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getDesc), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same one-time cache pattern as cb_getDesc, here for the getFriendsPosition callback.
		/// </summary>
		static System.Delegate cb_getFriendsPosition;
#pragma warning disable 0169
		static Delegate GetGetFriendsPositionHandler ()
		{
			if (cb_getFriendsPosition == null)
				cb_getFriendsPosition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFriendsPosition);
			return cb_getFriendsPosition;
		}

		/// <summary>
		/// Java-to-managed path for getFriendsPosition. The managed FriendsPosition value is handed
		/// back through ToLocalJniHandle, so Java receives its own local reference to the Integer
		/// object.
		/// </summary>
		static IntPtr n_GetFriendsPosition (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.FriendsPosition);
		}
#pragma warning restore 0169

		/// <summary>
		/// Starts at zero and is filled on the first FriendsPosition read.
		/// </summary>
		IntPtr id_getFriendsPosition;
		/// <summary>
		/// Typed as Java.Lang.Integer rather than int because the Java descriptor returns the boxed
		/// java/lang/Integer, and a boxed Java value may be null.
		/// </summary>
		public global::Java.Lang.Integer FriendsPosition {
			get {
				if (id_getFriendsPosition == IntPtr.Zero)
					id_getFriendsPosition = JNIEnv.GetMethodID (class_ref, "getFriendsPosition", "()Ljava/lang/Integer;");
				// GetObject wraps the returned local reference in a managed Integer peer.
				// TransferLocalRef makes that peer the owner of the reference, so nothing here
				// frees it separately.
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (Handle, id_getFriendsPosition), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getGlobalPosition;
#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the getGlobalPosition callback delegate on its first request.
		/// </summary>
		static Delegate GetGetGlobalPositionHandler ()
		{
			if (cb_getGlobalPosition == null)
				cb_getGlobalPosition = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGlobalPosition);
			return cb_getGlobalPosition;
		}

		/// <summary>
		/// Borrows the Java this handle, reads GlobalPosition from the managed object, and returns
		/// it to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetGlobalPosition (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GlobalPosition);
		}
#pragma warning restore 0169

		IntPtr id_getGlobalPosition;
		/// <summary>
		/// Reads the boxed Integer from getGlobalPosition. It follows the same lookup-then-call
		/// order as FriendsPosition, with its own cached ID in id_getGlobalPosition.
		/// </summary>
		public global::Java.Lang.Integer GlobalPosition {
			get {
				if (id_getGlobalPosition == IntPtr.Zero)
					id_getGlobalPosition = JNIEnv.GetMethodID (class_ref, "getGlobalPosition", "()Ljava/lang/Integer;");
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (Handle, id_getGlobalPosition), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getHighScore;
#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for getHighScore, kept in cb_getHighScore after its first call.
		/// </summary>
		static Delegate GetGetHighScoreHandler ()
		{
			if (cb_getHighScore == null)
				cb_getHighScore = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHighScore);
			return cb_getHighScore;
		}

		/// <summary>
		/// Forwards a Java getHighScore call to the managed HighScore property and converts the
		/// Integer result into a local JNI reference.
		/// </summary>
		static IntPtr n_GetHighScore (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.HighScore);
		}
#pragma warning restore 0169

		IntPtr id_getHighScore;
		/// <summary>
		/// The ID lookup only happens while id_getHighScore is zero. The result is a managed
		/// Integer peer that owns the returned local reference.
		/// </summary>
		public global::Java.Lang.Integer HighScore {
			get {
				if (id_getHighScore == IntPtr.Zero)
					id_getHighScore = JNIEnv.GetMethodID (class_ref, "getHighScore", "()Ljava/lang/Integer;");
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (Handle, id_getHighScore), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_isAscending;
#pragma warning disable 0169
		/// <summary>
		/// The delegate type here is Func&lt;IntPtr, IntPtr, bool&gt; rather than returning IntPtr,
		/// because isAscending yields a JNI boolean instead of an object handle.
		/// </summary>
		static Delegate GetIsAscendingHandler ()
		{
			if (cb_isAscending == null)
				cb_isAscending = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsAscending);
			return cb_isAscending;
		}

		/// <summary>
		/// Returns the managed IsAscending value directly. A primitive needs no conversion to a
		/// Java object and creates no reference.
		/// </summary>
		static bool n_IsAscending (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAscending;
		}
#pragma warning restore 0169

		IntPtr id_isAscending;
		/// <summary>
		/// The "()Z" descriptor marks a primitive boolean return, so CallBooleanMethod is used. No
		/// local reference is produced that would need transferring or deleting.
		/// </summary>
		public bool IsAscending {
			get {
				if (id_isAscending == IntPtr.Zero)
					id_isAscending = JNIEnv.GetMethodID (class_ref, "isAscending", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isAscending);
			}
		}

		static System.Delegate cb_getKey;
#pragma warning disable 0169
		/// <summary>
		/// One-time delegate creation for getKey, following the same null-check-and-cache steps as
		/// the other handlers.
		/// </summary>
		static Delegate GetGetKeyHandler ()
		{
			if (cb_getKey == null)
				cb_getKey = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetKey);
			return cb_getKey;
		}

		/// <summary>
		/// Copies the managed Key string into a new Java string and returns that handle to the Java
		/// caller.
		/// </summary>
		static IntPtr n_GetKey (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Key);
		}
#pragma warning restore 0169

		IntPtr id_getKey;
		/// <summary>
		/// Read through getKey with the "()Ljava/lang/String;" descriptor. The returned local
		/// reference is consumed by GetString.
		/// </summary>
		public string Key {
			get {
				if (id_getKey == IntPtr.Zero)
					id_getKey = JNIEnv.GetMethodID (class_ref, "getKey", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getKey), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getLatestVersion;
#pragma warning disable 0169
		/// <summary>
		/// Caches the getLatestVersion callback delegate after first building it.
		/// </summary>
		static Delegate GetGetLatestVersionHandler ()
		{
			if (cb_getLatestVersion == null)
				cb_getLatestVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLatestVersion);
			return cb_getLatestVersion;
		}

		/// <summary>
		/// Returns the managed LatestVersion to Java as a fresh local reference.
		/// </summary>
		static IntPtr n_GetLatestVersion (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.LatestVersion);
		}
#pragma warning restore 0169

		IntPtr id_getLatestVersion;
		/// <summary>
		/// Same boxed-Integer read as Version, but bound to getLatestVersion with its own ID cache.
		/// </summary>
		public global::Java.Lang.Integer LatestVersion {
			get {
				if (id_getLatestVersion == IntPtr.Zero)
					id_getLatestVersion = JNIEnv.GetMethodID (class_ref, "getLatestVersion", "()Ljava/lang/Integer;");
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (Handle, id_getLatestVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getName;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates and stores the getName callback delegate.
		/// </summary>
		static Delegate GetGetNameHandler ()
		{
			if (cb_getName == null)
				cb_getName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetName);
			return cb_getName;
		}

		/// <summary>
		/// Converts the managed Name into a new Java string for the Java caller. The this handle is
		/// only borrowed, not taken over.
		/// </summary>
		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name);
		}
#pragma warning restore 0169

		IntPtr id_getName;
		/// <summary>
		/// Looks up getName once, then copies each returned Java string into a managed string,
		/// which releases the local reference.
		/// </summary>
		public string Name {
			get {
				if (id_getName == IntPtr.Zero)
					id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getName), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getResetCron;
#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for getResetCron, created once and then reused.
		/// </summary>
		static Delegate GetGetResetCronHandler ()
		{
			if (cb_getResetCron == null)
				cb_getResetCron = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetResetCron);
			return cb_getResetCron;
		}

		/// <summary>
		/// Hands the managed ResetCron string to Java as a new string handle.
		/// </summary>
		static IntPtr n_GetResetCron (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ResetCron);
		}
#pragma warning restore 0169

		IntPtr id_getResetCron;
		/// <summary>
		/// Returns the text of getResetCron as a managed string. No parsing happens here.
		/// </summary>
		public string ResetCron {
			get {
				if (id_getResetCron == IntPtr.Zero)
					id_getResetCron = JNIEnv.GetMethodID (class_ref, "getResetCron", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getResetCron), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getSorter;
#pragma warning disable 0169
		/// <summary>
		/// Builds the getSorter callback delegate on first request and caches it.
		/// </summary>
		static Delegate GetGetSorterHandler ()
		{
			if (cb_getSorter == null)
				cb_getSorter = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSorter);
			return cb_getSorter;
		}

		/// <summary>
		/// Sends the managed Sorter Integer back to Java through a new local reference.
		/// </summary>
		static IntPtr n_GetSorter (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Sorter);
		}
#pragma warning restore 0169

		IntPtr id_getSorter;
		/// <summary>
		/// Exposed as a boxed Java Integer, matching the "()Ljava/lang/Integer;" descriptor. A null
		/// from Java becomes a null reference here rather than a number.
		/// </summary>
		public global::Java.Lang.Integer Sorter {
			get {
				if (id_getSorter == IntPtr.Zero)
					id_getSorter = JNIEnv.GetMethodID (class_ref, "getSorter", "()Ljava/lang/Integer;");
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (Handle, id_getSorter), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getVersion;
#pragma warning disable 0169
		/// <summary>
		/// Caches the getVersion callback delegate once it has been created.
		/// </summary>
		static Delegate GetGetVersionHandler ()
		{
			if (cb_getVersion == null)
				cb_getVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVersion);
			return cb_getVersion;
		}

		/// <summary>
		/// Passes the managed Version Integer back to Java as a local reference owned by the
		/// caller.
		/// </summary>
		static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Version);
		}
#pragma warning restore 0169

		IntPtr id_getVersion;
		/// <summary>
		/// Same lookup-then-call pattern as LatestVersion, bound to getVersion and cached in
		/// id_getVersion.
		/// </summary>
		public global::Java.Lang.Integer Version {
			get {
				if (id_getVersion == IntPtr.Zero)
					id_getVersion = JNIEnv.GetMethodID (class_ref, "getVersion", "()Ljava/lang/Integer;");
				return global::Java.Lang.Object.GetObject<Java.Lang.Integer> (JNIEnv.CallObjectMethod (Handle, id_getVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		static System.Delegate cb_getFriendsScores_II;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape adds two int parameters between the this handle and the returned list
		/// handle, mirroring the "(II)" part of the Java signature.
		/// </summary>
		static Delegate GetGetFriendsScores_IIHandler ()
		{
			if (cb_getFriendsScores_II == null)
				cb_getFriendsScores_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr>) n_GetFriendsScores_II);
			return cb_getFriendsScores_II;
		}

		/// <summary>
		/// The two ints arrive as plain JNI ints and are passed on unchanged.
		/// JavaList&lt;IRaveScore&gt;.ToLocalJniHandle converts the managed IList result into a
		/// java.util.List reference for Java.
		/// </summary>
		static IntPtr n_GetFriendsScores_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetFriendsScores (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_getFriendsScores_II;
		/// <summary>
		/// Arguments are placed in a stack-allocated JValue array, which is why the method is
		/// unsafe; the array lasts only for this call. For example, GetFriendsScores(0, 25) puts 0
		/// in slot 0 and 25 in slot 1, the order the "(II)" descriptor expects. FromJniHandle then
		/// wraps the returned java.util.List and takes over its local reference.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetFriendsScores (int p0, int p1)
		{
			if (id_getFriendsScores_II == IntPtr.Zero)
				id_getFriendsScores_II = JNIEnv.GetMethodID (class_ref, "getFriendsScores", "(II)Ljava/util/List;");
			// The array size must equal the parameter count in the descriptor. JNI reads exactly
			// that many JValue entries.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getFriendsScores_II, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_getGlobalScores_II;
#pragma warning disable 0169
		/// <summary>
		/// Delegate factory for getGlobalScores. It has the same two-int shape as the friends
		/// variant.
		/// </summary>
		static Delegate GetGetGlobalScores_IIHandler ()
		{
			if (cb_getGlobalScores_II == null)
				cb_getGlobalScores_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr>) n_GetGlobalScores_II);
			return cb_getGlobalScores_II;
		}

		/// <summary>
		/// Forwards both ints to the managed GetGlobalScores and returns the resulting list as a
		/// Java list handle.
		/// </summary>
		static IntPtr n_GetGlobalScores_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetGlobalScores (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_getGlobalScores_II;
		/// <summary>
		/// Mirrors GetFriendsScores but calls getGlobalScores. Each call copies p0 and p1 into the
		/// two JValue slots in that order before invoking Java.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetGlobalScores (int p0, int p1)
		{
			if (id_getGlobalScores_II == IntPtr.Zero)
				id_getGlobalScores_II = JNIEnv.GetMethodID (class_ref, "getGlobalScores", "(II)Ljava/util/List;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getGlobalScores_II, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_getMyFriendsScores_I;
#pragma warning disable 0169
		/// <summary>
		/// The delegate here has a single int parameter, matching the "(I)" descriptor of
		/// getMyFriendsScores.
		/// </summary>
		static Delegate GetGetMyFriendsScores_IHandler ()
		{
			if (cb_getMyFriendsScores_I == null)
				cb_getMyFriendsScores_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetMyFriendsScores_I);
			return cb_getMyFriendsScores_I;
		}

		/// <summary>
		/// Passes the single int through to the managed GetMyFriendsScores and turns the returned
		/// IList into a Java list reference.
		/// </summary>
		static IntPtr n_GetMyFriendsScores_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetMyFriendsScores (p0));
		}
#pragma warning restore 0169

		IntPtr id_getMyFriendsScores_I;
		/// <summary>
		/// Needs only one JValue slot, because the descriptor "(I)Ljava/util/List;" lists one int
		/// argument.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetMyFriendsScores (int p0)
		{
			if (id_getMyFriendsScores_I == IntPtr.Zero)
				id_getMyFriendsScores_I = JNIEnv.GetMethodID (class_ref, "getMyFriendsScores", "(I)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getMyFriendsScores_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_getMyFriendsScoresAdjacent_I;
#pragma warning disable 0169
		/// <summary>
		/// Creates the getMyFriendsScoresAdjacent callback delegate once and caches it.
		/// </summary>
		static Delegate GetGetMyFriendsScoresAdjacent_IHandler ()
		{
			if (cb_getMyFriendsScoresAdjacent_I == null)
				cb_getMyFriendsScoresAdjacent_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetMyFriendsScoresAdjacent_I);
			return cb_getMyFriendsScoresAdjacent_I;
		}

		/// <summary>
		/// Calls the managed GetMyFriendsScoresAdjacent with the incoming int and returns its list
		/// to Java.
		/// </summary>
		static IntPtr n_GetMyFriendsScoresAdjacent_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetMyFriendsScoresAdjacent (p0));
		}
#pragma warning restore 0169

		IntPtr id_getMyFriendsScoresAdjacent_I;
		/// <summary>
		/// Single-argument list query bound to getMyFriendsScoresAdjacent. The result wrapper owns
		/// the returned local reference.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetMyFriendsScoresAdjacent (int p0)
		{
			if (id_getMyFriendsScoresAdjacent_I == IntPtr.Zero)
				id_getMyFriendsScoresAdjacent_I = JNIEnv.GetMethodID (class_ref, "getMyFriendsScoresAdjacent", "(I)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getMyFriendsScoresAdjacent_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_getMyGlobalScores_I;
#pragma warning disable 0169
		/// <summary>
		/// One-time delegate creation for getMyGlobalScores.
		/// </summary>
		static Delegate GetGetMyGlobalScores_IHandler ()
		{
			if (cb_getMyGlobalScores_I == null)
				cb_getMyGlobalScores_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetMyGlobalScores_I);
			return cb_getMyGlobalScores_I;
		}

		/// <summary>
		/// Forwards the int to the managed GetMyGlobalScores and converts its IList result into a
		/// local Java list handle.
		/// </summary>
		static IntPtr n_GetMyGlobalScores_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetMyGlobalScores (p0));
		}
#pragma warning restore 0169

		IntPtr id_getMyGlobalScores_I;
		/// <summary>
		/// Same one-slot argument layout as GetMyFriendsScores, aimed at getMyGlobalScores.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetMyGlobalScores (int p0)
		{
			if (id_getMyGlobalScores_I == IntPtr.Zero)
				id_getMyGlobalScores_I = JNIEnv.GetMethodID (class_ref, "getMyGlobalScores", "(I)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getMyGlobalScores_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_getMyGlobalScoresAdjacent_I;
#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for getMyGlobalScoresAdjacent after first building it.
		/// </summary>
		static Delegate GetGetMyGlobalScoresAdjacent_IHandler ()
		{
			if (cb_getMyGlobalScoresAdjacent_I == null)
				cb_getMyGlobalScoresAdjacent_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetMyGlobalScoresAdjacent_I);
			return cb_getMyGlobalScoresAdjacent_I;
		}

		/// <summary>
		/// Routes the Java call to the managed GetMyGlobalScoresAdjacent and returns the list as a
		/// Java reference.
		/// </summary>
		static IntPtr n_GetMyGlobalScoresAdjacent_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetMyGlobalScoresAdjacent (p0));
		}
#pragma warning restore 0169

		IntPtr id_getMyGlobalScoresAdjacent_I;
		/// <summary>
		/// One-int query whose method ID is resolved once against class_ref and reused on later
		/// calls.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetMyGlobalScoresAdjacent (int p0)
		{
			if (id_getMyGlobalScoresAdjacent_I == IntPtr.Zero)
				id_getMyGlobalScoresAdjacent_I = JNIEnv.GetMethodID (class_ref, "getMyGlobalScoresAdjacent", "(I)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getMyGlobalScoresAdjacent_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_;
#pragma warning disable 0169
		/// <summary>
		/// Here the argument is an object, so the delegate shape carries a third IntPtr for the
		/// request handle instead of an int.
		/// </summary>
		static Delegate GetGetScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_Handler ()
		{
			if (cb_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ == null)
				cb_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_);
			return cb_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_;
		}

		/// <summary>
		/// Both the this handle and the request handle are borrowed with DoNotTransfer. The request
		/// is wrapped as a managed RaveLeaderboardsRequest peer before GetScores runs.
		/// </summary>
		static IntPtr n_GetScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest p0 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.GetScores (p0));
		}
#pragma warning restore 0169

		IntPtr id_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_;
		/// <summary>
		/// new JValue(p0) passes the Java handle behind the request object. GetMethodID matches the
		/// full descriptor, so the request class named in
		/// "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)" must stay in step with the Java
		/// declaration or the lookup fails.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> GetScores (global::CO.Valmelia.Sdk.Core.RaveLeaderboardsRequest p0)
		{
			if (id_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ == IntPtr.Zero)
				id_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_ = JNIEnv.GetMethodID (class_ref, "getScores", "(Lco/valmelia/sdk/core/RaveLeaderboardsRequest;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getScores_Lco_valmelia_sdk_core_RaveLeaderboardsRequest_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_submitScore_ILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// Uses Action rather than Func, because submitScore's "V" descriptor returns nothing to
		/// Java.
		/// </summary>
		static Delegate GetSubmitScore_ILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_submitScore_ILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_submitScore_ILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_SubmitScore_ILco_valmelia_sdk_RaveCompletionListener_);
			return cb_submitScore_ILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Borrows both the this handle and the listener handle, wraps the listener as
		/// IRaveCompletionListener, and calls SubmitScore. There is no result to convert.
		/// </summary>
		static void n_SubmitScore_ILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SubmitScore (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_submitScore_ILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// The int and the listener's Java handle fill the two JValue slots in declaration order.
		/// CallVoidMethod returns nothing, so no reference is left to release.
		/// </summary>
		public unsafe void SubmitScore (int p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_submitScore_ILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_submitScore_ILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "submitScore", "(ILco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_submitScore_ILco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		static System.Delegate cb_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// Delegate shape with two ints, a listener handle, and a returned list handle, matching
		/// updateFriendsScores.
		/// </summary>
		static Delegate GetUpdateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr, IntPtr>) n_UpdateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Wraps the borrowed listener, calls the managed UpdateFriendsScores with both ints, and
		/// converts the returned IList into a Java list reference.
		/// </summary>
		static IntPtr n_UpdateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p2 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.UpdateFriendsScores (p0, p1, p2));
		}
#pragma warning restore 0169

		IntPtr id_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Three JValue slots hold p0, p1 and the listener, in the order of
		/// "(IILco/valmelia/sdk/RaveCompletionListener;)". Besides taking the listener, the call
		/// also returns a list, which is wrapped through FromJniHandle.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> UpdateFriendsScores (int p0, int p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2)
		{
			if (id_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateFriendsScores", "(IILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_updateFriendsScores_IILco_valmelia_sdk_RaveCompletionListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the updateGlobalScores callback delegate once and keeps it.
		/// </summary>
		static Delegate GetUpdateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr, IntPtr>) n_UpdateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Same argument handling as the friends update callback, but it calls the managed
		/// UpdateGlobalScores.
		/// </summary>
		static IntPtr n_UpdateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p2 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.UpdateGlobalScores (p0, p1, p2));
		}
#pragma warning restore 0169

		IntPtr id_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Three-argument call to updateGlobalScores. Its slot order and list wrapping match
		/// UpdateFriendsScores.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> UpdateGlobalScores (int p0, int p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2)
		{
			if (id_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateGlobalScores", "(IILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_updateGlobalScores_IILco_valmelia_sdk_RaveCompletionListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// Delegate for updateMyFriendsScores: one int, a listener handle, and a returned list
		/// handle.
		/// </summary>
		static Delegate GetUpdateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_UpdateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Wraps the borrowed listener, forwards the int and listener to UpdateMyFriendsScores, and
		/// returns the list handle to Java.
		/// </summary>
		static IntPtr n_UpdateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.UpdateMyFriendsScores (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Single int plus listener, matching "(ILco/valmelia/sdk/RaveCompletionListener;)". The
		/// returned list is wrapped the same way as in the other list methods.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyFriendsScores (int p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateMyFriendsScores", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_updateMyFriendsScores_ILco_valmelia_sdk_RaveCompletionListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for updateMyFriendsScoresAdjacent after it is first requested.
		/// </summary>
		static Delegate GetUpdateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_UpdateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Passes the int and the wrapped listener to the managed UpdateMyFriendsScoresAdjacent and
		/// returns its list as a Java reference.
		/// </summary>
		static IntPtr n_UpdateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.UpdateMyFriendsScoresAdjacent (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Two-slot argument array, int first and then listener, matching
		/// "(ILco/valmelia/sdk/RaveCompletionListener;)". The list result's local reference is
		/// owned by the wrapper.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyFriendsScoresAdjacent (int p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateMyFriendsScoresAdjacent", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_updateMyFriendsScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// One-time delegate creation for updateMyGlobalScores.
		/// </summary>
		static Delegate GetUpdateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_UpdateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Forwards the int and the wrapped listener to the managed UpdateMyGlobalScores and
		/// converts its IList into a Java list handle.
		/// </summary>
		static IntPtr n_UpdateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.UpdateMyGlobalScores (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Same two-slot layout as UpdateMyFriendsScores, bound to updateMyGlobalScores.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyGlobalScores (int p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateMyGlobalScores", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_updateMyGlobalScores_ILco_valmelia_sdk_RaveCompletionListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		static System.Delegate cb_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		/// <summary>
		/// Caches the updateMyGlobalScoresAdjacent callback delegate once it has been created.
		/// </summary>
		static Delegate GetUpdateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_UpdateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Routes the Java call, with its int and borrowed listener, to the managed
		/// UpdateMyGlobalScoresAdjacent.
		/// </summary>
		static IntPtr n_UpdateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			CO.Valmelia.Sdk.Core.IRaveLeaderboard __this = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.ToLocalJniHandle (__this.UpdateMyGlobalScoresAdjacent (p0, p1));
		}
#pragma warning restore 0169

		IntPtr id_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Int and listener go into slots 0 and 1. The method ID is found once, and the returned
		/// list wrapper takes the local reference.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::CO.Valmelia.Sdk.Core.IRaveScore> UpdateMyGlobalScoresAdjacent (int p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateMyGlobalScoresAdjacent", "(ILco/valmelia/sdk/RaveCompletionListener;)Ljava/util/List;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			return JavaList<CO.Valmelia.Sdk.Core.IRaveScore>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_updateMyGlobalScoresAdjacent_ILco_valmelia_sdk_RaveCompletionListener_, __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Found once when the type is first initialized and shared by all instances. In this file
		/// it is used only by Validate, to test incoming handles against the RaveLeaderboard
		/// interface.
		/// </summary>
		private new static readonly IntPtr java_class_ref = JNIEnv.FindClass ("co/valmelia/sdk/core/RaveLeaderboard");

				/// <summary>
				/// Reports the per-instance class_ref, not the static interface reference, to the
				/// Java.Lang.Object base.
				/// </summary>
				protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports this invoker type to the base class as the managed type paired with class_ref.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IRaveLeaderboardInvoker); }
		}

		/// <summary>
		/// Global reference to the runtime class of the wrapped object rather than the interface.
		/// Every GetMethodID call above resolves against it. It is zero before the constructor body
		/// runs and again after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the result typed as IRaveLeaderboard. The transfer flag decides whether
		/// ownership of the handle passes to the returned object.
		/// </summary>
		public static new CO.Valmelia.Sdk.Core.IRaveLeaderboard GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.Core.IRaveLeaderboard> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor's argument list, so a handle that is not a
		/// RaveLeaderboard is rejected before the base class stores it. The exception message names
		/// the instance's Java class and the target interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "co.valmelia.sdk.core.RaveLeaderboard"));
			return handle;
		}

		/// <summary>
		/// Frees the class global reference before the base disposes the object itself. Resetting
		/// class_ref to zero makes a second Dispose skip DeleteGlobalRef instead of deleting the
		/// same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Order matters here. Validate checks the handle, the base stores it, and only then can
		/// GetObjectClass read Handle. GetObjectClass yields a local reference, which is promoted
		/// to a global one so it outlives the current JNI frame. The local copy is deleted right
		/// away so it does not accumulate.
		/// </summary>
		public IRaveLeaderboardInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

	}
}
