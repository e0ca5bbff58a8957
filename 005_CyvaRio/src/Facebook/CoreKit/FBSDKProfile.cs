/*
 * Wraps the native FBSDKProfile Objective-C class so managed code can build, copy, archive,
 * compare and read profile objects by sending Objective-C messages through the objc_msgSend
 * helpers. Each constructor sets IsDirectBinding by checking whether the runtime type comes from
 * this binding assembly. Each instance member uses that flag to choose between objc_msgSend on
 * Handle and objc_msgSendSuper on SuperHandle, so subclasses from other assemblies still reach the
 * native implementation. Constructors turn managed strings into native string handles, send the
 * matching init selector, adopt the result through InitializeHandle, and then release their
 * temporaries. Static members message the class object in class_ptr, and three string constants
 * are read lazily from the process image and cached in static fields.
 */
using System;
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using CoreFoundation;
using UIKit;
using CoreGraphics;

namespace Facebook.CoreKit {
	/// <summary>
	/// The second argument marks this type as a wrapper for an existing native class of that name,
	/// so the runtime maps native FBSDKProfile instances to this type and does not register a new
	/// Objective-C class for it.
	/// </summary>
	[Register ("FBSDKProfile", true)]
	public class FBSDKProfile : NSObject, INSCoding, INativeObject, IDisposable, INSCopying, INSSecureCoding {
		/// <summary>
		/// Cache for FBSDKProfileChangeNewKey; it stays null until that property is first read and
		/// then holds the looked-up constant.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _FBSDKProfileChangeNewKey;
		/// <summary>
		/// Cache for FBSDKProfileChangeOldKey, filled on first read of its property in the same
		/// way.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _FBSDKProfileChangeOldKey;
		/// <summary>
		/// Cache for FBSDKProfileDidChangeNotification, filled on first read of its property.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static NSString _FBSDKProfileDidChangeNotification;

		/// <summary>
		/// Reports the native class that was resolved once into class_ptr, so the runtime allocates
		/// and identifies instances of this type against FBSDKProfile rather than a base class.
		/// </summary>
		public override NativeHandle ClassHandle {
			get {
				return class_ptr;
			}
		}

		/// <summary>
		/// Rebuilds a profile from an archive by sending initWithCoder: with the coder's handle;
		/// coder must be non-null, because its Handle is read without a check.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public FBSDKProfile (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Only instances whose runtime type is declared in the binding assembly count as
			// direct; a subclass from another assembly fails this test and takes the
			// objc_msgSendSuper branch.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// InitializeHandle replaces the object's handle with the pointer that init
				// returns, and it is given the selector name so that a failed init can be reported
				// with it.
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Lets subclasses construct the managed side without sending any init message; the
		/// subclass is then responsible for initializing the native object itself.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKProfile (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Used when an existing native object has to be surfaced as a managed one; it adopts the
		/// given handle and sends no init.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKProfile (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Creates a profile from identity fields. Only userID is required: the other strings, the
		/// URL and the date may be null and are then passed to native code as nil.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:")]
		public FBSDKProfile (string userID, string firstName, string middleName, string lastName, string name, NSUrl linkURL, NSDate refreshDate) : base (NSObjectFlag.Empty)
		{
			// This is the only argument check, and it runs before any native string is created, so
			// throwing here leaks nothing.
			if (userID == null)
				throw new ArgumentNullException ("userID");
			// GetHandle is an extension that yields a zero handle for a null object, so a missing
			// link URL becomes nil with no exception.
			var nslinkURL = linkURL.GetHandle ();
			var nsrefreshDate = refreshDate.GetHandle ();

			// CreateNative allocates a native string that this constructor owns; a null argument
			// gives a zero handle. Each one must be released after the init call.
			var nsuserID = CFString.CreateNative (userID);
			var nsfirstName = CFString.CreateNative (firstName);
			var nsmiddleName = CFString.CreateNative (middleName);
			var nslastName = CFString.CreateNative (lastName);
			var nsname = CFString.CreateNative (name);
			// The flag has to be set before the dispatch below, which reads it to choose between
			// the direct send and the super send.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:");
			}
			// The temporaries are released only after init has returned. Releasing them earlier
			// would hand the initializer freed strings, and skipping the release would leak one
			// native string per argument.
			CFString.ReleaseNative (nsuserID);
			CFString.ReleaseNative (nsfirstName);
			CFString.ReleaseNative (nsmiddleName);
			CFString.ReleaseNative (nslastName);
			CFString.ReleaseNative (nsname);
		}

		/// <summary>
		/// Same construction as the seven-argument form, plus a picture URL and an email; both may
		/// be null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:")]
		public FBSDKProfile (string userID, string firstName, string middleName, string lastName, string name, NSUrl linkURL, NSDate refreshDate, NSUrl imageURL, string email) : base (NSObjectFlag.Empty)
		{
			if (userID == null)
				throw new ArgumentNullException ("userID");
			// The three object arguments are reduced to raw handles before dispatch; a null
			// becomes a zero handle.
			var nslinkURL = linkURL.GetHandle ();
			var nsrefreshDate = refreshDate.GetHandle ();
			var nsimageURL = imageURL.GetHandle ();

			var nsuserID = CFString.CreateNative (userID);
			var nsfirstName = CFString.CreateNative (firstName);
			var nsmiddleName = CFString.CreateNative (middleName);
			var nslastName = CFString.CreateNative (lastName);
			var nsname = CFString.CreateNative (name);
			// The email is converted like the name strings and released with them at the end of
			// the constructor.
			var nsemail = CFString.CreateNative (email);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:");
			}
			CFString.ReleaseNative (nsuserID);
			CFString.ReleaseNative (nsfirstName);
			CFString.ReleaseNative (nsmiddleName);
			CFString.ReleaseNative (nslastName);
			CFString.ReleaseNative (nsname);
			CFString.ReleaseNative (nsemail);
		}

		/// <summary>
		/// Widest initializer: it adds friend IDs, birthday, an age-range object and a limited flag
		/// to the nine-argument form.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:isLimited:")]
		public FBSDKProfile (string userID, string firstName, string middleName, string lastName, string name, NSUrl linkURL, NSDate refreshDate, NSUrl imageURL, string email, string[] friendIDs, NSDate birthday, FBSDKUserAgeRange ageRange, bool isLimited) : base (NSObjectFlag.Empty)
		{
			if (userID == null)
				throw new ArgumentNullException ("userID");
			var nslinkURL = linkURL.GetHandle ();
			var nsrefreshDate = refreshDate.GetHandle ();
			var nsimageURL = imageURL.GetHandle ();
			var nsbirthday = birthday.GetHandle ();
			// FBSDKUserAgeRange is passed as an object handle; a null age range therefore reaches
			// native code as nil.
			var nsageRange = ageRange.GetHandle ();

			var nsuserID = CFString.CreateNative (userID);
			var nsfirstName = CFString.CreateNative (firstName);
			var nsmiddleName = CFString.CreateNative (middleName);
			var nslastName = CFString.CreateNative (lastName);
			var nsname = CFString.CreateNative (name);
			var nsemail = CFString.CreateNative (email);
			// Converts the managed string array into a native array of strings; a null array stays
			// null, and arr_friendIDs.GetHandle() below then yields a zero handle. An empty array
			// gives an empty native array, not nil.
			var arr_friendIDs = friendIDs == null ? null : NSArray.FromStrings (friendIDs);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// The bool is narrowed to a byte, 1 or 0, to match the one-byte Objective-C BOOL
				// that the selector's last argument expects.
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_bool (this.Handle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:isLimited:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail, arr_friendIDs.GetHandle (), nsbirthday, nsageRange, isLimited ? (byte) 1 : (byte) 0), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:isLimited:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_bool (this.SuperHandle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:isLimited:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail, arr_friendIDs.GetHandle (), nsbirthday, nsageRange, isLimited ? (byte) 1 : (byte) 0), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:isLimited:");
			}
			CFString.ReleaseNative (nsuserID);
			CFString.ReleaseNative (nsfirstName);
			CFString.ReleaseNative (nsmiddleName);
			CFString.ReleaseNative (nslastName);
			CFString.ReleaseNative (nsname);
			CFString.ReleaseNative (nsemail);
			// Disposing the temporary array wrapper gives up this constructor's reference once
			// init has returned; it is skipped when no array was created.
			if (arr_friendIDs != null)
				arr_friendIDs.Dispose ();
		}

		/// <summary>
		/// Ten-argument variant that takes friend IDs but no birthday, age range or limited flag;
		/// its marshalling and cleanup match the wider forms.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:")]
		public FBSDKProfile (string userID, string firstName, string middleName, string lastName, string name, NSUrl linkURL, NSDate refreshDate, NSUrl imageURL, string email, string[] friendIDs) : base (NSObjectFlag.Empty)
		{
			if (userID == null)
				throw new ArgumentNullException ("userID");
			var nslinkURL = linkURL.GetHandle ();
			var nsrefreshDate = refreshDate.GetHandle ();
			var nsimageURL = imageURL.GetHandle ();

			var nsuserID = CFString.CreateNative (userID);
			var nsfirstName = CFString.CreateNative (firstName);
			var nsmiddleName = CFString.CreateNative (middleName);
			var nslastName = CFString.CreateNative (lastName);
			var nsname = CFString.CreateNative (name);
			var nsemail = CFString.CreateNative (email);
			// A null friendIDs passes nil; a non-null array is wrapped only for the duration of
			// this call and disposed at the end.
			var arr_friendIDs = friendIDs == null ? null : NSArray.FromStrings (friendIDs);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail, arr_friendIDs.GetHandle ()), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail, arr_friendIDs.GetHandle ()), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:");
			}
			CFString.ReleaseNative (nsuserID);
			CFString.ReleaseNative (nsfirstName);
			CFString.ReleaseNative (nsmiddleName);
			CFString.ReleaseNative (nslastName);
			CFString.ReleaseNative (nsname);
			CFString.ReleaseNative (nsemail);
			if (arr_friendIDs != null)
				arr_friendIDs.Dispose ();
		}

		/// <summary>
		/// Marked as a designated initializer alongside initWithCoder:. It takes every field except
		/// the limited flag.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[DesignatedInitializer]
		[Export ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:")]
		public FBSDKProfile (string userID, string firstName, string middleName, string lastName, string name, NSUrl linkURL, NSDate refreshDate, NSUrl imageURL, string email, string[] friendIDs, NSDate birthday, FBSDKUserAgeRange ageRange) : base (NSObjectFlag.Empty)
		{
			if (userID == null)
				throw new ArgumentNullException ("userID");
			var nslinkURL = linkURL.GetHandle ();
			var nsrefreshDate = refreshDate.GetHandle ();
			var nsimageURL = imageURL.GetHandle ();
			var nsbirthday = birthday.GetHandle ();
			var nsageRange = ageRange.GetHandle ();

			var nsuserID = CFString.CreateNative (userID);
			var nsfirstName = CFString.CreateNative (firstName);
			var nsmiddleName = CFString.CreateNative (middleName);
			var nslastName = CFString.CreateNative (lastName);
			var nsname = CFString.CreateNative (name);
			var nsemail = CFString.CreateNative (email);
			// Built the same way as in the other list-taking constructors, and disposed only after
			// InitializeHandle has run.
			var arr_friendIDs = friendIDs == null ? null : NSArray.FromStrings (friendIDs);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.Handle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail, arr_friendIDs.GetHandle (), nsbirthday, nsageRange), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle_NativeHandle (this.SuperHandle, Selector.GetHandle ("initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:"), nsuserID, nsfirstName, nsmiddleName, nslastName, nsname, nslinkURL, nsrefreshDate, nsimageURL, nsemail, arr_friendIDs.GetHandle (), nsbirthday, nsageRange), "initWithUserID:firstName:middleName:lastName:name:linkURL:refreshDate:imageURL:email:friendIDs:birthday:ageRange:");
			}
			CFString.ReleaseNative (nsuserID);
			CFString.ReleaseNative (nsfirstName);
			CFString.ReleaseNative (nsmiddleName);
			CFString.ReleaseNative (nslastName);
			CFString.ReleaseNative (nsname);
			CFString.ReleaseNative (nsemail);
			if (arr_friendIDs != null)
				arr_friendIDs.Dispose ();
		}

		/// <summary>
		/// Sends copyWithZone: and wraps whatever handle comes back, so the returned wrapper's type
		/// is decided by the runtime lookup, not fixed to FBSDKProfile. zone must be non-null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("copyWithZone:")]
		[Preserve (Conditional = true)]
		public virtual NSObject Copy (NSZone zone)
		{
			// Unlike the nullable constructor arguments, a null zone is rejected here before any
			// message is sent.
			if (zone == null)
				throw new ArgumentNullException ("zone");
			if (IsDirectBinding) {
				return Runtime.GetNSObject (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
			} else {
				return Runtime.GetNSObject (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
			}
		}

		/// <summary>
		/// Class-level switch sent to class_ptr, not to an instance, so it affects the native class
		/// as a whole; the flag is passed as a one-byte BOOL.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("enableUpdatesOnAccessTokenChange:")]
		public static void EnableUpdatesOnAccessTokenChange (bool enable)
		{
			global::ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, Selector.GetHandle ("enableUpdatesOnAccessTokenChange:"), enable ? (byte) 1 : (byte) 0);
		}

		/// <summary>
		/// Archives this profile by sending encodeWithCoder:; a null encoder throws before the
		/// native call.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("encodeWithCoder:")]
		[Preserve (Conditional = true)]
		public virtual void EncodeTo (NSCoder encoder)
		{
			if (encoder == null)
				throw new ArgumentNullException ("encoder");
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
			}
		}

		/// <summary>
		/// Asks the native object for a picture URL for the given mode and size; a nil result from
		/// native code comes back as null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("imageURLForPictureMode:size:")]
		public virtual NSUrl ImageURLForPictureMode (FBSDKProfilePictureMode mode, CoreGraphics.CGSize size)
		{
			// The enum is widened through ulong to nuint to match the native unsigned integer
			// parameter, and CGSize is passed by value.
			if (IsDirectBinding) {
				return Runtime.GetNSObject<NSUrl> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend_UIntPtr_CGSize (this.Handle, Selector.GetHandle ("imageURLForPictureMode:size:"), (nuint) ((ulong) mode), size));
			} else {
				return Runtime.GetNSObject<NSUrl> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper_UIntPtr_CGSize (this.SuperHandle, Selector.GetHandle ("imageURLForPictureMode:size:"), (nuint) ((ulong) mode), size));
			}
		}

		/// <summary>
		/// Compares profiles with native isEqualToProfile:, not with managed reference or Equals
		/// semantics; a null argument throws instead of returning false.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("isEqualToProfile:")]
		public virtual bool IsEqualToProfile (FBSDKProfile profile)
		{
			if (profile == null)
				throw new ArgumentNullException ("profile");
			byte rv;
			if (IsDirectBinding) {
				rv = global::ApiDefinition.Messaging.bool_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("isEqualToProfile:"), profile.Handle);
			} else {
				rv = global::ApiDefinition.Messaging.bool_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("isEqualToProfile:"), profile.Handle);
			}
			// The native BOOL arrives as a byte, and any nonzero value counts as true.
			return rv != 0;
		}

		/// <summary>
		/// Starts a load of the current profile on the class object, reporting through the optional
		/// completion delegate.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("loadCurrentProfileWithCompletion:")]
		public static unsafe void LoadCurrentProfileWithCompletion ([BlockProxy (typeof (Trampolines.NIDFBSDKProfileBlock))] FBSDKProfileBlock completion)
		{
			// Builds a block literal that wraps the delegate; with a null delegate the literal is
			// still created, so the finally clause can dispose it unconditionally.
			var block = Trampolines.SDFBSDKProfileBlock.CreateNullableBlock (completion);
			try {
				// The pointer stays null when there is no completion, so native code receives a
				// nil block instead of an empty one.
				BlockLiteral* blockPtr = null;
				if (completion is not null) {
					// The block lives on this stack frame, so native code that calls it after this
					// method returns must have copied it during the send.
					blockPtr = &block;
				}
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("loadCurrentProfileWithCompletion:"), (NativeHandle) (IntPtr) blockPtr);
			} finally {
				// Disposal runs even if the send throws, releasing the managed side of the literal
				// once the native call has returned.
				block.Dispose ();
			}
		}

		/// <summary>
		/// Read-only view of the native age-range object; the copy semantic means the native getter
		/// hands out its own copy, and nil becomes null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual FBSDKUserAgeRange AgeRange {
			[Export ("ageRange", ArgumentSemantic.Copy)]
			get {
				FBSDKUserAgeRange rv;
				if (IsDirectBinding) {
					rv = Runtime.GetNSObject<FBSDKUserAgeRange> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("ageRange")));
				} else {
					rv = Runtime.GetNSObject<FBSDKUserAgeRange> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("ageRange")));
				}
				return rv;
			}
		}

		/// <summary>
		/// Birthday as a native date wrapper; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSDate Birthday {
			[Export ("birthday", ArgumentSemantic.Copy)]
			get {
				NSDate rv;
				if (IsDirectBinding) {
					rv = Runtime.GetNSObject<NSDate> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("birthday")));
				} else {
					rv = Runtime.GetNSObject<NSDate> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("birthday")));
				}
				return rv;
			}
		}

		/// <summary>
		/// Process-wide current profile held by the native class. The getter returns null when none
		/// is set.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static FBSDKProfile CurrentProfile {
			[Export ("currentProfile", ArgumentSemantic.Retain)]
			get {
				return Runtime.GetNSObject<FBSDKProfile> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, Selector.GetHandle ("currentProfile")));
			}
			[Export ("setCurrentProfile:", ArgumentSemantic.Retain)]
			set {
				// GetNonNullHandle throws ArgumentNullException naming value, so the current
				// profile cannot be cleared to nil through this setter.
				var arg_value = value.GetNonNullHandle ("value");
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("setCurrentProfile:"), arg_value);
			}
		}

		/// <summary>
		/// Email as a managed string; CFString.FromHandle turns a nil handle into null, so callers
		/// must handle a missing email.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string Email {
			[Export ("email")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("email")));
				} else {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("email")));
				}
			}
		}

		/// <summary>
		/// Given name, converted from the native string on each read; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string FirstName {
			[Export ("firstName")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("firstName")));
				} else {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("firstName")));
				}
			}
		}

		/// <summary>
		/// Friend IDs are converted from the native array into a new managed string array on every
		/// read, so changes to the returned array do not reach the profile; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string[] FriendIDs {
			[Export ("friendIDs", ArgumentSemantic.Copy)]
			get {
				if (IsDirectBinding) {
					return CFArray.StringArrayFromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("friendIDs")));
				} else {
					return CFArray.StringArrayFromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("friendIDs")));
				}
			}
		}

		/// <summary>
		/// Profile image URL as stored on the native object; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSUrl ImageURL {
			[Export ("imageURL")]
			get {
				NSUrl rv;
				if (IsDirectBinding) {
					rv = Runtime.GetNSObject<NSUrl> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("imageURL")));
				} else {
					rv = Runtime.GetNSObject<NSUrl> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("imageURL")));
				}
				return rv;
			}
		}

		/// <summary>
		/// Family name, read fresh from native code each time; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string LastName {
			[Export ("lastName")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("lastName")));
				} else {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("lastName")));
				}
			}
		}

		/// <summary>
		/// Link URL wrapper; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSUrl LinkURL {
			[Export ("linkURL")]
			get {
				NSUrl rv;
				if (IsDirectBinding) {
					rv = Runtime.GetNSObject<NSUrl> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("linkURL")));
				} else {
					rv = Runtime.GetNSObject<NSUrl> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("linkURL")));
				}
				return rv;
			}
		}

		/// <summary>
		/// Middle name; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string MiddleName {
			[Export ("middleName")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("middleName")));
				} else {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("middleName")));
				}
			}
		}

		/// <summary>
		/// Full display name; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string Name {
			[Export ("name")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("name")));
				} else {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("name")));
				}
			}
		}

		/// <summary>
		/// Refresh date from the native object; nil gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSDate RefreshDate {
			[Export ("refreshDate")]
			get {
				NSDate rv;
				if (IsDirectBinding) {
					rv = Runtime.GetNSObject<NSDate> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("refreshDate")));
				} else {
					rv = Runtime.GetNSObject<NSDate> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("refreshDate")));
				}
				return rv;
			}
		}

		/// <summary>
		/// User identifier. The constructors require it to be non-null on input, but this getter
		/// still maps a nil native value to null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string UserID {
			[Export ("userID")]
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("userID")));
				} else {
					return CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("userID")));
				}
			}
		}

		/// <summary>
		/// Exported native constant, looked up by symbol name in the main program image the first
		/// time it is read and cached in _FBSDKProfileChangeNewKey after that.
		/// </summary>
		[Field ("FBSDKProfileChangeNewKey", "__Internal")]
		public static NSString FBSDKProfileChangeNewKey {
			get {
				// There is no locking, so two threads making the first read at the same time can
				// both perform the lookup.
				if (_FBSDKProfileChangeNewKey == null)
					_FBSDKProfileChangeNewKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKProfileChangeNewKey");
				return _FBSDKProfileChangeNewKey!;
			}
		}

		/// <summary>
		/// Companion key to FBSDKProfileChangeNewKey, resolved and cached the same lazy way.
		/// </summary>
		[Field ("FBSDKProfileChangeOldKey", "__Internal")]
		public static NSString FBSDKProfileChangeOldKey {
			get {
				if (_FBSDKProfileChangeOldKey == null)
					_FBSDKProfileChangeOldKey = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKProfileChangeOldKey");
				return _FBSDKProfileChangeOldKey!;
			}
		}

		/// <summary>
		/// Native notification name constant, resolved on first read from the main program image
		/// and cached in its static field.
		/// </summary>
		[Field ("FBSDKProfileDidChangeNotification", "__Internal")]
		public static NSString FBSDKProfileDidChangeNotification {
			get {
				// Later reads skip the symbol lookup because the field is non-null once it has
				// been set.
				if (_FBSDKProfileDidChangeNotification == null)
					_FBSDKProfileDidChangeNotification = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKProfileDidChangeNotification");
				return _FBSDKProfileDidChangeNotification!;
			}
		}

		/// <summary>
		/// Resolved by name once, during type initialization; ClassHandle and every static member
		/// send their messages to this class object.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKProfile");

	}
}
