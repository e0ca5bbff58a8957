/*
 * Exposes the static API of the Java class com/ironsource/mediationsdk/IronSource, and its nested
 * AD_UNIT enum, to .NET for Android code through JNI. Every static wrapper follows the same path:
 * it names the Java method by a "name.signature" key and turns managed arguments into JNI values
 * (borrowed object handles, temporary Java strings, arrays, lists or maps). It then invokes the
 * method through the shared _members table, turns any returned reference back into a managed
 * value, and frees its temporary local references in a finally block. The instance events near the
 * end adapt Java listener interfaces into .NET events. Each group of events shares one listener
 * implementor, which is created and registered through the matching static Set...Listener method
 * on first subscription and replaced by null once EventHelper finds it empty. AD_UNIT applies the
 * same pattern to enum constants, valueOf and values.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Lorvodor.Mediationsdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']"
	[global::Android.Runtime.Register ("com/ironsource/mediationsdk/IronSource", DoNotGenerateAcw=true)]
	public abstract class IronSource : global::Java.Lang.Object {

		/// <summary>
		/// Member table for the Java class named here; every constructor, method and field call in
		/// this class resolves its JNI member through it using the "name.signature" key held in
		/// each __id. A key that does not match the Java declaration exactly fails when the call is
		/// made, not at build time. Being static and readonly, it is shared by all instances and
		/// all static wrappers.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/ironsource/mediationsdk/IronSource", typeof (IronSource));

		/// <summary>
		/// JNI class reference for the bound Java class, read from _members; the new modifier hides
		/// the base Java.Lang.Object member of the same name, so code asking this type gets this
		/// Java class rather than java.lang.Object.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base Java.Lang.Object machinery this type's member table, so instance-level
		/// calls it makes resolve against this Java class instead of the base one.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, reports to the base binding runtime which Java class and
		/// managed type this binding stops at; a managed subclass has a GetType() different from
		/// the value returned below.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed type registered in _members, which is IronSource itself, not the runtime type of
		/// a subclass instance.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether the
		/// wrapper takes over the passed reference or leaves ownership with the caller.
		/// </summary>
		protected IronSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/constructor[@name='IronSource' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe IronSource () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call received IntPtr.Zero, so a non-zero Handle here means a Java peer was
			// already bound to this object before the body ran, and the body must not create a
			// second Java instance.
			if (Handle != IntPtr.Zero) {
				return;
			}

			JniObjectReference o;
			// StartCreateInstance gets GetType() rather than typeof(IronSource), so the Java
			// object created matches the runtime type of the managed object; as the class is
			// abstract, only subclass constructors reach this point. The "()V" key selects the
			// no-argument Java constructor.
			o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef makes this object take over the local reference returned above and
			// keep a longer-lived reference in Handle instead; without this step Handle would stay
			// zero and later instance calls would have no Java object to target.
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the Java constructor on the object just bound by SetHandle; it has to come
			// after SetHandle so that any call the Java constructor makes back into managed code
			// already finds this peer.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		public static unsafe string ISDemandOnlyBiddingData {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getISDemandOnlyBiddingData' and count(parameter)=0]"
			[Register ("getISDemandOnlyBiddingData", "()Ljava/lang/String;", "")]
			get {
				// The key joins the Java method name and its JNI signature: "()" means no
				// parameters and "Ljava/lang/String;" a String return, and both halves must match
				// the Java declaration exactly.
				const string __id = "getISDemandOnlyBiddingData.()Ljava/lang/String;";

				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Converts the returned java.lang.String into a managed string and, because of
				// TransferLocalRef, deletes the local reference afterwards; a null Java result
				// comes back as null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public static unsafe bool IsInterstitialReady {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isInterstitialReady' and count(parameter)=0]"
			[Register ("isInterstitialReady", "()Z", "")]
			get {
				// "()Z" is a no-argument method returning a Java boolean, which is why
				// InvokeBooleanMethod is used here rather than InvokeObjectMethod.
				const string __id = "isInterstitialReady.()Z";

				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, null);
				return __rm;
			}
		}

		public static unsafe bool IsOfferwallAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isOfferwallAvailable' and count(parameter)=0]"
			[Register ("isOfferwallAvailable", "()Z", "")]
			get {
				// The value is fetched from Java on every read and never stored here, so two reads
				// in a row can differ if the Java side's state changes between them.
				const string __id = "isOfferwallAvailable.()Z";

				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, null);
				return __rm;
			}
		}

		public static unsafe bool IsRewardedVideoAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isRewardedVideoAvailable' and count(parameter)=0]"
			[Register ("isRewardedVideoAvailable", "()Z", "")]
			get {
				// Read-only static property: no IronSource instance is needed, and each read is a
				// fresh JNI call.
				const string __id = "isRewardedVideoAvailable.()Z";

				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='clearRewardedVideoServerParameters' and count(parameter)=0]"
		[Register ("clearRewardedVideoServerParameters", "()V", "")]
		public static unsafe void ClearRewardedVideoServerParameters ()
		{
			// "()V" marks a void Java method with no arguments, so InvokeVoidMethod gets null
			// instead of an argument block.
			const string __id = "clearRewardedVideoServerParameters.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='createBanner' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='com.ironsource.mediationsdk.ISBannerSize']]"
		[Register ("createBanner", "(Landroid/app/Activity;Lcom/ironsource/mediationsdk/ISBannerSize;)Lcom/ironsource/mediationsdk/IronSourceBannerLayout;", "")]
		public static unsafe global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout CreateBanner (global::Android.App.Activity activity, global::Com.Lorvodor.Mediationsdk.ISBannerSize size)
		{
			// One Activity and one ISBannerSize go in and an IronSourceBannerLayout comes out; the
			// slots in __args must follow the order inside the parentheses of this signature.
			const string __id = "createBanner.(Landroid/app/Activity;Lcom/ironsource/mediationsdk/ISBannerSize;)Lcom/ironsource/mediationsdk/IronSourceBannerLayout;";
			// The argument block lives on the stack only for the duration of this call, which is
			// why the method is unsafe; its length, 2, must equal the number of parameters in the
			// signature.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// A null activity is sent as IntPtr.Zero, which Java receives as null; otherwise the
			// handle of the activity's existing Java object is passed, and this method creates no
			// reference that it would have to free.
			__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			// The null check runs before the cast to Java.Lang.Object, so the cast is never
			// applied to a null size.
			__args [1] = new JniArgumentValue ((size == null) ? IntPtr.Zero : ((global::Java.Lang.Object) size).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// GetObject wraps the returned reference in an IronSourceBannerLayout peer and
			// releases the local reference; a null Java result gives null. This object is what
			// LoadBanner and DestroyBanner later take back by handle.
			return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='destroyBanner' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout']]"
		[Register ("destroyBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V", "")]
		public static unsafe void DestroyBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout banner)
		{
			// Only borrows the handle of banner; nothing is allocated, so unlike the string-taking
			// wrappers there is no finally block.
			const string __id = "destroyBanner.(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null banner reaches Java as null rather than raising a managed exception here.
			__args [0] = new JniArgumentValue ((banner == null) ? IntPtr.Zero : ((global::Java.Lang.Object) banner).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getAdvertiserId' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getAdvertiserId", "(Landroid/content/Context;)Ljava/lang/String;", "")]
		public static unsafe string GetAdvertiserId (global::Android.Content.Context context)
		{
			// Takes an Android Context rather than an Activity, so any Activity, Service or
			// application context can be passed.
			const string __id = "getAdvertiserId.(Landroid/content/Context;)Ljava/lang/String;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// Same conversion as ISDemandOnlyBiddingData: the local reference is released and a
			// null Java string becomes null.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getInterstitialPlacementInfo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getInterstitialPlacementInfo", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/InterstitialPlacement;", "")]
		public static unsafe global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement GetInterstitialPlacementInfo (string placementName)
		{
			const string __id = "getInterstitialPlacementInfo.(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/InterstitialPlacement;";
			// NewString creates a Java string as a local reference owned by this method; a null
			// placementName yields IntPtr.Zero, which Java sees as null. It is created before the
			// try so that the finally block only deletes a reference that was actually made.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The return value is fully built before the finally block runs, so deleting
				// native_placementName afterwards cannot affect the returned
				// InterstitialPlacement.
				return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.InterstitialPlacement> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs on both normal return and exception, so the temporary string is released
				// even when the Java call throws; without it, repeated calls would keep adding
				// entries to the thread's JNI local-reference table.
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getOfferwallCredits' and count(parameter)=0]"
		[Register ("getOfferwallCredits", "()V", "")]
		public static unsafe void GetOfferwallCredits ()
		{
			// Void and argument-free: this call returns nothing to the caller.
			const string __id = "getOfferwallCredits.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='getRewardedVideoPlacementInfo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getRewardedVideoPlacementInfo", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/Placement;", "")]
		public static unsafe global::Com.Lorvodor.Mediationsdk.Model.Placement GetRewardedVideoPlacementInfo (string placementName)
		{
			// Same steps as GetInterstitialPlacementInfo, but the Java return type is
			// model/Placement, so the result is wrapped as Model.Placement and the two result
			// types are not interchangeable.
			const string __id = "getRewardedVideoPlacementInfo.(Ljava/lang/String;)Lcom/ironsource/mediationsdk/model/Placement;";
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Model.Placement> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='init' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String']]"
		[Register ("init", "(Landroid/app/Activity;Ljava/lang/String;)V", "")]
		public static unsafe void Init (global::Android.App.Activity activity, string appKey)
		{
			// Two-argument overload: no AD_UNIT array is sent, and the JNI signature differs from
			// the three-argument overload only by that missing array.
			const string __id = "init.(Landroid/app/Activity;Ljava/lang/String;)V";
			// appKey becomes a temporary Java string; a null appKey reaches Java as null.
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				__args [1] = new JniArgumentValue (native_appKey);
				// The activity handle is only borrowed, so native_appKey is the single reference
				// the finally block has to free.
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appKey);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.ironsource.mediationsdk.IronSource.AD_UNIT...']]"
		[Register ("init", "(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V", "")]
		public static unsafe void Init (global::Android.App.Activity activity, string appKey, params global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[] adUnits)
		{
			// The "[L...;" part of the signature is a Java array of AD_UNIT, which is how the
			// params array reaches Java; "$" separates the nested enum from its outer class in JNI
			// names.
			const string __id = "init.(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V";
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			// NewArray builds a Java AD_UNIT[] referring to the Java objects behind the managed
			// elements. Because of params, a call such as Init(activity, key, AD_UNIT.Banner,
			// AD_UNIT.RewardedVideo) arrives here as a two-element managed array and becomes a
			// two-element Java array.
			IntPtr native_adUnits = JNIEnv.NewArray (adUnits);
			try {
				// Three slots, filled in signature order: activity, app key, ad-unit array.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				__args [1] = new JniArgumentValue (native_appKey);
				__args [2] = new JniArgumentValue (native_adUnits);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// The key string is freed unconditionally, as in the other string-taking wrappers.
				JNIEnv.DeleteLocalRef (native_appKey);
				// Only a non-null adUnits has a managed array to copy back into, so the copy-back
				// and the delete are tied to this check.
				if (adUnits != null) {
					// Copies the Java array's elements back into the caller's adUnits, so any
					// entries Java replaced during the call are visible afterwards; the copy must
					// happen before the local reference is deleted on the next line.
					JNIEnv.CopyArray (native_adUnits, adUnits);
					JNIEnv.DeleteLocalRef (native_adUnits);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='initISDemandOnly' and count(parameter)=3 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.ironsource.mediationsdk.IronSource.AD_UNIT...']]"
		[Register ("initISDemandOnly", "(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V", "")]
		public static unsafe void InitISDemandOnly (global::Android.App.Activity activity, string appKey, params global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[] adUnits)
		{
			// Same conversion and cleanup as the three-argument Init; only the Java method name
			// differs, so a change to the array handling in one should be mirrored in the other.
			const string __id = "initISDemandOnly.(Landroid/app/Activity;Ljava/lang/String;[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;)V";
			IntPtr native_appKey = JNIEnv.NewString (appKey);
			IntPtr native_adUnits = JNIEnv.NewArray (adUnits);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				__args [1] = new JniArgumentValue (native_appKey);
				__args [2] = new JniArgumentValue (native_adUnits);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_appKey);
				if (adUnits != null) {
					JNIEnv.CopyArray (native_adUnits, adUnits);
					JNIEnv.DeleteLocalRef (native_adUnits);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isBannerPlacementCapped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isBannerPlacementCapped", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsBannerPlacementCapped (string placementName)
		{
			// "(Ljava/lang/String;)Z": one string in, boolean out; the boolean is already in __rm
			// before the finally block frees the string.
			const string __id = "isBannerPlacementCapped.(Ljava/lang/String;)Z";
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isISDemandOnlyInterstitialReady' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isISDemandOnlyInterstitialReady", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsISDemandOnlyInterstitialReady (string instanceId)
		{
			// instanceId is passed as a plain Java string; this and the other ISDemandOnly
			// wrappers take an instance id where the non-ISDemandOnly ones take a placement name.
			const string __id = "isISDemandOnlyInterstitialReady.(Ljava/lang/String;)Z";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_instanceId);
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isISDemandOnlyRewardedVideoAvailable' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isISDemandOnlyRewardedVideoAvailable", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsISDemandOnlyRewardedVideoAvailable (string instanceId)
		{
			// Same steps as IsISDemandOnlyInterstitialReady, aimed at the rewarded-video Java
			// method.
			const string __id = "isISDemandOnlyRewardedVideoAvailable.(Ljava/lang/String;)Z";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_instanceId);
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isInterstitialPlacementCapped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isInterstitialPlacementCapped", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsInterstitialPlacementCapped (string placementName)
		{
			// Same shape as IsBannerPlacementCapped; only the target Java method differs.
			const string __id = "isInterstitialPlacementCapped.(Ljava/lang/String;)Z";
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='isRewardedVideoPlacementCapped' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isRewardedVideoPlacementCapped", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool IsRewardedVideoPlacementCapped (string placementName)
		{
			// Same shape again, for the rewarded-video placement check.
			const string __id = "isRewardedVideoPlacementCapped.(Ljava/lang/String;)Z";
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadBanner' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout']]"
		[Register ("loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V", "")]
		public static unsafe void LoadBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout banner)
		{
			// Single-argument overload: sends only the banner handle, with no placement name and
			// therefore no string to free.
			const string __id = "loadBanner.(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((banner == null) ? IntPtr.Zero : ((global::Java.Lang.Object) banner).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadBanner' and count(parameter)=2 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceBannerLayout'] and parameter[2][@type='java.lang.String']]"
		[Register ("loadBanner", "(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;Ljava/lang/String;)V", "")]
		public static unsafe void LoadBanner (global::Com.Lorvodor.Mediationsdk.IronSourceBannerLayout banner, string placementName)
		{
			// Overloads share the Java name loadBanner and are told apart only by this signature,
			// which adds a String after the banner.
			const string __id = "loadBanner.(Lcom/ironsource/mediationsdk/IronSourceBannerLayout;Ljava/lang/String;)V";
			// The placement name is the only argument in this overload that needs a temporary Java
			// string.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((banner == null) ? IntPtr.Zero : ((global::Java.Lang.Object) banner).Handle);
				__args [1] = new JniArgumentValue (native_placementName);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadISDemandOnlyInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadISDemandOnlyInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void LoadISDemandOnlyInterstitial (string instanceId)
		{
			// One temporary string, freed in finally whether or not the Java call throws.
			const string __id = "loadISDemandOnlyInterstitial.(Ljava/lang/String;)V";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_instanceId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadISDemandOnlyInterstitialWithAdm' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("loadISDemandOnlyInterstitialWithAdm", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void LoadISDemandOnlyInterstitialWithAdm (string instanceId, string adm)
		{
			const string __id = "loadISDemandOnlyInterstitialWithAdm.(Ljava/lang/String;Ljava/lang/String;)V";
			// Both strings are created before the try, instanceId first, and each is deleted
			// separately in the finally block.
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			IntPtr native_adm = JNIEnv.NewString (adm);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_instanceId);
				// The second slot holds adm, matching the second String in the signature.
				__args [1] = new JniArgumentValue (native_adm);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
				JNIEnv.DeleteLocalRef (native_adm);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadISDemandOnlyRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("loadISDemandOnlyRewardedVideo", "(Ljava/lang/String;)V", "")]
		public static unsafe void LoadISDemandOnlyRewardedVideo (string instanceId)
		{
			// Same steps as LoadISDemandOnlyInterstitial, aimed at the rewarded-video Java method.
			const string __id = "loadISDemandOnlyRewardedVideo.(Ljava/lang/String;)V";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_instanceId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadISDemandOnlyRewardedVideoWithAdm' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("loadISDemandOnlyRewardedVideoWithAdm", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void LoadISDemandOnlyRewardedVideoWithAdm (string instanceId, string adm)
		{
			// Same two-string handling as LoadISDemandOnlyInterstitialWithAdm: instance id first,
			// adm second, as the signature orders them.
			const string __id = "loadISDemandOnlyRewardedVideoWithAdm.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			IntPtr native_adm = JNIEnv.NewString (adm);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_instanceId);
				__args [1] = new JniArgumentValue (native_adm);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
				JNIEnv.DeleteLocalRef (native_adm);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='loadInterstitial' and count(parameter)=0]"
		[Register ("loadInterstitial", "()V", "")]
		public static unsafe void LoadInterstitial ()
		{
			// No arguments, so null stands in for the argument block.
			const string __id = "loadInterstitial.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='onPause' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onPause", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnPause (global::Android.App.Activity activity)
		{
			// Sends the activity handle, or Java null when activity is null.
			const string __id = "onPause.(Landroid/app/Activity;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='onResume' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onResume", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnResume (global::Android.App.Activity activity)
		{
			// Same argument handling as OnPause; neither method is hooked to the activity
			// lifecycle in this file, so the caller has to invoke both.
			const string __id = "onResume.(Landroid/app/Activity;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((activity == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='removeInterstitialListener' and count(parameter)=0]"
		[Register ("removeInterstitialListener", "()V", "")]
		public static unsafe void RemoveInterstitialListener ()
		{
			// Void call with no argument block.
			const string __id = "removeInterstitialListener.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='removeOfferwallListener' and count(parameter)=0]"
		[Register ("removeOfferwallListener", "()V", "")]
		public static unsafe void RemoveOfferwallListener ()
		{
			const string __id = "removeOfferwallListener.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='removeRewardedVideoListener' and count(parameter)=0]"
		[Register ("removeRewardedVideoListener", "()V", "")]
		public static unsafe void RemoveRewardedVideoListener ()
		{
			const string __id = "removeRewardedVideoListener.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setAdaptersDebug' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setAdaptersDebug", "(Z)V", "")]
		public static unsafe void SetAdaptersDebug (bool enabled)
		{
			// A .NET bool becomes a JNI boolean argument directly; no reference is created, so
			// there is nothing to free.
			const string __id = "setAdaptersDebug.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enabled);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setConsent' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setConsent", "(Z)V", "")]
		public static unsafe void SetConsent (bool consent)
		{
			// Same single-boolean call shape as SetAdaptersDebug.
			const string __id = "setConsent.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (consent);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setDynamicUserId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setDynamicUserId", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool SetDynamicUserId (string dynamicUserId)
		{
			// Unlike SetUserId, this Java method returns a boolean ("Z" after the parentheses),
			// which is passed back to the caller unchanged.
			const string __id = "setDynamicUserId.(Ljava/lang/String;)Z";
			IntPtr native_dynamicUserId = JNIEnv.NewString (dynamicUserId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_dynamicUserId);
				var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_dynamicUserId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setImpressionDataListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.impressionData.ImpressionDataListener']]"
		[Register ("setImpressionDataListener", "(Lcom/ironsource/mediationsdk/impressionData/ImpressionDataListener;)V", "")]
		public static unsafe void SetImpressionDataListener (global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListener listener)
		{
			// The parameter is an interface, so it is cast to Java.Lang.Object to reach Handle; a
			// listener that is not a Java.Lang.Object makes that cast throw InvalidCastException.
			// Null sends Java null, which is also what the ImpressionData remove accessor passes
			// once its implementor is empty.
			const string __id = "setImpressionDataListener.(Lcom/ironsource/mediationsdk/impressionData/ImpressionDataListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setLogListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.logger.LogListener']]"
		[Register ("setLogListener", "(Lcom/ironsource/mediationsdk/logger/LogListener;)V", "")]
		public static unsafe void SetLogListener (global::Com.Lorvodor.Mediationsdk.Logger.ILogListener listener)
		{
			// Same cast rule as SetImpressionDataListener; the Log event accessors call this with
			// their implementor or with null.
			const string __id = "setLogListener.(Lcom/ironsource/mediationsdk/logger/LogListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setMediationSegment' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setMediationSegment", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetMediationSegment (string segment)
		{
			// One temporary Java string, released in finally after the call.
			const string __id = "setMediationSegment.(Ljava/lang/String;)V";
			IntPtr native_segment = JNIEnv.NewString (segment);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_segment);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_segment);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setMediationType' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setMediationType", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetMediationType (string mediationType)
		{
			// Same single-string shape as SetMediationSegment, aimed at setMediationType.
			const string __id = "setMediationType.(Ljava/lang/String;)V";
			IntPtr native_mediationType = JNIEnv.NewString (mediationType);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_mediationType);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_mediationType);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setMetaData' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("setMetaData", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void SetMetaData (string key, string value)
		{
			// Key and value become two temporary Java strings, created in parameter order and both
			// deleted in finally, so a throwing Java call still releases them.
			const string __id = "setMetaData.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_key = JNIEnv.NewString (key);
			IntPtr native_value = JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_value);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setMetaData' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.List&lt;java.lang.String&gt;']]"
		[Register ("setMetaData", "(Ljava/lang/String;Ljava/util/List;)V", "")]
		public static unsafe void SetMetaData (string key, IList<string>? values)
		{
			// JNI signatures carry no generic types, so the List<String> of the Java declaration
			// appears here only as Ljava/util/List;.
			const string __id = "setMetaData.(Ljava/lang/String;Ljava/util/List;)V";
			IntPtr native_key = JNIEnv.NewString (key);
			// ToLocalJniHandle gives a local reference to a java.util.List holding the strings; a
			// null values, which the nullable annotation allows, gives a null handle that Java
			// receives as null.
			IntPtr native_values = JavaList<string>.ToLocalJniHandle (values);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_key);
				__args [1] = new JniArgumentValue (native_values);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				// The list reference is a local reference like the key string, so it is released
				// the same way.
				JNIEnv.DeleteLocalRef (native_values);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setOfferwallListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.OfferwallListener']]"
		[Register ("setOfferwallListener", "(Lcom/ironsource/mediationsdk/sdk/OfferwallListener;)V", "")]
		public static unsafe void SetOfferwallListener (global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener listener)
		{
			// The six offerwall event accessors also call this, passing their shared implementor
			// or null.
			const string __id = "setOfferwallListener.(Lcom/ironsource/mediationsdk/sdk/OfferwallListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setRewardedVideoListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.RewardedVideoListener']]"
		[Register ("setRewardedVideoListener", "(Lcom/ironsource/mediationsdk/sdk/RewardedVideoListener;)V", "")]
		public static unsafe void SetRewardedVideoListener (global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener listener)
		{
			// The eight rewarded-video event accessors call this in the same way.
			const string __id = "setRewardedVideoListener.(Lcom/ironsource/mediationsdk/sdk/RewardedVideoListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setRewardedVideoServerParameters' and count(parameter)=1 and parameter[1][@type='java.util.Map&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("setRewardedVideoServerParameters", "(Ljava/util/Map;)V", "")]
		public static unsafe void SetRewardedVideoServerParameters (IDictionary<string, string>? @params)
		{
			const string __id = "setRewardedVideoServerParameters.(Ljava/util/Map;)V";
			// Converts the managed dictionary into a local java.util.Map reference, with null
			// passing through as a null handle; for entries "a" to "1" and "b" to "2" Java
			// receives a two-entry map with those pairs.
			IntPtr native_params = JavaDictionary<string, string>.ToLocalJniHandle (@params);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_params);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_params);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setSegment' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.IronSourceSegment']]"
		[Register ("setSegment", "(Lcom/ironsource/mediationsdk/IronSourceSegment;)V", "")]
		public static unsafe void SetSegment (global::Com.Lorvodor.Mediationsdk.IronSourceSegment segment)
		{
			const string __id = "setSegment.(Lcom/ironsource/mediationsdk/IronSourceSegment;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// IronSourceSegment is a class rather than an interface, so Handle is read directly
			// without the cast used for listener parameters.
			__args [0] = new JniArgumentValue ((segment == null) ? IntPtr.Zero : segment.Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setSegmentListener' and count(parameter)=1 and parameter[1][@type='com.ironsource.mediationsdk.sdk.SegmentListener']]"
		[Register ("setSegmentListener", "(Lcom/ironsource/mediationsdk/sdk/SegmentListener;)V", "")]
		public static unsafe void SetSegmentListener (global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener listener)
		{
			// Called by the Segment event accessors with their implementor or with null.
			const string __id = "setSegmentListener.(Lcom/ironsource/mediationsdk/sdk/SegmentListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='setUserId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setUserId", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetUserId (string userId)
		{
			// One temporary Java string, released in finally.
			const string __id = "setUserId.(Ljava/lang/String;)V";
			IntPtr native_userId = JNIEnv.NewString (userId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_userId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_userId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='shouldTrackNetworkState' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("shouldTrackNetworkState", "(Landroid/content/Context;Z)V", "")]
		public static unsafe void ShouldTrackNetworkState (global::Android.Content.Context context, bool track)
		{
			// Context then boolean, in the order given by "(Landroid/content/Context;Z)".
			const string __id = "shouldTrackNetworkState.(Landroid/content/Context;Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// The boolean goes straight into its slot; the context handle is borrowed, so this
			// method has nothing to free.
			__args [1] = new JniArgumentValue (track);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showISDemandOnlyInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showISDemandOnlyInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowISDemandOnlyInterstitial (string instanceId)
		{
			// instanceId becomes a temporary Java string, freed in finally.
			const string __id = "showISDemandOnlyInterstitial.(Ljava/lang/String;)V";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_instanceId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showISDemandOnlyRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showISDemandOnlyRewardedVideo", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowISDemandOnlyRewardedVideo (string instanceId)
		{
			// Same steps as ShowISDemandOnlyInterstitial, aimed at the rewarded-video Java method.
			const string __id = "showISDemandOnlyRewardedVideo.(Ljava/lang/String;)V";
			IntPtr native_instanceId = JNIEnv.NewString (instanceId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_instanceId);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_instanceId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showInterstitial' and count(parameter)=0]"
		[Register ("showInterstitial", "()V", "")]
		public static unsafe void ShowInterstitial ()
		{
			// This overload and the next share the Java name showInterstitial and are
			// distinguished only by their signatures, "()V" and "(Ljava/lang/String;)V".
			const string __id = "showInterstitial.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showInterstitial' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showInterstitial", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowInterstitial (string placementName)
		{
			const string __id = "showInterstitial.(Ljava/lang/String;)V";
			// A null placementName reaches Java as null, which calls a different Java overload
			// than the no-argument ShowInterstitial.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showOfferwall' and count(parameter)=0]"
		[Register ("showOfferwall", "()V", "")]
		public static unsafe void ShowOfferwall ()
		{
			// Same overload pairing as ShowInterstitial: no argument here, a placement name in the
			// next one.
			const string __id = "showOfferwall.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showOfferwall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showOfferwall", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowOfferwall (string placementName)
		{
			const string __id = "showOfferwall.(Ljava/lang/String;)V";
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showRewardedVideo' and count(parameter)=0]"
		[Register ("showRewardedVideo", "()V", "")]
		public static unsafe void ShowRewardedVideo ()
		{
			// Same overload pairing: no argument here, a placement name in the next one.
			const string __id = "showRewardedVideo.()V";
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource']/method[@name='showRewardedVideo' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("showRewardedVideo", "(Ljava/lang/String;)V", "")]
		public static unsafe void ShowRewardedVideo (string placementName)
		{
			const string __id = "showRewardedVideo.(Ljava/lang/String;)V";
			// The placement string is temporary and is released in finally.
			IntPtr native_placementName = JNIEnv.NewString (placementName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_placementName);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_placementName);
			}
		}

		/// <summary>
		/// Subscriptions go through EventHelper, which keeps one IImpressionDataListenerImplementor
		/// for this IronSource instance and adds handlers to its Handler delegate. The event
		/// belongs to the instance, but the implementor is registered through the static
		/// SetImpressionDataListener that every instance uses.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.ImpressionData.ImpressionDataEventArgs> ImpressionData {
			add {
				// AddEventHandler reuses the implementor held by the weak reference if it is still
				// alive; otherwise it creates one through
				// __CreateIImpressionDataListenerImplementor, stores it in the weak reference and
				// passes it to SetImpressionDataListener. The last lambda then adds value to that
				// implementor's Handler.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListener, global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListenerImplementor> (
						ref weak_implementor_SetImpressionDataListener,
						__CreateIImpressionDataListenerImplementor,
						SetImpressionDataListener,
						__h => __h.Handler += value);
			}
			remove {
				// RemoveEventHandler does nothing when no live implementor is held; otherwise it
				// removes value from Handler and, when __IsEmpty reports the implementor empty,
				// calls SetImpressionDataListener(null) and clears the weak reference, so the next
				// add creates and registers a fresh implementor.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListener, global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListenerImplementor> (
						ref weak_implementor_SetImpressionDataListener,
						global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListenerImplementor.__IsEmpty,
						__v => SetImpressionDataListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Null until the first subscription and again after the implementor is found empty; being
		/// weak, it does not by itself keep the implementor alive.
		/// </summary>
		WeakReference weak_implementor_SetImpressionDataListener;

		/// <summary>
		/// Factory handed to EventHelper, invoked only when no live implementor exists; the new
		/// implementor receives this instance.
		/// </summary>
		global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListenerImplementor __CreateIImpressionDataListenerImplementor ()
		{
			return new global::Com.Lorvodor.Mediationsdk.ImpressionData.IImpressionDataListenerImplementor (this);
		}

		/// <summary>
		/// Same add and remove cycle as ImpressionData, with its own weak field and SetLogListener
		/// as the setter.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Logger.LogEventArgs> Log {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Logger.ILogListener, global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor> (
						ref weak_implementor_SetLogListener,
						__CreateILogListenerImplementor,
						SetLogListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Logger.ILogListener, global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor> (
						ref weak_implementor_SetLogListener,
						global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor.__IsEmpty,
						__v => SetLogListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Holds the Log implementor; null before the first Log subscription and after it is
		/// cleared.
		/// </summary>
		WeakReference weak_implementor_SetLogListener;

		/// <summary>
		/// Factory used only when weak_implementor_SetLogListener holds no live implementor.
		/// </summary>
		global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor __CreateILogListenerImplementor ()
		{
			return new global::Com.Lorvodor.Mediationsdk.Logger.ILogListenerImplementor (this);
		}

		/// <summary>
		/// First of six offerwall events that share weak_implementor_SetOfferwallListener:
		/// subscribing to any of them creates and registers one IOfferwallListenerImplementor, and
		/// later subscriptions to the others only attach another delegate to it.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.GetOfferwallCreditsFailedEventArgs> GetOfferwallCreditsFailed {
			add {
				// Attaches value to OnGetOfferwallCreditsFailedHandler alone; the other delegates
				// on the shared implementor are left as they are.
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						__CreateIOfferwallListenerImplementor,
						SetOfferwallListener,
						__h => __h.OnGetOfferwallCreditsFailedHandler += value);
			}
			remove {
				// The Java listener is cleared only when IOfferwallListenerImplementor.__IsEmpty
				// reports the shared implementor empty, not merely when this one event loses its
				// last handler.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty,
						__v => SetOfferwallListener (null),
						__h => __h.OnGetOfferwallCreditsFailedHandler -= value);
			}
		}

		/// <summary>
		/// Uses the shared offerwall implementor and touches only its OnOfferwallAdCreditedHandler
		/// delegate.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.OfferwallAdCreditedEventArgs> OfferwallAdCredited {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						__CreateIOfferwallListenerImplementor,
						SetOfferwallListener,
						__h => __h.OnOfferwallAdCreditedHandler += value);
			}
			remove {
				// Removing this handler leaves the other offerwall delegates in place; the
				// listener is unset only through the __IsEmpty check.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty,
						__v => SetOfferwallListener (null),
						__h => __h.OnOfferwallAdCreditedHandler -= value);
			}
		}

		/// <summary>
		/// Uses the shared offerwall implementor and touches only OnOfferwallAvailableHandler.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.OfferwallAvailableEventArgs> OfferwallAvailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						__CreateIOfferwallListenerImplementor,
						SetOfferwallListener,
						__h => __h.OnOfferwallAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty,
						__v => SetOfferwallListener (null),
						__h => __h.OnOfferwallAvailableHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler: handlers receive only a sender and EventArgs, no event-specific
		/// data.
		/// </summary>
		public event EventHandler OfferwallClosed {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						__CreateIOfferwallListenerImplementor,
						SetOfferwallListener,
						__h => __h.OnOfferwallClosedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty,
						__v => SetOfferwallListener (null),
						__h => __h.OnOfferwallClosedHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler like OfferwallClosed, on the same shared implementor via
		/// OnOfferwallOpenedHandler.
		/// </summary>
		public event EventHandler OfferwallOpened {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						__CreateIOfferwallListenerImplementor,
						SetOfferwallListener,
						__h => __h.OnOfferwallOpenedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty,
						__v => SetOfferwallListener (null),
						__h => __h.OnOfferwallOpenedHandler -= value);
			}
		}

		/// <summary>
		/// Uses the shared offerwall implementor and touches only OnOfferwallShowFailedHandler.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.OfferwallShowFailedEventArgs> OfferwallShowFailed {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						__CreateIOfferwallListenerImplementor,
						SetOfferwallListener,
						__h => __h.OnOfferwallShowFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor> (
						ref weak_implementor_SetOfferwallListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor.__IsEmpty,
						__v => SetOfferwallListener (null),
						__h => __h.OnOfferwallShowFailedHandler -= value);
			}
		}

		/// <summary>
		/// One weak field serves all six offerwall events; with a field per event, each event would
		/// call SetOfferwallListener with its own implementor.
		/// </summary>
		WeakReference weak_implementor_SetOfferwallListener;

		/// <summary>
		/// Called only when the shared offerwall weak reference holds no live implementor.
		/// </summary>
		global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor __CreateIOfferwallListenerImplementor ()
		{
			return new global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListenerImplementor (this);
		}

		/// <summary>
		/// First of eight rewarded-video events sharing weak_implementor_SetRewardedVideoListener;
		/// the first subscription to any of them creates and registers one
		/// IRewardedVideoListenerImplementor, and each accessor adds to or removes from its own
		/// delegate on it.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAdClickedEventArgs> RewardedVideoAdClicked {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdClickedHandler += value);
			}
			remove {
				// As with the offerwall events, SetRewardedVideoListener(null) runs only when
				// __IsEmpty reports the shared implementor empty.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdClickedHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler on the shared rewarded-video implementor, via
		/// OnRewardedVideoAdClosedHandler.
		/// </summary>
		public event EventHandler RewardedVideoAdClosed {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdClosedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdClosedHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler on the shared implementor, via OnRewardedVideoAdEndedHandler.
		/// </summary>
		public event EventHandler RewardedVideoAdEnded {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdEndedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdEndedHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler on the shared implementor, via OnRewardedVideoAdOpenedHandler.
		/// </summary>
		public event EventHandler RewardedVideoAdOpened {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdOpenedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdOpenedHandler -= value);
			}
		}

		/// <summary>
		/// Carries RewardedVideoAdRewardedEventArgs; attaches to OnRewardedVideoAdRewardedHandler
		/// of the shared implementor.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAdRewardedEventArgs> RewardedVideoAdRewarded {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdRewardedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdRewardedHandler -= value);
			}
		}

		/// <summary>
		/// Carries RewardedVideoAdShowFailedEventArgs; attaches to
		/// OnRewardedVideoAdShowFailedHandler.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAdShowFailedEventArgs> RewardedVideoAdShowFailed {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdShowFailedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdShowFailedHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler on the shared implementor, via OnRewardedVideoAdStartedHandler.
		/// </summary>
		public event EventHandler RewardedVideoAdStarted {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAdStartedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAdStartedHandler -= value);
			}
		}

		/// <summary>
		/// Last of the eight rewarded-video events; attaches to
		/// OnRewardedVideoAvailabilityChangedHandler of the same shared implementor.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.RewardedVideoAvailabilityChangedEventArgs> RewardedVideoAvailabilityChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						__CreateIRewardedVideoListenerImplementor,
						SetRewardedVideoListener,
						__h => __h.OnRewardedVideoAvailabilityChangedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListener, global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor> (
						ref weak_implementor_SetRewardedVideoListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor.__IsEmpty,
						__v => SetRewardedVideoListener (null),
						__h => __h.OnRewardedVideoAvailabilityChangedHandler -= value);
			}
		}

		/// <summary>
		/// One weak field for all eight rewarded-video events, cleared when the shared implementor
		/// is found empty.
		/// </summary>
		WeakReference weak_implementor_SetRewardedVideoListener;

		/// <summary>
		/// Called only when no live rewarded-video implementor is held.
		/// </summary>
		global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor __CreateIRewardedVideoListenerImplementor ()
		{
			return new global::Com.Lorvodor.Mediationsdk.Sdk.IRewardedVideoListenerImplementor (this);
		}

		/// <summary>
		/// Same add and remove cycle as ImpressionData, with SetSegmentListener as the setter and
		/// ISegmentListenerImplementor.Handler as the delegate.
		/// </summary>
		public event EventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.SegmentEventArgs> Segment {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener, global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor> (
						ref weak_implementor_SetSegmentListener,
						__CreateISegmentListenerImplementor,
						SetSegmentListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener, global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor> (
						ref weak_implementor_SetSegmentListener,
						global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor.__IsEmpty,
						__v => SetSegmentListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Holds the Segment implementor; null before the first subscription and after it is
		/// cleared.
		/// </summary>
		WeakReference weak_implementor_SetSegmentListener;

		/// <summary>
		/// Factory used only when the segment weak reference holds no live implementor.
		/// </summary>
		global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor __CreateISegmentListenerImplementor ()
		{
			return new global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListenerImplementor (this);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']"
		[global::Android.Runtime.Register ("com/ironsource/mediationsdk/IronSource$AD_UNIT", DoNotGenerateAcw=true)]
		public sealed class AD_UNIT : global::Java.Lang.Enum {

			/// <summary>
			/// AD_UNIT's own member table, keyed by the nested class's JNI name with "$". Inside
			/// AD_UNIT it hides the outer _members, so the field and method keys below resolve
			/// against the enum class, not IronSource.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/ironsource/mediationsdk/IronSource$AD_UNIT", typeof (AD_UNIT));

			/// <summary>
			/// Hides Java.Lang.Enum's class_ref so this type reports the enum's own Java class.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Lets the base Java.Lang.Enum machinery resolve instance calls against the enum
			/// class.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Same role as the outer ThresholdClass, for the enum class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Same role as the outer ThresholdType, for AD_UNIT.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Internal and the only constructor: AD_UNIT values are obtained solely by wrapping
			/// Java objects, through the static properties, ValueOf or Values, so managed code
			/// cannot add constants.
			/// </summary>
			internal AD_UNIT (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='BANNER']"
			[Register ("BANNER")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT Banner {
				get {
					// Field keys are the field name, a dot, then the field's type descriptor; each
					// read of Banner fetches the Java static field again.
					const string __id = "BANNER.Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;";

					// GetObjectValue returns a local reference to the enum constant held in the
					// static field.
					var __v = _members.StaticFields.GetObjectValue (__id);
					// GetObject wraps the constant as an AD_UNIT and releases the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='OFFERWALL']"
			[Register ("OFFERWALL")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT Offerwall {
				get {
					// Same read-and-wrap steps as Banner, for the OFFERWALL field.
					const string __id = "OFFERWALL.Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='INTERSTITIAL']"
			[Register ("INTERSTITIAL")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT Interstitial {
				get {
					// Same read-and-wrap steps as Banner, for the INTERSTITIAL field.
					const string __id = "INTERSTITIAL.Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/field[@name='REWARDED_VIDEO']"
			[Register ("REWARDED_VIDEO")]
			public static global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT RewardedVideo {
				get {
					// Same read-and-wrap steps as Banner, for the REWARDED_VIDEO field.
					const string __id = "REWARDED_VIDEO.Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;";

					var __v = _members.StaticFields.GetObjectValue (__id);
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;", "")]
			public static unsafe global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT ValueOf (string name)
			{
				// Java's valueOf for enums takes the exact constant name, such as "BANNER", and
				// matching is case-sensitive.
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;";
				// The name becomes a temporary Java string; a null name reaches Java as null.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					// Java's enum valueOf throws IllegalArgumentException when the name matches no
					// constant, and NullPointerException for null; either reaches the caller as a
					// managed exception, with the finally block still freeing the string.
					return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.ironsource.mediationsdk']/class[@name='IronSource.AD_UNIT']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;", "")]
			public static unsafe global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[] Values ()
			{
				// No arguments; Java returns a new array of all constants on each call.
				const string __id = "values.()[Lcom/ironsource/mediationsdk/IronSource$AD_UNIT;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray turns the Java array into a managed AD_UNIT[] and releases the local
				// reference; the cast is needed because GetArray is declared to return a general
				// Array.
				return (global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Lorvodor.Mediationsdk.IronSource.AD_UNIT));
			}
		}
	}
}
