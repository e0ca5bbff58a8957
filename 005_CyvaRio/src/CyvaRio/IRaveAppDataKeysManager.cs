/*
 * Binds the RaveAppDataKeysManager Objective-C protocol for app data keys. It sets a state
 * observer, queries the current state and the unresolved, selected and available keys, and sends
 * commands that select, deactivate or look up keys. The query methods take typed block delegates,
 * which the trampoline types named in BlockProxy convert to native blocks, while the command
 * methods take a plain NSObject callback. LastSelectedKey is a read-only string. Every member is
 * marked required in the ProtocolMember list, and that list has to stay in step with the Export
 * selectors below.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	// Each ProtocolMember entry repeats a member's selector, its parameter types and, for block
	// parameters, the trampoline type. These entries describe the protocol apart from the
	// interface body, so a changed method signature needs its entry changed as well.
	[Protocol (Name = "RaveAppDataKeysManager", WrapperType = typeof(RaveAppDataKeysManagerWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "SetStateObserver", Selector = "setStateObserver:", ParameterType = new Type [] { typeof(RaveAppDataKeysStateObserver) }, ParameterByRef = new bool [] { false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchCurrentState", Selector = "fetchCurrentState:", ParameterType = new Type [] { typeof(RaveAppDataKeysStateCallback) }, ParameterByRef = new bool [] { false }, ParameterBlockProxy = new Type [] { typeof(ObjCRuntime.Trampolines.NIDRaveAppDataKeysStateCallback) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchUnresolved", Selector = "fetchUnresolved:", ParameterType = new Type [] { typeof(RaveAppDataKeysCallback) }, ParameterByRef = new bool [] { false }, ParameterBlockProxy = new Type [] { typeof(ObjCRuntime.Trampolines.NIDRaveAppDataKeysCallback) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchSelected", Selector = "fetchSelected:", ParameterType = new Type [] { typeof(RaveAppDataKeyCallback) }, ParameterByRef = new bool [] { false }, ParameterBlockProxy = new Type [] { typeof(ObjCRuntime.Trampolines.NIDRaveAppDataKeyCallback) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchAvailable", Selector = "fetchAvailable:", ParameterType = new Type [] { typeof(RaveAppDataKeysCallback) }, ParameterByRef = new bool [] { false }, ParameterBlockProxy = new Type [] { typeof(ObjCRuntime.Trampolines.NIDRaveAppDataKeysCallback) })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "SelectKey", Selector = "selectKey:callback:", ParameterType = new Type [] { typeof(string), typeof(NSObject) }, ParameterByRef = new bool [] { false, false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "DeactivateKey", Selector = "deactivateKey:callback:", ParameterType = new Type [] { typeof(string), typeof(NSObject) }, ParameterByRef = new bool [] { false, false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchUserKey", Selector = "fetchUserKey:callback:", ParameterType = new Type [] { typeof(string), typeof(NSObject) }, ParameterByRef = new bool [] { false, false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchUserKeySet", Selector = "fetchUserKeySet:callback:", ParameterType = new Type [] { typeof(NSArray<NSString>), typeof(NSObject) }, ParameterByRef = new bool [] { false, false })]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "FetchUserKeySetForContacts", Selector = "fetchUserKeySetForContacts:", ParameterType = new Type [] { typeof(NSObject) }, ParameterByRef = new bool [] { false })]
	[ProtocolMember (IsRequired = true, IsProperty = true, IsStatic = false, Name = "LastSelectedKey", Selector = "lastSelectedKey", PropertyType = typeof(string), GetterSelector = "lastSelectedKey", ArgumentSemantic = ArgumentSemantic.None)]
	public interface IRaveAppDataKeysManager : INativeObject, IDisposable
	{
		#region Configuration

		// The parameter is typed as the RaveAppDataKeysStateObserver class, not the
		// IRaveAppDataKeysStateObserver interface declared next to it.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("setStateObserver:")]
		[Preserve (Conditional = true)]
		void SetStateObserver (RaveAppDataKeysStateObserver stateObserver);

		#endregion

		#region Data Retrieval

		// Returns void, so the state reaches the caller only through the callback, converted by
		// the NIDRaveAppDataKeysStateCallback trampoline.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchCurrentState:")]
		[Preserve (Conditional = true)]
		void FetchCurrentState (
			[ObjCRuntime.BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveAppDataKeysStateCallback))] RaveAppDataKeysStateCallback callback);

		// Shares the RaveAppDataKeysCallback type and its trampoline with FetchAvailable, so one
		// handler can serve both.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchUnresolved:")]
		[Preserve (Conditional = true)]
		void FetchUnresolved (
			[ObjCRuntime.BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveAppDataKeysCallback))] RaveAppDataKeysCallback callback);

		// Uses the singular RaveAppDataKeyCallback, a different delegate type from the keys
		// callback of FetchUnresolved and FetchAvailable.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchSelected:")]
		[Preserve (Conditional = true)]
		void FetchSelected (
			[ObjCRuntime.BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveAppDataKeyCallback))] RaveAppDataKeyCallback callback);

		// Same callback type and trampoline as FetchUnresolved, and only the selector differs.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchAvailable:")]
		[Preserve (Conditional = true)]
		void FetchAvailable (
			[ObjCRuntime.BlockProxy (typeof (ObjCRuntime.Trampolines.NIDRaveAppDataKeysCallback))] RaveAppDataKeysCallback callback);

		#endregion

		#region Commands

		// The command methods take the callback as an untyped NSObject with no BlockProxy, so no
		// trampoline converts it, and the caller has to pass an object the native side accepts.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("selectKey:callback:")]
		[Preserve (Conditional = true)]
		void SelectKey (string selectedKey, NSObject callback);

		// Same shape as SelectKey: a key string plus an NSObject callback.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("deactivateKey:callback:")]
		[Preserve (Conditional = true)]
		void DeactivateKey (string key, NSObject callback);

		// A single key string, again with an untyped NSObject callback.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchUserKey:callback:")]
		[Preserve (Conditional = true)]
		void FetchUserKey (string key, NSObject callback);

		// Takes an NSArray of NSString named raveIds instead of a single key, so several keys go
		// in one call.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchUserKeySet:callback:")]
		[Preserve (Conditional = true)]
		void FetchUserKeySet (NSArray<NSString> raveIds, NSObject callback);

		// The only command with no key argument: it takes just the NSObject callback.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("fetchUserKeySetForContacts:")]
		[Preserve (Conditional = true)]
		void FetchUserKeySetForContacts (NSObject callback);

		#endregion

		#region States

		// Read-only in C#: only the lastSelectedKey getter is exported, and the ProtocolMember
		// entry lists just a GetterSelector.
		[Preserve (Conditional = true)]
		string LastSelectedKey { [Export ("lastSelectedKey")] get; }

		#endregion
	}
}
