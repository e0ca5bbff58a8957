/*
 * Shows a monument statue's interstitial screen, loaded from that statue's own directory once
 * StartLoading runs InitializeTask. OK and the Android back button close it, an optional odds
 * button opens the statue's gift odds, and the bonus group is filled from the event's economy.
 */
using System.Collections.Generic;
using Match.BuildYourIsland.IslandMap;
using Lime;

namespace Match.BuildYourIsland
{
	public class MonumentInterstitialDialog : AsyncDialog
	{
		private readonly EconomyManager.MonumentStatueModel monumentStatue;
		private BuildYourIsland @event;
		public MonumentInterstitialDialog(BuildYourIsland @event, EconomyManager.MonumentStatueModel statue) :
			base(@event.GetMonumentStatueDirectory(statue.Id) + "/MonumentInterstitial")
        {
			this.@event = @event;
			monumentStatue = statue;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			var btnOk = Root["BtnOk"];
			btnOk.Clicked += Close;
			// BtnOdds may be missing from the scene, so it is looked up with TryFind and wired
			// only when found.
			if (Root.TryFind<Widget>("BtnOdds", out var btnOdds))
			{
				btnOdds.Clicked = () => new MonumentOddsDialog(@event, monumentStatue.Config.RandomGiftTable);
			}

			monumentStatue.SetupBonusDescription(@event.EconomyManager, Root["BonusNameGroup"]);
			yield break;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return base.HandleAndroidBackButton();
		}

		private void OpenOddsDialog()
		{
			new MonumentOddsDialog(@event, monumentStatue.Config.RandomGiftTable);
		}
	}
}
