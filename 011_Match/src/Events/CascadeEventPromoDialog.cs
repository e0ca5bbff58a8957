/*
 * Shows the cascade event's promo dialog from the scene for that event, with the collected marble
 * type and the main prize amount from the last stage's first reward. The map tutorial flag makes
 * the event-started statistics fire only once. The close button, the OK button and the Android
 * back button all close the dialog.
 */
using Lime;
using System;
using Match.Tutorial;
using TravelMatch.Types.Components;
using Yuzu;

namespace Match.Events
{
	/// <summary>
	/// Dialog showed when user first time entered event
	/// </summary>
	public class CascadeEventPromoDialog : CommonPromoDialog
	{
		readonly CascadeEvent @event;

        protected override PopupProgress PopupProgress => @event.Progress.PopupProgress;

        public CascadeEventPromoDialog(CascadeEvent @event) : base("Shell/Events/CascadeEvents/" + @event.Progress.Name + "/PromoDialog")
		{
			this.@event = @event;

            Root.RunAnimation(@event.Progress.CollectedMarble.ToString(), "MarbleType"); 

            // Assignment replaces any existing click handler rather than adding to it.
            Root["Dialog/BtnClose"].Clicked = Close;
			Root["Dialog/BtnOk"].Clicked = Close;

            Root["Dialog/Prize/MainPrizeGroup/Price"].Components.GetOrAdd<CounterComponent>().SetCount(Toolbox.ReplaceBonusesThatShouldNotBeShown(@event.Progress.Rewards[@event.StageCount - 1].Value)[0].Amount);

			if (!TutorialType.CascadeEventMapTutorial.IsShown())
			{
				@event.FireEventStartedStats();
				TutorialType.CascadeEventMapTutorial.SetAsShown();
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
