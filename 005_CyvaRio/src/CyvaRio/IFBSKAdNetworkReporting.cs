/*
 * Binds the FBSKAdNetworkReporting protocol, which has a per-event query, isReportingEvent:, and a
 * read-only shouldCutoff flag, both required.
 */
using System;
using Foundation;
using ObjCRuntime;

namespace CyvaRio
{
	[Protocol (Name = "FBSKAdNetworkReporting", WrapperType = typeof(FBSKAdNetworkReportingWrapper))]
	[ProtocolMember (IsRequired = true, IsProperty = false, IsStatic = false, Name = "IsReportingEvent", Selector = "isReportingEvent:", ReturnType = typeof(bool), ParameterType = new Type [] { typeof(string) }, ParameterByRef = new bool [] { false })]
	[ProtocolMember (IsRequired = true, IsProperty = true, IsStatic = false, Name = "ShouldCutoff", Selector = "shouldCutoff", PropertyType = typeof(bool), GetterSelector = "shouldCutoff", ArgumentSemantic = ArgumentSemantic.None)]
	public interface IFBSKAdNetworkReporting : INativeObject, IDisposable
	{
		// The @ prefix escapes the C# keyword, so the parameter can keep the name event.
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("isReportingEvent:")]
		[Preserve (Conditional = true)]
		bool IsReportingEvent (string @event);

		// Getter-only: only the shouldCutoff getter is exported, which matches IsProperty = true
		// and the GetterSelector in the ProtocolMember attribute.
		[Preserve (Conditional = true)]
		bool ShouldCutoff { [Export ("shouldCutoff")] get; }
	}
}
