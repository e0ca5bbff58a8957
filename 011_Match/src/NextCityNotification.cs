/*
 * Notification dialog that shows every configured multiplier on x-prefixed cards, with a live
 * countdown to the event's end. InitializeTask fills the cards, sets the countdown, plays the
 * NextCity animation and sets WasNextCityNotificationOpenedOnCurrentMap, which stays true until
 * the next MagicHat.Init. Update refreshes the timer on each frame and closes the dialog once no
 * time is left.
 */
using Lime;
using RainbowDash;
using System;
using System.Collections.Generic;

namespace Match
{
	public partial class MagicHat
	{
		public class NextCityNotification : AsyncDialog
		{
			private IText timerText;

			public NextCityNotification() :
				base(The.EventManager.MagicHat.GetFolderPath() + "/MagicHatNotification", "Show", Layer.Dialog)
			{
				StartLoading();
			}

			protected override IEnumerator<object> InitializeTask()
			{
				SetMultipliersToCards();
				Root.Find<Button>("BtnYes").Clicked = Close;

				var timeLeft = The.EventManager.MagicHat.GetTimeLeft();
				timerText = (IText)Root["TimeLeftToGet"];
				timerText.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft));

				Root["Dialog"].RunAnimation("NextCity");
				Root.Updating += Update;
				The.EventManager.MagicHat.WasNextCityNotificationOpenedOnCurrentMap = true;
				yield break;
			}

			private void Update(float delta)
			{
				var timeLeft = The.EventManager.MagicHat.GetTimeLeft();
				if (timeLeft <= TimeSpan.Zero)
				{
					Close();
					return;
				}
				timerText.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft));
			}

			private void SetMultipliersToCards()
			{
				var cardGroup = Root.Find<Widget>("CardsGroup");
				var multipliers = The.EventManager.MagicHat.Config.Multipliers;
				for (int i = 0; i <= MaxMultiplierIndex; i++)
				{
					var card = cardGroup.TryFind<Widget>($"Card{i + 1}");
					// Missing cards are skipped, so a layout with fewer than five cards still
					// loads.
					if (card is not null) { card["Multiplier"].Text = $"x{multipliers[i]}"; }
				}
			}
		}
	}
}
