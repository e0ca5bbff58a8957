using System.Collections.Generic;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>The notice after the last area that more areas come later; a tap closes it.</summary>
	public class AreaComingSoonDialog : AsyncDialog
	{
		public AreaComingSoonDialog(BuildYourIsland @event) :
			base($"{@event.GetFolderPath()}/AreaComingSoon", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			Root.Tasks.Add(CloseOnTap);
			yield break;
		}

		private IEnumerator<object> CloseOnTap()
		{
			yield return WaitClickTask(Root);
			Close();
		}
	}
}
