/*
 * Binds the RaveBusyDelegate protocol: paired startBusy and stopBusy calls plus a read-only isBusy
 * flag, all required.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	[Protocol (Name = "RaveBusyDelegate", WrapperType = typeof(RaveBusyDelegateWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "StartBusy", Selector = "startBusy")]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "StopBusy", Selector = "stopBusy")]
	[ProtocolMember (IsRequired = true, IsProperty = true, IsStatic = false, Name = "IsBusy", Selector = "isBusy", PropertyType = typeof(bool), GetterSelector = "isBusy", ArgumentSemantic = ArgumentSemantic.None)]
	public interface IRaveBusyDelegate : INativeObject, IDisposable
	{
		/// <summary>
		/// Takes no arguments and returns nothing, so the busy state can be read back only through
		/// IsBusy.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("startBusy")]
		[Preserve (Conditional = true)]
		void StartBusy ();

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("stopBusy")]
		[Preserve (Conditional = true)]
		void StopBusy ();

		/// <summary>
		/// Getter-only property exported as isBusy. Its ProtocolMember entry marks it as a property
		/// with that getter selector, so C# has no setter.
		/// </summary>
		[Preserve (Conditional = true)]
		bool IsBusy { [Export ("isBusy")] get; }
	}
}
