/*
 * Shows the completion dialog with the area's name and closes it after its default animation; for
 * an area with no next area, it first shows a coming-soon dialog and waits for that to disappear.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.BuildYourIsland.IslandMap
{
	public class AreaCompletionDialog : AsyncDialog
	{
		public Area Area { get; }

		public AreaCompletionDialog(Area area) : base($"{area.Event.GetFolderPath()}/AreaCompletion", "Show", Layer.Dialog)
		{
			Area = area;

			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root["AreaName"].Text = Area.Name;
			Root.Tasks.Add(WaitAnimationAndClose);
			yield break;
		}

		IEnumerator<object> WaitAnimationAndClose()
		{
			yield return Root.DefaultAnimation;

			if (Area.NextArea == null) {
				var comingSoonDialog = new AreaComingSoonDialog(Area.MapDialog.Event);
				// Once the coming-soon dialog has shown, plays the On marker of this dialog's
				// EoCMode animation.
				comingSoonDialog.OnAfterShow += () => Root.RunAnimation("On", "EoCMode");

				yield return comingSoonDialog.WaitForDisappear();
			}

			Close();
		}
	}
}
