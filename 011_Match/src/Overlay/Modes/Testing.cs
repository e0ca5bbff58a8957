/*
 * Lists the open scene names, then each dialog name in orange, memory in KB, and the tutorial type
 * when the top dialog is a tutorial scene. Finally it lists every alive dialog whose weak
 * reference still resolves.
 */
using Lime;

namespace Match.Overlay.Modes
{
	public class Testing : OverlayMode
	{
		public Testing() : base("Testing") { }

		public override void Update(float delta)
		{
			AddInfoString("Scenes: [" + string.Join(", ", Dialog.GetDialogNames()) + "]");
			AddInfoString("Dialogs:");

			foreach (var name in Dialog.EnumerateDialogNames())
				AddInfoString(name, Color4.Orange, Color4.Black);

			AddInfoString($"HEAP: {The.Application.GetManagedMemoryUsage() / 1024}KB");
			AddInfoString($"WS: {The.Application.GetWorkingSetSize() / 1024}KB");

			if (Dialog.Top is TutorialSceneDialog tutScene) {
				AddInfoString($"Tutorial: {tutScene.TutorialType}");
			}

			AddInfoString("Alive dialogs:");

			foreach (var dialogRef in Dialog.AliveDialogs)
			{
				// Dialogs that were already collected fail TryGetTarget and are skipped.
				if (dialogRef.TryGetTarget(out var aliveDialog))
				{
					AddInfoString($"  {aliveDialog}");
				}
			}
		}
	}
}
