/*
 * Promo popup and dialog for the event. PromoPopup shows only when the guardian checks pass, the
 * event is active and no omission date falls within the current unlock range. Its show task opens
 * a PromoDialog and waits for it to disappear. PromoDialog fills the multiplier cards and sets the
 * Sam skin when a Sam widget exists. Both buttons and the Android back button go through
 * Close(bool), which invokes onAccept only on accept.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;
using TravelMatch.Types.Sam;

namespace Match
{
	public partial class MagicHat
	{
		public class PromoPopup : EventPopup<MagicHat>
		{
			public Action onAccept;
			public PromoPopup(Action onAccept, MagicHat @event)
			 : base(@event)
			{
				this.onAccept = onAccept;
			}

			public override PopupProgress GetPopupProgress()
			{
				return @event.Progress.PopupProgress;
			}

			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
					return false;
				if (!@event.IsActive())
					return false;
				var promoProgress = GetPopupProgress();
				// An omission date inside this run's range suppresses the popup; a date from an
				// earlier range does not.
				if (promoProgress != null && @event.UnlockRange.IsEffective(promoProgress.OmissionDate))
					return false;
				return true;
			}

			public override IEnumerator<object> ShowTask()
			{
				yield return new PromoDialog(onAccept).WaitForDisappear();
			}
		}

		public class PromoDialog : CommonPromoDialog
		{
			protected override PopupProgress PopupProgress => The.EventManager.MagicHat.Progress.PopupProgress;

			private readonly Action onAccept;

			private bool closing = false;

			public PromoDialog(Action onAccept) :
				base(The.EventManager.MagicHat.GetFolderPath() + "/PromoEventCity")
			{
				this.onAccept = onAccept;
				if (Root.TryFind("Sam", out SamWidget sam))
					sam.Skin = SamSkin.VestWithPlans;
				SetMultipliersToCards();
				Root["BtnClose"].Clicked = () => Close(false);
				Root["BtnOk"].Clicked = () => Close(true);
			}

			public void Close(bool accepted)
			{
				// The closing flag means repeated taps or back presses close the dialog once and
				// call onAccept at most once.
				if(closing)
					return;
				if(accepted)
					onAccept?.Invoke();
				closing = true;
				Close();
			}

			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}

			private void SetMultipliersToCards()
			{
				var cardGroup = Root.Find<Widget>("CardsGroup");
				var multipliers = The.EventManager.MagicHat.Config.Multipliers;
				for (int i = 0; i <= MaxMultiplierIndex; i++)
				{
					var card = cardGroup.TryFind<Widget>($"Card{i + 1}");
					(card["Multiplier"] as IText)?.SetLocalizeArguments(multipliers[i].ToString());
				}
			}
		}
	}
}
