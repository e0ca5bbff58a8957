/*
 * Wraps a native Objective-C photo-share object so C# code can create, copy, archive, validate and
 * compare it, and read or write its photos, hashtag, IDs, reference string and URL. Every
 * constructor sets IsDirectBinding, and every member then uses it to choose between sending the
 * selector to the object itself or to its superclass implementation. Each member turns its managed
 * arguments into native handles and sends the selector, then wraps the native result back into
 * managed objects. Temporary native strings and arrays made for a setter are released right after
 * the send.
 */
using System;
using System.ComponentModel;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;
using ApiDefinition;
using Facebook.CoreKit;

namespace Facebook.ShareKit
{
    [Register ("FBSDKSharePhotoContent", true)]
    public class FBSDKSharePhotoContent : NSObject, IFBSDKSharingContent, INativeObject, IDisposable, IFBSDKCopying, INSCopying, IFBSDKSharingValidation, INSCoding, INSSecureCoding
    {
        /// <summary>
        /// Native class handle, looked up once by name; ClassHandle returns it so the NSObject base
        /// works with this class rather than NSObject.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKSharePhotoContent");

        public override NativeHandle ClassHandle {
            get {
                return class_ptr;
            }
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("init")]
        public FBSDKSharePhotoContent () : base (NSObjectFlag.Empty)
        {
            // True only when the runtime type is this class itself, not a managed subclass from
            // another assembly. A subclass instead sends to SuperHandle, so its own override that
            // calls base reaches the native implementation instead of looping back into itself.
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
            if (IsDirectBinding) {
                // NSObjectFlag.Empty kept the base constructor from allocating, so the object from
                // init becomes the handle; the selector name lets InitializeHandle identify which
                // initializer produced it.
                InitializeHandle (Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
            } else {
                InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
            }
        }

        [DesignatedInitializer]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        [Export ("initWithCoder:")]
        public FBSDKSharePhotoContent (NSCoder coder) : base (NSObjectFlag.Empty)
        {
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
            if (IsDirectBinding) {
                // A null coder fails here with a NullReferenceException from coder.Handle, not an
                // ArgumentNullException, because no non-null check comes first.
                InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
            } else {
                InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
            }
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected FBSDKSharePhotoContent (NSObjectFlag t) : base (t)
        {
            // Sends no init message, which leaves native initialization to the subclass that chose
            // this constructor.
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable (EditorBrowsableState.Advanced)]
        protected internal FBSDKSharePhotoContent (NativeHandle handle) : base (handle)
        {
            // Wraps a native object that already exists, as Runtime.GetNSObject does when a native
            // call returns an instance of this class.
            IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Export ("copyWithZone:")]
        [Preserve (Conditional = true)]
        public virtual NSObject Copy (NSZone zone)
        {
            // Throws ArgumentNullException for a null zone. The returned handle is discarded and
            // zone.Handle is read again below.
            zone.GetNonNullHandle (nameof (zone));
            if (IsDirectBinding) {
                // The copy comes back as a generic NSObject; callers cast it when they need this
                // type. A nil result becomes null.
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
            } else {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
            }
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Export ("copy")]
        public virtual NSObject Copy ()
        {
            if (IsDirectBinding) {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("copy")));
            } else {
                return Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("copy")));
            }
        }
        
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Export ("encodeWithCoder:")]
        [Preserve (Conditional = true)]
        public virtual void EncodeTo (Foundation.NSCoder encoder)
        {
            // Rejects a null encoder before anything is sent to the native object.
            var nnencoder = encoder.GetNonNullHandle (nameof (encoder));

            if (IsDirectBinding) {
                Messaging.void_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("encodeWithCoder:"), nnencoder);
            } else {
                Messaging.void_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("encodeWithCoder:"), nnencoder);
            }
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Export ("addParameters:bridgeOptions:")]
        public virtual NSDictionary<NSString, NSObject> BridgeOptions (NSDictionary<NSString, NSObject> existingParameters, FBSDKShareBridgeOptions bridgeOptions)
        {
            var nnexistingParameters = existingParameters.GetNonNullHandle (nameof (existingParameters));
            if (IsDirectBinding) {
                // The enum goes through ulong to nuint so it matches the native unsigned
                // word-sized parameter on both 32- and 64-bit targets.
                return Runtime.GetNSObject<NSDictionary<NSString, NSObject>> (Messaging.NativeHandle_objc_msgSend_NativeHandle_UIntPtr (Handle, Selector.GetHandle ("addParameters:bridgeOptions:"), nnexistingParameters, (nuint) (ulong) bridgeOptions));
            } else {
                return Runtime.GetNSObject<NSDictionary<NSString, NSObject>> (Messaging.NativeHandle_objc_msgSendSuper_NativeHandle_UIntPtr (SuperHandle, Selector.GetHandle ("addParameters:bridgeOptions:"), nnexistingParameters, (nuint) (ulong) bridgeOptions));
            }
        }

        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Export ("validateWithOptions:error:")]
        public virtual unsafe bool Error (FBSDKShareBridgeOptions bridgeOptions, out NSError errorRef)
        {
            // Starts at zero so a call that stores no error leaves errorRef null after the
            // GetNSObject wrap below.
            NativeHandle error = NativeHandle.Zero;
            byte ret;
            if (IsDirectBinding) {
                // The address of the local is passed, which is why the method is unsafe; the
                // native side may write an NSError handle into it.
                ret = Messaging.bool_objc_msgSend_UIntPtr_ref_NativeHandle (Handle, Selector.GetHandle ("validateWithOptions:error:"), (nuint) (ulong) bridgeOptions, &error);
            } else {
                ret = Messaging.bool_objc_msgSendSuper_UIntPtr_ref_NativeHandle (SuperHandle, Selector.GetHandle ("validateWithOptions:error:"), (nuint) (ulong) bridgeOptions, &error);
            }
            errorRef = Runtime.GetNSObject<NSError> (error);
            // The native BOOL arrives as a byte; any nonzero value counts as true.
            return ret != 0;
        }
        
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [Export ("isEqualToSharePhotoContent:")]
        public virtual bool IsEqualToSharePhotoContent (FBSDKSharePhotoContent content)
        {
            // Null content throws ArgumentNullException instead of being sent as nil.
            var nncontent = content.GetNonNullHandle (nameof (content));

            if (IsDirectBinding) {
                return Messaging.bool_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("isEqualToSharePhotoContent:"), nncontent) != 0;
            } else {
                return Messaging.bool_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("isEqualToSharePhotoContent:"), nncontent) != 0;
            }
        }
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual FBSDKSharePhoto[] Photos {
            [Export ("photos", ArgumentSemantic.Copy)]
            get {
                if (IsDirectBinding) {
                    // Each element of the returned native array is wrapped as an FBSDKSharePhoto;
                    // a nil array comes back as null.
                    return CFArray.ArrayFromHandle<FBSDKSharePhoto> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("photos")));
                } else {
                    return CFArray.ArrayFromHandle<FBSDKSharePhoto> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("photos")));
                }
            }
            [Export ("setPhotos:", ArgumentSemantic.Copy)]
            set {
                // A null array throws; assign an empty array to clear the photos.
                value = value ?? throw new ArgumentNullException (nameof (value));
                // The temporary NSArray exists only for this send. The Copy semantic declared on
                // the setter has the native side keep its own copy, so disposing the temporary
                // afterwards does not clear the stored photos.
                var array = NSArray.FromNSObjects (value);
                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPhotos:"), array.Handle);
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPhotos:"), array.Handle);
                }
                array.Dispose ();
            }
        }
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual FBSDKHashtag Hashtag {
			[Export ("hashtag", ArgumentSemantic.Copy)]
			get {
				if (IsDirectBinding) {
					// A nil hashtag comes back as null.
					return Runtime.GetNSObject<FBSDKHashtag>(Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("hashtag")));
				} else {
					return Runtime.GetNSObject<FBSDKHashtag>(Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("hashtag")));
				}
			}
			[Export ("setHashtag:", ArgumentSemantic.Copy)]
			set {
				if (IsDirectBinding) {
					// GetHandle yields a zero handle for null, so unlike Photos or ContentURL,
					// assigning null here clears the hashtag instead of throwing.
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setHashtag:"), value.GetHandle ());
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setHashtag:"), value.GetHandle ());
				}
			}
		}
        
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual string PageID {
            [Export ("pageID")]
            get {
                if (IsDirectBinding) {
                    // CFString.FromHandle returns null when the native property is nil.
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("pageID")));
                } else {
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("pageID")));
                }
            }
            [Export ("setPageID:")]
            set {
                // CreateNative gives a zero handle for null, so null clears the value. The native
                // string it makes is released after the send, balancing this allocation.
                var arg0 = CFString.CreateNative (value);
                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPageID:"), arg0);
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPageID:"), arg0);
                }
                CFString.ReleaseNative (arg0);
            }
        }
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual string[] PeopleIDs {
            [Export ("peopleIDs", ArgumentSemantic.Copy)]
            get {
                if (IsDirectBinding) {
                    // Returns the native array's elements as managed strings, or null when the
                    // native array is nil.
                    return CFArray.StringArrayFromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("peopleIDs")));
                } else {
                    return CFArray.StringArrayFromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("peopleIDs")));
                }
            }
            [Export ("setPeopleIDs:", ArgumentSemantic.Copy)]
            set {
                // Null throws here too, so clearing needs an empty array.
                value = value ?? throw new ArgumentNullException (nameof (value));
                // Builds a temporary NSArray of NSStrings; it is disposed once the setter has been
                // sent.
                var arg0 = NSArray.FromStrings (value);
                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPeopleIDs:"), arg0.Handle);
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPeopleIDs:"), arg0.Handle);
                }
                arg0.Dispose ();
            }
        }
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual string PlaceID {
            [Export ("placeID")]
            get {
                if (IsDirectBinding) {
                    // Same conversion as PageID: a nil native value comes back as null.
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("placeID")));
                } else {
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("placeID")));
                }
            }
            [Export ("setPlaceID:")]
            set {
                // The temporary native string is released after the send, as in the other string
                // setters.
                var arg0 = CFString.CreateNative (value);
                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPlaceID:"), arg0);
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPlaceID:"), arg0);
                }
                CFString.ReleaseNative (arg0);
            }
        }
        
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string Ref {
            [Export ("ref")]
            get {
                if (IsDirectBinding) {
                    // Returns null when the native value is nil.
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("ref")));
                } else {
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("ref")));
                }
            }
            [Export ("setRef:")]
            set {
                // Null clears the value here, because CreateNative turns it into a zero handle.
                var arg0 = CFString.CreateNative (value);
                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setRef:"), arg0);
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setRef:"), arg0);
                }
                CFString.ReleaseNative (arg0);
            }
        }
        
        /// <summary>
        /// Read-only in this wrapper; it offers no setter for the value.
        /// </summary>
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual string ShareUUID {
            [Export ("shareUUID")]
            get {
                if (IsDirectBinding) {
                    // Returns null when the native object holds no value.
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("shareUUID")));
                } else {
                    return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("shareUUID")));
                }
            }
        }
        
        [BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual NSUrl ContentURL {
            [Export ("contentURL", ArgumentSemantic.Copy)]
            get {
                NSUrl ret;
                if (IsDirectBinding) {
                    // Wraps the native URL; a nil result comes back as null.
                    ret = Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("contentURL")));
                } else {
                    ret = Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("contentURL")));
                }
                return ret;
            }
            [Export ("setContentURL:", ArgumentSemantic.Copy)]
            set {
                // Unlike Hashtag, a null URL throws ArgumentNullException, so this setter cannot
                // clear the URL.
                var nnvalue = value.GetNonNullHandle (nameof (value));
                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setContentURL:"), nnvalue);
                } else {
                    Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setContentURL:"), nnvalue);
                }
            }
        }
    }
}
