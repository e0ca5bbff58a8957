// Stand-in for the block trampolines that the binding generator writes into the binding assembly (not in
// the tree): no native block is ever made here, so a block carries nothing and is never invoked.
using System;
using CyvaRio;
using Facebook.CoreKit;

namespace ObjCRuntime
{
	/// <summary>
	/// Each holder's CreateBlock ignores the callback and answers a default BlockLiteral, where the
	/// generated trampolines wrap the callback in a native block that calls it; the
	/// conflict-resolved holder instead hands back the managed delegate itself.
	/// </summary>
	static class Trampolines
	{
		public static class SDRaveCompletionCallback { public static BlockLiteral CreateBlock (RaveCompletionCallback callback) => default; }
		public static class SDRaveAccessTokenCallback { public static BlockLiteral CreateBlock (RaveAccessTokenCallback callback) => default; }
		public static class SDRaveAccountExistsCallback { public static BlockLiteral CreateBlock (RaveAccountExistsCallback callback) => default; }
		public static class SDRaveCanDisconnectCallback { public static BlockLiteral CreateBlock (RaveCanDisconnectCallback callback) => default; }
		public static class SDRaveConnectStateCallback { public static BlockLiteral CreateBlock (RaveConnectStateCallback callback) => default; }
		public static class SDRaveContactsCallback { public static BlockLiteral CreateBlock (RaveContactsCallback callback) => default; }
		public static class SDRaveIdentitiesCallback { public static BlockLiteral CreateBlock (RaveIdentitiesCallback callback) => default; }
		public static class SDRaveReadinessCallback { public static BlockLiteral CreateBlock (RaveReadinessCallback callback) => default; }
		public static class SDRaveUserCallback { public static BlockLiteral CreateBlock (RaveUserCallback callback) => default; }
		public static class SDRaveUsersCallback { public static BlockLiteral CreateBlock (RaveUsersCallback callback) => default; }
		public static class SDRaveConflictResolvedCallback { public static Delegate Create (RaveConflictResolvedCallback callback) => callback; }
		public static class SDRaveSignUpCallback { }
		public static class SDFBGraphRequestCompletion { public static BlockLiteral CreateBlock (FBGraphRequestCompletion callback) => default; }
		public static class SDFBSDKProfileBlock { public static BlockLiteral CreateNullableBlock (FBSDKProfileBlock callback) => default; }

		public sealed class NIDFBGraphRequestCompletion { }
		public sealed class NIDFBSDKProfileBlock { }
		public sealed class NIDNSDispatchHandlerT { }
		public sealed class NIDRaveAccessTokenCallback { }
		public sealed class NIDRaveAccountExistsCallback { }
		public sealed class NIDRaveAppDataKeyCallback { }
		public sealed class NIDRaveAppDataKeysCallback { }
		public sealed class NIDRaveAppDataKeysStateCallback { }
		public sealed class NIDRaveCanDisconnectCallback { }
		public sealed class NIDRaveCompletionCallback { }
		public sealed class NIDRaveConfirmationCallback { }
		public sealed class NIDRaveConflictResolvedCallback { }
		public sealed class NIDRaveConnectStateCallback { }
		public sealed class NIDRaveContactsCallback { }
		public sealed class NIDRaveIdentitiesCallback { }
		public sealed class NIDRaveInvalidTokenResolutionCallback { }
		public sealed class NIDRaveMigrateTokenCallback { }
		public sealed class NIDRaveReadinessCallback { }
		public sealed class NIDRaveSignUpCallback { }
		public sealed class NIDRaveUserCallback { }
		public sealed class NIDRaveUsersCallback { }
	}
}
