/*
 * Binds the native FBSDKLoginConfiguration class to C#, so managed code can build a login
 * configuration from permissions, a tracking mode and an optional nonce, and read those values
 * back. Each public constructor converts its managed arguments to native values, sends the
 * matching init selector, and then releases the temporary native values. Each member chooses
 * between sending the message to the object itself or to its superclass, based on IsDirectBinding,
 * which every constructor sets before any message is sent. The getters turn the returned native
 * handles or integers back into managed types.
 */
using System;
using System.ComponentModel;
using CoreFoundation;
using Foundation;
using ObjCRuntime;

namespace Facebook.LoginKit;

[Register("FBSDKLoginConfiguration", true)]
public class FBSDKLoginConfiguration : NSObject
{
    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    static readonly NativeHandle class_ptr = global::ObjCRuntime.Class.GetHandle("FBSDKLoginConfiguration");

    public override NativeHandle ClassHandle
    {
        get { return class_ptr; }
    }

    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected FBSDKLoginConfiguration(NSObjectFlag t)
        : base(t)
    {
        // True only when the runtime type comes from the binding's own assembly; for a subclass
        // from another assembly it is false, and messages go through objc_msgSendSuper instead.
        IsDirectBinding = GetType().Assembly == global::ApiDefinition.Messaging.this_assembly;
    }

    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected internal FBSDKLoginConfiguration(NativeHandle handle)
        : base(handle)
    {
        IsDirectBinding = GetType().Assembly == global::ApiDefinition.Messaging.this_assembly;
    }

    [Export("initWithPermissions:tracking:nonce:")]
    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    public FBSDKLoginConfiguration(string[] permissions, FBSDKLoginTracking tracking, string nonce)
        : base(NSObjectFlag.Empty)
    {
        // Both arguments are checked before any native object is created, so a null argument
        // throws before anything needs freeing.
        if (permissions == null) throw new ArgumentNullException("permissions");
        if (nonce == null) throw new ArgumentNullException("nonce");
        // Temporary native array, disposed at the end of the constructor once init has returned.
        var nSArray = NSArray.FromStrings(permissions);
        // The native string returned here must be paired with CFString.ReleaseNative, which
        // happens after init.
        var arg = CFString.CreateNative(nonce);
        // Must be set before the branch below because it selects which send function carries the
        // init message.
        IsDirectBinding = GetType().Assembly == global::ApiDefinition.Messaging.this_assembly;
        if (IsDirectBinding)
        {
            // The tracking enum is widened through ulong to nuint to match the native unsigned
            // integer parameter; the selector name passed to InitializeHandle identifies which
            // init produced the handle.
            InitializeHandle(global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_UIntPtr_NativeHandle(base.Handle, global::ObjCRuntime.Selector.GetHandle("initWithPermissions:tracking:nonce:"), nSArray.Handle, (nuint)(ulong)tracking, arg), "initWithPermissions:tracking:nonce:");
        }
        else
        {
            InitializeHandle(global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_UIntPtr_NativeHandle(base.SuperHandle, global::ObjCRuntime.Selector.GetHandle("initWithPermissions:tracking:nonce:"), nSArray.Handle, (nuint)(ulong)tracking, arg), "initWithPermissions:tracking:nonce:");
        }
        nSArray.Dispose();
        CFString.ReleaseNative(arg);
    }

    [Export("initWithPermissions:tracking:")]
    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    public FBSDKLoginConfiguration(string[] permissions, FBSDKLoginTracking tracking)
        : base(NSObjectFlag.Empty)
    {
        // Same flow as the nonce constructor, with only the permissions array to convert and free.
        if (permissions == null) throw new ArgumentNullException("permissions");
        var nSArray = NSArray.FromStrings(permissions);
        IsDirectBinding = GetType().Assembly == global::ApiDefinition.Messaging.this_assembly;
        if (IsDirectBinding)
            InitializeHandle(global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle_UIntPtr(base.Handle, global::ObjCRuntime.Selector.GetHandle("initWithPermissions:tracking:"), nSArray.Handle, (nuint)(ulong)tracking), "initWithPermissions:tracking:");
        else
            InitializeHandle(global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle_UIntPtr(base.SuperHandle, global::ObjCRuntime.Selector.GetHandle("initWithPermissions:tracking:"), nSArray.Handle, (nuint)(ulong)tracking), "initWithPermissions:tracking:");

        nSArray.Dispose();
    }

    [Export("initWithTracking:")]
    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    public FBSDKLoginConfiguration(FBSDKLoginTracking tracking)
        : base(NSObjectFlag.Empty)
    {
        // Tracking is the only argument and is passed by value, so there is no temporary to
        // release afterwards.
        IsDirectBinding = GetType().Assembly == global::ApiDefinition.Messaging.this_assembly;
        if (IsDirectBinding)
            InitializeHandle(global::ApiDefinition.Messaging.IntPtr_objc_msgSend_UIntPtr(base.Handle, global::ObjCRuntime.Selector.GetHandle("initWithTracking:"), (nuint)(ulong)tracking), "initWithTracking:");
        else
            InitializeHandle(global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_UIntPtr(base.SuperHandle, global::ObjCRuntime.Selector.GetHandle("initWithTracking:"), (nuint)(ulong)tracking), "initWithTracking:");

    }

    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    public virtual string Nonce
    {
        [Export("nonce")]
        get
        {
            if (IsDirectBinding)
            {
                // CFString.FromHandle builds a managed string from the returned handle and yields
                // null when the handle is zero.
                return CFString.FromHandle(global::ApiDefinition.Messaging.NativeHandle_objc_msgSend(base.Handle, global::ObjCRuntime.Selector.GetHandle("nonce")));
            }

            return CFString.FromHandle(global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper(base.SuperHandle, global::ObjCRuntime.Selector.GetHandle("nonce")));
        }
    }

    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    public virtual NSSet<NSString> RequestedPermissions
    {
        [Export("requestedPermissions", ArgumentSemantic.Copy)]
        get
        {
            global::Foundation.NSSet<global::Foundation.NSString> result;
            if (IsDirectBinding)
            {
                // GetNSObject wraps the returned handle in a managed NSSet, reusing an existing
                // wrapper for that handle if one is registered, and gives null for a zero handle.
                result = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSSet<global::Foundation.NSString>>(global::ApiDefinition.Messaging.NativeHandle_objc_msgSend(base.Handle, global::ObjCRuntime.Selector.GetHandle("requestedPermissions")));
            }
            else
            {
                result = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSSet<global::Foundation.NSString>>(global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper(base.SuperHandle, global::ObjCRuntime.Selector.GetHandle("requestedPermissions")));
            }

            return result;
        }
    }

    [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
    public virtual FBSDKLoginTracking Tracking
    {
        [Export("tracking")]
        get
        {
            FBSDKLoginTracking result;
            if (IsDirectBinding)
            {
                // The native unsigned integer is cast through ulong back to the enum; a value with
                // no named member is kept as its raw number.
                result = (FBSDKLoginTracking)(ulong)global::ApiDefinition.Messaging.UIntPtr_objc_msgSend(base.Handle, global::ObjCRuntime.Selector.GetHandle("tracking"));
            }
            else
            {
                result = (FBSDKLoginTracking)(ulong)global::ApiDefinition.Messaging.UIntPtr_objc_msgSendSuper(base.SuperHandle, global::ObjCRuntime.Selector.GetHandle("tracking"));
            }

            return result;
        }
    }
}
