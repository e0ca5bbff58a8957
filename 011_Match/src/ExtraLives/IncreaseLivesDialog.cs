/*
 * Buy-packs dialog that also offers a life-lifter deal, shown only when the deal is not yet bought
 * and the shop can open. Buying the deal fires OnLifeLifterPurchased and closes the dialog.
 */
using Lime;
using Match.LifeLifterDeal;
using ProtoBuf;
using RainbowDash;
using System;
using System.Collections.Generic;

namespace Match.ExtraLives
{
	public class IncreaseLivesDialog : BasicBuyPacksDialog
	{
		public Action OnLifeLifterPurchased;
		private LifeLifterDealController lifeLifterDeal;

		public IncreaseLivesDialog
		(
			ExtraLives @event,
			City? city = null,
			bool loadOnConstruct = true
		) : base(@event, @event.GetFolderPath() + "/IncreaseLives", city, loadOnConstruct)
		{ }

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();

			lifeLifterDeal = new LifeLifterDealController
			(
				Root["LifeLifterDeal"],
				city.GetValueOrDefault(),
				() =>
				{
					OnLifeLifterPurchased?.Invoke();
					Close();
				}
			);
			if (!The.Progress.IsLifeLifterPurchased() && ShopBuilder.CanBeOpened())
			{
				lifeLifterDeal.Show();
			}
			else
			{
				lifeLifterDeal.Hide();
			}
		}

		public override void Close()
		{
			// Null-conditional because Close can run before InitializeTask creates the deal.
			lifeLifterDeal?.Dispose();
			base.Close();
		}
	}
}
