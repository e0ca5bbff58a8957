/*
 * Pairs a reward widget with its ChestBonus. Subclasses fill the widget in InitializeTask: coin
 * groups write the amount as text, and others load a reward item into "PlaceholderGroup". Shared
 * steps are the fly animation, run while pushed to the dialog tutorial layer, and the remove
 * animation.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lime;

namespace Match.Events
{
	public abstract class ConversionOfferRewardGroup
	{
		public Widget Root { get; }
		public ChestBonus Reward { get; }

		protected ConversionOfferRewardGroup(Widget root, ChestBonus reward)
		{
			Root = root;
			Reward = reward;
		}

		public abstract IEnumerator<object> InitializeTask();

		/// <summary>
		/// When the group has a "Value" node, its number rolls from Reward.Amount down to 0 over
		/// rollDuration while the remove animation plays. The returned predicate tracks only the
		/// animation.
		/// </summary>
		public WaitPredicate RunRemoveAni(float rollDuration)
		{
			if (Root.TryFind<Widget>("Value", out var valueNode))
			{
				var scoreUpdater = new ScoreUpdater(valueNode);
				scoreUpdater.Reset(Reward.Amount);
				scoreUpdater.Set(0, false, rollDuration);
			}
			return Task.WaitForAnimation(Root.RunAnimation("Remove", "RemoveAni"));
		}

		public IEnumerator<object> FlyRewardTask()
		{
			using (Root.PushToLayer(Layer.DialogTutorial))
			{
				yield return Root.RunAnimation("Run", "FlyAni");
			}
		}
	}

	internal class CoinsConversionOfferRewardGroup : ConversionOfferRewardGroup
	{
		public CoinsConversionOfferRewardGroup(Widget root, ChestBonus reward) : base(root, reward)
		{
		}

		public override IEnumerator<object> InitializeTask()
		{
			Root["Value"].Text = Reward.Amount.ToString();
			yield break;
		}
	}

	internal class DefaultConversionOfferRewardGroup : ConversionOfferRewardGroup
	{
		public DefaultConversionOfferRewardGroup(Widget root, ChestBonus reward) : base(root, reward)
		{
		}

		public override IEnumerator<object> InitializeTask()
		{
			// Scale is read before Setup and written back after, so the group keeps its scale
			// whatever Setup does.
			var scale = Root.Scale;
			var initializer = new RewardDialogs.New.BasicRewardDialog.ChestBonusItem(Reward);
			yield return initializer.Loader.LoadAsyncTask();
			initializer.Setup(Root["PlaceholderGroup"]);
			Root.Scale = scale;
			// Infinite lives get the "Def" highlight state, and every other reward type gets
			// "Highlight".
			if (Reward.Type == ChestBonusType.InfiniteLives)
			{
				Root.RunAnimation("Def", "HighlightAni");
			}
			else
			{
				Root.RunAnimation("Highlight", "HighlightAni");
			}
			// With the cheat flag set, the task yields 5.0f before the final placeholder animation
			// runs.
			if (ConversionOffersEvent.CheckIssueWithAsyncLoadingCheat)
			{
				yield return 5.0f;
			}
			Root["PlaceholderGroup"].TryRunAnimation("ConversionOffers", "TimerSize", 0.0);
		}
	}
}
