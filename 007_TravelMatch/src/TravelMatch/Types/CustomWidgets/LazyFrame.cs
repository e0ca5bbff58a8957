using System;
using Lime;
using Yuzu;

namespace TravelMatch.Types.CustomWidgets;

/// <summary>
/// Loads ContentsPath property lazily, on-demand, or explicitly with EnsureLoaded().
/// Useful for building scenes with contents heavy but rarely used.
/// </summary>
[TangerineRegisterNode]
public class LazyFrame : Frame
{
	[YuzuMember]
	public string HiddenContentsPath;

	/// <summary>
	/// Clearing ContentsPath after loading keeps Frame from loading contents automatically. The
	/// real path lives in HiddenContentsPath.
	/// </summary>
	[YuzuAfterDeserialization]
	private void AfterDeserialization() => ContentsPath = null;

	public void EnsureLoaded()
	{
		// Loads only when a path is set and nothing is loaded yet, so repeated calls do nothing.
		if (HiddenContentsPath != null && Nodes.Count == 0) {
			LoadExternalScenesForcefully();
		}
	}

	public void LoadExternalScenesForcefully()
	{
		// ContentsPath is set just for the base load and then cleared again, so later automatic
		// loads stay suppressed.
		ContentsPath = HiddenContentsPath;
		base.LoadExternalScenes();
		ContentsPath = null;
	}

	[Obsolete("This is LazyFrame, use LoadExternalScenesForcefully instead")]
	public override void LoadExternalScenes()
	{
		base.LoadExternalScenes();
	}
}
