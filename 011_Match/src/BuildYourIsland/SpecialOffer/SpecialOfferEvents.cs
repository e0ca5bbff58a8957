/*
 * Event types and view helpers for the special offer dialog. RewardClicked carries the RewardGroup
 * that was clicked; the other events carry no data. RewardGroup fills a reward slot from the
 * offer's template and plays its highlight, fly and remove animations. TicketCounter drives an
 * animated amount display and exposes its spawner for resources sent along a spline.
 */
using System.Collections.Generic;
using Lime;
using static Match.BuildYourIsland.Badge;
using static Match.Popup;
using Match.RewardDialogs.New;

namespace Match.BuildYourIsland.SpecialOffer
{
	public class PurchaseClicked : BasicEventInstanced<PurchaseClicked>
	{
		public PurchaseClicked() : base()
		{
		}
	}

	public class ExitClicked : BasicEventInstanced<ExitClicked>
	{
		public ExitClicked() : base()
		{
		}
	}

	public class OddsClicked : BasicEventInstanced<OddsClicked>
	{
		public OddsClicked() : base()
		{
		}
	}

	public class OfferExpired : BasicEventInstanced<OfferExpired>
	{
		public OfferExpired() : base()
		{
		}
	}

	/// <summary>
	/// Unlike the other events, this one carries a RewardGroup payload.
	/// </summary>
	public class RewardClicked : BasicEvent<RewardGroup>
	{
		public RewardClicked() : base()
		{
		}
	}

	public class RewardGroup
	{
		public Widget Root { get; }
		public ChestBonus Reward { get; }

		public System.Action Clicked;
		
		public RewardGroup(Widget root, ChestBonus reward)
		{
			Root = root;
			Reward = reward;
		}

		/// <summary>
		/// The template and the reward item load in parallel. The template's content is moved into
		/// Root, then the emptied template is disposed, and the item is placed into the new
		/// Placeholder. Coins, one extra life and island tickets get the highlight animation,
		/// others the default one. VIP and ticket mania rewards raise Clicked only from the info
		/// icon. Any other reward makes the whole slot clickable and removes the icon.
		/// </summary>
		public IEnumerator<object> InitializeTask(SpecialOffer @event, Widget splineTarget)
		{
			var templateLoader = new NodeAssetLoader<Widget>(@event.GetFolderPath() + "/RewardTemplate");
			var initializer = new BasicRewardDialog.ChestBonusItem(Reward);

			yield return new[] { templateLoader.LoadAsyncTask(), initializer.Loader.LoadAsyncTask() }.RunParallel();
			Root.ReplaceContentSafe(templateLoader.Asset);

			templateLoader.Asset.UnlinkAndDispose();
			initializer.Setup(Root["Placeholder"]);

			// The slot's spline homes on the given target, so flown rewards travel toward it.
			Root["Spline"].Components.GetOrAdd<TravelMatch.Types.Components.SplineHomingComponent>().Target =
				splineTarget;

			switch(Reward.Type)
			{
				case ChestBonusType.Coins:
				case ChestBonusType.ExtraLives1:
				case ChestBonusType.BuildYourIslandTickets:
					Root.RunAnimation("Highlight", "HighlightAni");
					break;
				default:
					Root.RunAnimation("Def", "HighlightAni");
					break;
			}
			
			Root["Placeholder"].TryRunAnimation(@"SpecialOffers", "TimerSize");

			var link = Root["IcoInfo"];
			if(Reward.Type == ChestBonusType.VIPAccount || Reward.Type == ChestBonusType.BuildYourIslandTicketMania)
			{
				link.Clicked += () => { Clicked?.Invoke(); };
			}
			else
			{
				Root.Clicked += () => { Clicked?.Invoke(); };
				link.UnlinkAndDispose();
			}
		}

		/// <summary>
		/// The widget stays on the shop coin effect layer only while the fly animation runs and is
		/// returned when the using block ends.
		/// </summary>
		public IEnumerator<object> FlyRewardTask()
		{
			using(Root.PushToLayer(Layer.ShopCoinEffect))
			{
				yield return Root.RunAnimation("Run", "FlyAni");
			}
		}

		public WaitPredicate RunRemoveAni()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Remove", "RemoveAni"));
		}

		/// <summary>
		/// If the slot has a Value widget, its number counts down from the reward amount to zero
		/// over rollDuration while the remove animation plays.
		/// </summary>
		public WaitPredicate RunRemoveAni(float rollDuration)
		{
			if(Root.TryFind("Value", out Widget valueWidget))
			{
				var scoreUpdater = new ScoreUpdater(valueWidget);
				scoreUpdater.Reset(Reward.Amount);
				scoreUpdater.Set(0, false, rollDuration);
			}
			return Task.WaitForAnimation(Root.RunAnimation("Remove", "RemoveAni"));
		}
	}

	/// <summary>
	/// CurrentValue changes at once when Set is called, before the on-screen number finishes
	/// animating.
	/// </summary>
	public class TicketCounter
	{
		public Widget Root { get; }
		public readonly TravelMatch.Types.Components.ItemSpawnerComponent Spawner;
		public int CurrentValue { get; private set; }

		ScoreUpdater scoreUpdater;
		
		public TicketCounter(Widget root)
		{
			Root = root;
			Spawner = root["SplineResource"].Components.Get<TravelMatch.Types.Components.ItemSpawnerComponent>();

			scoreUpdater = new ScoreUpdater(Root["Amount"]);
		}

		/// <summary>
		/// The returned predicate waits while the score updater is still playing, so callers can
		/// yield on it until the count settles.
		/// </summary>
		public WaitPredicate Set(int amount, float duration)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, false, duration);
			return WaitScoreUpdater();
		}

		/// <summary>
		/// Passes -1 as the duration, so ScoreUpdater's own timing applies unless the change is
		/// instant.
		/// </summary>
		public WaitPredicate Set(int amount, bool instant = false)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, instant, -1);
			return WaitScoreUpdater();
		}

		WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}
}
