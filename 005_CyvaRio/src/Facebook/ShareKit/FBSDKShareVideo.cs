/*
 * Wraps a native Objective-C share-video class as a managed NSObject subclass, so each member
 * forwards to native code by sending a message with a selector name and the handles of its
 * arguments. The static factories send their message to the class object held in class_ptr and
 * turn the returned native handle into a managed wrapper through Runtime.GetNSObject. Instance
 * members pick between messaging the object itself and messaging its superclass implementation,
 * based on IsDirectBinding, which each constructor sets before anything else runs. The properties
 * for raw data, photo library asset, URL and preview photo read and write native state, while
 * Copy, EncodeTo and the coder constructor connect the object to Foundation copying and archiving.
 */
using ApiDefinition;
using Foundation;
using Facebook.CoreKit;
using Photos;
using ObjCRuntime;
using System;
using System.ComponentModel;
#pragma warning disable CA1416, CA1418
namespace Facebook.ShareKit {
    /// <summary>Defines a video to be shared with facebook.</summary>
    /// <remarks>
    /// <para>You should specify either the <c>videoAsset</c> or <c>data</c> property for the video. Optionally, you may set the <c>previewPhoto</c> property as a thumbnail for the video.</para>
    /// </remarks>
    [Register("FBSDKShareVideo", true)]
    public unsafe class FBSDKShareVideo : NSObject, IFBSDKShareMedia, INativeObject, IDisposable, IFBSDKSharingValidation, INSCoding, INSCopying, INSSecureCoding, IFBSDKCopying {
        /// <param name="data">The raw video data.</param>
        /// <summary>Creates a video given the raw data.</summary>
        /// <returns>An <see cref="T:Facebook.ShareKit.FBSDKShareVideo" /> instance.</returns>
        [Export ("videoWithData:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static FBSDKShareVideo VideoWithData (NSData data) {
            // The null check runs before data.Handle is read, so a missing argument surfaces as a
            // managed ArgumentNullException and no message is sent to native code.
            if (data is null)
                throw new ArgumentNullException ("data");
            // The message goes to the class object (class_ptr), not to an instance, so this acts
            // as a native class factory; Runtime.GetNSObject maps the returned handle to a managed
            // FBSDKShareVideo wrapper.
            return Runtime.GetNSObject<FBSDKShareVideo> (Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("videoWithData:"), data.Handle))!;
        }
        /// <param name="data">The raw video data.</param>
        /// <param name="previewPhoto">The preview photo.</param>
        /// <summary>Creates a video using the given raw data and preview photo.</summary>
        /// <returns>An <see cref="T:Facebook.ShareKit.FBSDKShareVideo" /> instance.</returns>
        [Export ("videoWithData:previewPhoto:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static FBSDKShareVideo VideoWithData (NSData data, FBSDKSharePhoto previewPhoto) {
            // The arguments are checked in declaration order, so a call with both arguments null
            // reports "data" rather than "previewPhoto".
            if (data is null)
                throw new ArgumentNullException ("data");
            if (previewPhoto is null)
                throw new ArgumentNullException ("previewPhoto");
            // The two handles are passed in the same order as the parts of the selector: the data
            // first, then the preview photo.
            return Runtime.GetNSObject<FBSDKShareVideo> (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("videoWithData:previewPhoto:"), data.Handle, previewPhoto.Handle))!;
        }
        /// <param name="videoAsset">The photo library asset of the video to share.</param>
        /// <summary>Creates a video given a photo library asset.</summary>
        /// <returns>An <see cref="T:Facebook.ShareKit.FBSDKShareVideo" /> instance.</returns>
        [Export ("videoWithVideoAsset:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static FBSDKShareVideo VideoWithVideoAsset (PHAsset videoAsset) {
            // Same pattern as the data factories: the argument is rejected in managed code before
            // its Handle is touched.
            if (videoAsset is null)
                throw new ArgumentNullException ("videoAsset");
            return Runtime.GetNSObject<FBSDKShareVideo> (Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("videoWithVideoAsset:"), videoAsset.Handle))!;
        }
        /// <param name="videoAsset">The photo library asset of the video to share.</param>
        /// <param name="previewPhoto">The preview photo.</param>
        /// <summary>Creates a video given a photo library asset and preview photo.</summary>
        /// <returns>An <see cref="T:Facebook.ShareKit.FBSDKShareVideo" /> instance.</returns>
        [Export ("videoWithVideoAsset:previewPhoto:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static FBSDKShareVideo VideoWithVideoAsset (PHAsset videoAsset, FBSDKSharePhoto previewPhoto) {
            // As with the data overload, videoAsset is checked before previewPhoto, so that name
            // is reported when both are null.
            if (videoAsset is null)
                throw new ArgumentNullException ("videoAsset");
            if (previewPhoto is null)
                throw new ArgumentNullException ("previewPhoto");
            // Sends the asset handle and the preview photo handle to the class object and wraps
            // the returned instance.
            return Runtime.GetNSObject<FBSDKShareVideo> (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("videoWithVideoAsset:previewPhoto:"), videoAsset.Handle, previewPhoto.Handle))!;
        }
        /// <param name="videoURL">The URL referencing the location of the video resource to share.</param>
        /// <summary>Creates a video given the url to the video file.</summary>
        /// <returns>An <see cref="T:Facebook.ShareKit.FBSDKShareVideo" /> instance.</returns>
        [Export ("videoWithVideoURL:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static FBSDKShareVideo VideoWithVideoURL (NSUrl videoURL) {
            // The URL is required here, and a null URL never reaches native code.
            if (videoURL is null)
                throw new ArgumentNullException ("videoURL");
            return Runtime.GetNSObject<FBSDKShareVideo> (Messaging.NativeHandle_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("videoWithVideoURL:"), videoURL.Handle))!;
        }
        /// <param name="videoURL">The URL referencing the location of the video resource to share.</param>
        /// <param name="previewPhoto">The preview photo.</param>
        /// <summary>Creates a video given the url to the video file and preview photo.</summary>
        /// <returns>An <see cref="T:Facebook.ShareKit.FBSDKShareVideo" /> instance.</returns>
        [Export ("videoWithVideoURL:previewPhoto:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static FBSDKShareVideo VideoWithVideoURL (NSUrl videoURL, FBSDKSharePhoto previewPhoto) {
            // Both checks complete before any native call, so a failed check leaves no partially
            // built native object.
            if (videoURL is null)
                throw new ArgumentNullException ("videoURL");
            if (previewPhoto is null)
                throw new ArgumentNullException ("previewPhoto");
            // The URL handle comes first and the photo handle second, matching the two-part
            // selector.
            return Runtime.GetNSObject<FBSDKShareVideo> (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("videoWithVideoURL:previewPhoto:"), videoURL.Handle, previewPhoto.Handle))!;
        }

        /// <summary>
        /// The native class is looked up by name once, when the type is initialized, and the same
        /// handle is shared by all six static factories and by ClassHandle.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        static readonly NativeHandle class_ptr =Class.GetHandle ("FBSDKShareVideo");
        /// <summary>
        /// Reports to the NSObject base which native class this wrapper stands for. The
        /// superclass-messaging paths below depend on this value.
        /// </summary>
        public override NativeHandle ClassHandle => class_ptr;


        /// <summary>
        /// The default constructor passes NSObjectFlag.Empty to the base, so no native object
        /// exists until the init message below returns one and InitializeHandle stores it.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public FBSDKShareVideo () : base (NSObjectFlag.Empty) {
            // The flag is true only when the runtime type is declared in the assembly that
            // Messaging reports as its own. A managed subclass from another assembly gets false,
            // and its messages then go to the superclass implementation.
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
            if (IsDirectBinding) {
                // The init message goes to this.Handle, and its result becomes the object's
                // handle. The selector name is passed along so InitializeHandle can name the
                // initializer involved.
                InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
            } else {
                // For a subclass, init is sent through SuperHandle so the native FBSDKShareVideo
                // initializer runs, not a managed override of init.
                InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
            }
        }

        /// <summary>
        /// Rebuilds the object from an archive. This is the counterpart of EncodeTo: data written
        /// there by encodeWithCoder: is read back here through initWithCoder:.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [DesignatedInitializer]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("initWithCoder:")]
        public FBSDKShareVideo (NSCoder coder) : base (NSObjectFlag.Empty)
        {
            // IsDirectBinding is set before the null check, so the flag is already assigned if the
            // constructor throws on a null coder.
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
            if (coder is null)
                throw new ArgumentNullException ("coder");

            if (IsDirectBinding) {
                // The coder handle is passed as the single argument of initWithCoder:, and the
                // returned handle becomes this object's handle.
                InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
            } else {
                InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
            }
        }

        /// <summary>
        /// For subclasses that create their native object themselves. Only IsDirectBinding is set,
        /// and no native message is sent.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected FBSDKShareVideo (NSObjectFlag t) : base (t) {
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
        }

        /// <summary>
        /// Wraps a native object that already exists, which is how Runtime.GetNSObject builds a
        /// managed wrapper around a returned handle, for example from the static factories.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal FBSDKShareVideo (NativeHandle handle) : base (handle) {
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
        }

        // virtual methods
        [Export ("copy")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual NSObject Copy () {
            // The result is typed as NSObject, so callers must cast it to FBSDKShareVideo to reach
            // the video properties.
            if (IsDirectBinding) {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("copy")))!;
            } else {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("copy")))!;
            }
        }

        [Export ("copyWithZone:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Preserve (Conditional=true)]
        public virtual NSObject? Copy (NSZone zone) {
            // A null zone throws before any native call. Unlike Copy(), this result is declared
            // nullable.
            if (zone is null)
                throw new ArgumentNullException ("zone");
            if (IsDirectBinding) {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
            } else {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
            }
        }

        /// <summary>
        /// Writes the object's state into an archive that the coder constructor can later read
        /// back.
        /// </summary>
        [Export ("encodeWithCoder:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Preserve (Conditional=true)]
        public virtual void EncodeTo (NSCoder encoder) {
            if (encoder is null)
                throw new ArgumentNullException ("encoder");
            if (IsDirectBinding) {
                Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
            } else {
                Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
            }
        }

        /// <summary>
        /// Asks native code whether the video is valid for the given bridge options. The return
        /// value carries the result, and errorRef carries any NSError the native side produced.
        /// </summary>
        [Export ("validateWithOptions:error:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual bool Error (FBSDKShareBridgeOptions bridgeOptions, out NSError? errorRef) {
            // Starts at zero so that if native code never writes an error pointer,
            // Runtime.GetNSObject gets a zero handle and errorRef comes out null.
            NativeHandle errorRefRef = NativeHandle.Zero;
            byte ret;
            if (IsDirectBinding) {
                // The enum is widened to ulong and then to nuint to match the native
                // unsigned-integer parameter. The address of the local handle lets native code
                // store an NSError pointer into it.
                ret = Messaging.bool_objc_msgSend_UIntPtr_ref_NativeHandle (this.Handle, Selector.GetHandle ("validateWithOptions:error:"), (nuint) ((ulong) bridgeOptions), &errorRefRef);
            } else {
                ret = Messaging.bool_objc_msgSendSuper_UIntPtr_ref_NativeHandle (this.SuperHandle, Selector.GetHandle ("validateWithOptions:error:"), (nuint) ((ulong) bridgeOptions), &errorRefRef);
            }
            // errorRef is assigned on both outcomes, as an out parameter requires. It is converted
            // only after the native call returns, once the local may hold a written pointer.
            errorRef = Runtime.GetNSObject<NSError> (errorRefRef);
            // The native BOOL arrives as a byte, and any nonzero value counts as true. For
            // example, a return of 1 gives true, and a return of 0 gives false with errorRef
            // typically holding the reason.
            return ret != 0;
        }

        [Export ("isEqualToShareVideo:")]
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual bool IsEqualToShareVideo (FBSDKShareVideo video) {
            // The comparison runs in native code. This method does not override managed Equals, so
            // the two can give different answers.
            if (video is null)
                throw new ArgumentNullException ("video");
            byte ret;
            if (IsDirectBinding) {
                ret = Messaging.bool_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("isEqualToShareVideo:"), video.Handle);
            } else {
                ret = Messaging.bool_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("isEqualToShareVideo:"), video.Handle);
            }
            // As in the validation call, a nonzero byte from native code becomes true.
            return ret != 0;
        }
        /// <summary>The binary data for the video.</summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual NSData? Data {
            // ArgumentSemantic.Copy reflects that the native setter copies the data. Changing an
            // NSMutableData after assigning it does not change the stored video data.
            [Export ("data", ArgumentSemantic.Copy)]
            get {
                NSData ret;
                if (IsDirectBinding) {
                    ret = Runtime.GetNSObject<NSData> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("data")))!;
                } else {
                    ret = Runtime.GetNSObject<NSData> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("data")))!;
                }
                return ret;
            }
            [Export ("setData:", ArgumentSemantic.Copy)]
            set {
                if (IsDirectBinding) {
                    // value.GetHandle() yields a zero handle for null, so assigning null sends nil
                    // and clears the native data.
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setData:"), value.GetHandle ());
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setData:"), value.GetHandle ());
                }
            }
        }
        /// <summary>The preview photo for the video.</summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual FBSDKSharePhoto? PreviewPhoto {
            // ArgumentSemantic.Strong means the native object keeps a strong reference to the
            // assigned photo instead of copying it.
            [Export ("previewPhoto", ArgumentSemantic.Strong)]
            get {
                FBSDKSharePhoto ret;
                if (IsDirectBinding) {
                    ret = Runtime.GetNSObject<FBSDKSharePhoto> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("previewPhoto")))!;
                } else {
                    ret = Runtime.GetNSObject<FBSDKSharePhoto> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("previewPhoto")))!;
                }
                return ret;
            }
            [Export ("setPreviewPhoto:", ArgumentSemantic.Strong)]
            set {
                if (IsDirectBinding) {
                    // Assigning null sends a zero handle, which removes the preview photo on the
                    // native side.
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPreviewPhoto:"), value.GetHandle ());
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPreviewPhoto:"), value.GetHandle ());
                }
            }
        }
        /// <summary>The photo library asset for the video.</summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual PHAsset? VideoAsset {
            // Holds the photo library asset that the video comes from. It is one of the three
            // possible video sources, together with Data and VideoURL.
            [Export ("videoAsset", ArgumentSemantic.Strong)]
            get {
                PHAsset ret;
                if (IsDirectBinding) {
                    ret = Runtime.GetNSObject<PHAsset> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("videoAsset")))!;
                } else {
                    ret = Runtime.GetNSObject<PHAsset> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("videoAsset")))!;
                }
                return ret;
            }
            [Export ("setVideoAsset:", ArgumentSemantic.Strong)]
            set {
                if (IsDirectBinding) {
                    // Passing null through GetHandle clears the native asset reference.
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setVideoAsset:"), value.GetHandle ());
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setVideoAsset:"), value.GetHandle ());
                }
            }
        }
        /// <summary>The url for the video.</summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual NSUrl? VideoURL {
            // Holds the file URL that the video comes from. It is returned through the same
            // wrapper mapping as the other properties.
            [Export ("videoURL", ArgumentSemantic.Strong)]
            get {
                NSUrl ret;
                if (IsDirectBinding) {
                    ret = Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("videoURL")))!;
                } else {
                    ret = Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("videoURL")))!;
                }
                return ret;
            }
            [Export ("setVideoURL:", ArgumentSemantic.Strong)]
            set {
                if (IsDirectBinding) {
                    // Assigning null sends nil, which clears the native URL. A non-null value is
                    // retained strongly, not copied.
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setVideoURL:"), value.GetHandle ());
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setVideoURL:"), value.GetHandle ());
                }
            }
        }
    }
}
#pragma warning restore CA1416, CA1418
