using System.Collections.Generic;
using Lime;

namespace Match
{
	public partial class TutorialScene
	{
		/// <summary>The scene shown now; set on creation, cleared on a real close.</summary>
		public static TutorialScene Instance { get; private set; }

		private Frame customScene;

		public static IEnumerator<object> PreloadScenesTask(bool force)
		{
			PreloadScenes(force);
			yield break;
		}

		/// <summary>A custom highlight goes above the given layer, where the caller pushes its targets.</summary>
		public static void CommonSetupCustomHighlight(Widget w, Layer layer) => w.PushToLayer(layer + 1);

		/// <summary>The dialog's scene root (null once closed).</summary>
		public Frame Scene => dialog?.Root;
		public Frame Frame => Scene;

		public void Hide() => Close(true);

		public WaitPredicate WaitForDisappear() => Task.WaitWhile(() => !Closed);

		/// <summary>Waits for the tap that closes the scene and passes through to what lies under it.</summary>
		public WaitPredicate WaitClickThrough() => WaitForDisappear();
	}
}
