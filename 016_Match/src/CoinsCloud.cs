/*
 * Shows a coin counter on layer 27 and hands out a GoldBar whose callbacks update that counter and
 * play the icon's Collect animation.
 */
using Lime;

namespace Match
{
	public class CoinsCloud : Dialog
	{
		Widget goldIcon;
		ScoreUpdater goldCounter;
		public bool Playing => goldCounter.Playing;

		public CoinsCloud(int initialAmount) 
			: base("Shell/CoinsCloud")
		{
			goldIcon = Root["CoinsIcon"];
			goldCounter = new ScoreUpdater(Root["CoinsAmount"]);
			goldCounter.Set(initialAmount, true);
			Root.Layer = 27;
		}

		public override GoldBar GetGoldBar()
		{
			return new GoldBar
			{
				Icon = goldIcon,
				AmountUpdater = amount =>
				{
					goldCounter.Set(amount, false);
				},
				ItemDeliveryHandler = () => {
					// Collect starts only when the icon is idle, so a delivery during it does not
					// restart it.
					if (goldIcon.IsStopped) {
						goldIcon.RunAnimation("Collect");
					}
				},
			};
		}
	}
}
