/*
 * Shows a dialog announcing that an area has opened: initialization fills the AreaName node with
 * the area's name and queues a task that closes the dialog.
 */
using System.Collections.Generic;

namespace Match.BuildYourIsland.IslandMap
{
	public class AreaOpenDialog : AsyncDialog
	{
		public Area Area { get; }

		public AreaOpenDialog(Area area) :
			base($"{area.Event.GetFolderPath()}/AreaOpen", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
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

		private IEnumerator<object> WaitAnimationAndClose()
		{
			// Close runs only after this animation has finished.
			yield return Root.DefaultAnimation;
			Close();
		}
	}
}
