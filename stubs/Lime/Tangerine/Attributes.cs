// Stand-in for the editor's and the engine's component attributes (namespace Lime): markers only, nothing reads them here
// except UpdateFrozen, which the update loop honours.
using System;

namespace Lime
{
	public class TangerineRegisterComponentAttribute : Attribute { }
	public class TangerineRegisterNodeAttribute : Attribute
	{
		public bool CanBeRoot { get; set; }
	}
	/// <summary>
	/// Constructor arguments on these attributes are dropped and no property keeps them, so
	/// reflection finds none of the paths, names or types that the editor reads from them in the
	/// engine.
	/// </summary>
	public class TangerineMenuPathAttribute : Attribute
	{
		public TangerineMenuPathAttribute(string path) { }
	}
	public class TangerineTooltipAttribute : Attribute
	{
		public TangerineTooltipAttribute(string text) { }
	}
	public class TangerineNodeBuilderAttribute : Attribute
	{
		public TangerineNodeBuilderAttribute(string methodName) { }
	}
	public class TangerineDisplayNameAttribute : Attribute
	{
		public TangerineDisplayNameAttribute(string name) { }
	}
	public class TangerineVisualHintGroupAttribute : Attribute
	{
		public TangerineVisualHintGroupAttribute(string group) { }
	}
	public class TangerineDropDownListPropertyEditorAttribute : Attribute
	{
		public TangerineDropDownListPropertyEditorAttribute(string method) { }
	}
	public class TangerineKeyframeColorAttribute : Attribute
	{
		public TangerineKeyframeColorAttribute(int index) { }
	}
	public class TangerineCreateButtonAttribute : Attribute
	{
		public string Name { get; set; }
	}
	public class TangerineFilePropertyAttribute : Attribute
	{
		public TangerineFilePropertyAttribute(string[] extensions, string toFullPath, string toShortPath, bool a, bool b) { }
	}
	public class TangerineAllowedChildrenTypesAttribute : Attribute
	{
		public TangerineAllowedChildrenTypesAttribute(params Type[] types) { }
	}
	public class TangerineAllowedParentTypesAttribute : Attribute
	{
		public TangerineAllowedParentTypesAttribute(params Type[] types) { }
	}
	public class AllowedComponentOwnerTypesAttribute : Attribute
	{
		public AllowedComponentOwnerTypesAttribute(params Type[] types) { }
	}
	public class UpdateStageAttribute : Attribute
	{
		public UpdateStageAttribute(Type stage) { }
	}
	public class LateUpdateStage { }
	public class EarlyUpdateStage { }
	public class PostEarlyUpdateStage { }
	public class PostLateUpdateStage { }
	public class UpdateFrozenAttribute : Attribute { }
	public class TangerineInspectAttribute : Attribute { }
	public class TangerineReadOnlyAttribute : Attribute { }
	public class TangerineIgnoreAttribute : Attribute { }
	public class TangerineStaticPropertyAttribute : Attribute { }
	public class RemoveOnAssetCookAttribute : Attribute { }
	public class AllowMultipleComponentsAttribute : Attribute { }
	public class AllowOnlyOneComponentAttribute : Attribute { }
	public class NodeComponentDontSerializeAttribute : Attribute { }
	public class TriggerAttribute : Attribute { }

	public enum TangerineFlags
	{
		Hidden,
		UIComponentPreviewMode
	}
}

namespace Lime.Validation
{
	public enum Result
	{
		Warning
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
		public Result WarningLevel { get; set; }
	}
}
