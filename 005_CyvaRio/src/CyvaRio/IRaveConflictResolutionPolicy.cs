/*
 * Binds the RaveConflictResolutionPolicy protocol. Its one required method is given a conflict
 * type and a plugin, and it answers through a resolution callback block.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	[Protocol (Name = "RaveConflictResolutionPolicy", WrapperType = typeof(RaveConflictResolutionPolicyWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "Plugin", Selector = "conflictOccurred:plugin:resolutionCallback:", ParameterType = new Type [] { typeof(RaveConflictType), typeof(RaveConnectPlugin), typeof(RaveConflictResolvedCallback) }, ParameterByRef = new bool [] { false, false, false }, ParameterBlockProxy = new Type [] { null, null, typeof(ObjCRuntime.Trampolines.NIDRaveConflictResolvedCallback) })]
	public interface IRaveConflictResolutionPolicy : INativeObject, IDisposable
	{
		// The C# name Plugin comes from the second part of the selector. The
		// NIDRaveConflictResolvedCallback trampoline converts resolutionCallback from a native
		// block, and the implementation reports its result by invoking it.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("conflictOccurred:plugin:resolutionCallback:")]
		[Preserve (Conditional = true)]
		void Plugin (RaveConflictType conflictType, RaveConnectPlugin plugin,
			[ObjCRuntime.BlockProxy (typeof(ObjCRuntime.Trampolines.NIDRaveConflictResolvedCallback))] RaveConflictResolvedCallback resolutionCallback);
	}
}
