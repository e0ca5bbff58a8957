// Stand-in for the engine's soft keyboard (and whether the game view may raise it), layout constraints as a component, bundle lookup and animator copying that dialogs call (namespace Lime).
using System;
using System.Collections.Generic;

namespace Lime
{
	// No on-screen keyboard here: it never rises, so its height stays 0.
	public class SoftKeyboard
	{
		public float Height { get; }
	}

	public static partial class Application
	{
		public static SoftKeyboard SoftKeyboard { get; } = new SoftKeyboard();
	}

	// Whether a focused text field may raise the on-screen keyboard, which never rises here.
	public static class GameView
	{
		public static bool AllowOnscreenKeyboard { get; set; }
	}

	public partial class LayoutConstraints : NodeComponent { }

	public partial class AggregateAssetBundle
	{
		public bool Contains(AssetBundle bundle) => bundles.Contains(bundle);
		public IEnumerator<object> WaitAttachLockAndAttachTask(AssetBundle bundle) => WaitAttachLockAndAttachTask(new[] { bundle });
	}

	public static class AnimatorCloning
	{
		public static IAnimator Clone(this IAnimator animator) => (IAnimator)((ICloneable)animator).Clone();
	}
}
