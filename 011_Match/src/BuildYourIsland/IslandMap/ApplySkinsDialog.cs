/*
 * Shows a confirmation dialog for applying a seasonal offer's skins: it loads the event's data,
 * puts that data's apply message in the title, and records in IsConfirmed whether the player left
 * through the OK button.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.SeasonalSpecialOffer;
using Logger = Lime.Logger;
using Task = Lime.Task;

namespace Match.BuildYourIsland.IslandMap
{
	public class ApplySkinsDialog: AsyncDialog
	{
		private SeasonalSpecialOffer.SeasonalSpecialOffer @event;
		public bool IsConfirmed { get; private set; }
		
		public ApplySkinsDialog(SeasonalSpecialOffer.SeasonalSpecialOffer @event) : base(@event.IslandEvent.GetFolderPath() + "/ApplySkinsDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true)
		{
			this.@event = @event;
			StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			yield return @event.GetEventDataLoader().LoadAsync(out var assets);
			
			// Only this button sets IsConfirmed, so closing by the close button or the back button
			// leaves it false.
			Root["BtnOk"].Clicked += () => {
				IsConfirmed = true;
				Close();
			};
			Root["BtnClose"].Clicked += Close;
			
			Root["TitleText"].Text = assets.Asset.ApplyMessage;
		}
		
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return base.HandleAndroidBackButton();
		}
	}
}
