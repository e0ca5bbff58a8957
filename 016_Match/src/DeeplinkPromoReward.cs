/*
 * Shows a reward dialog for a promo deeplink and animates each granted reward flying from its slot
 * into a resource bar. The constructor sorts the rewards into five bar icons, primes the coin,
 * voucher and gem counters with the player's balance minus what this dialog grants, and places the
 * enabled icons into numbered containers. Claim then starts one FlyItem task per reward through
 * the Fly methods, which move cloned prototypes along splines to the icon and set the counter when
 * the first one lands. Timed tasks hide the bar and close the dialog afterwards; with quickConsume
 * the dialog claims by itself once its opening animation stops.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Sam;

namespace Match
{
	public class DeeplinkPromoReward : GeneralRewardDialog
	{
		/// <summary>
		/// Pairs a bar entry cloned from the template with the flying prototype that the Fly
		/// methods clone for each moving item; Enabled is set by the constructor when any reward
		/// belongs to this icon.
		/// </summary>
		private class BarIcon
		{
			public ScoreUpdater ScoreUpdater;
			public Widget FlyingPrototype;
			public bool Enabled;
			public Widget Widget;
			public Widget IconWidget;

			public BarIcon(Widget resourceBar, Widget template, string prototypeName, string templateName, Action valueChanged = null)
			{
				FlyingPrototype = resourceBar[prototypeName];
				// The prototype is detached from the bar so that it serves only as a source for
				// clones and is never shown itself.
				FlyingPrototype.Unlink();
				Widget = template[templateName].DeepCloneFast<Widget>();
				Widget.Visible = true;
				Widget.Unlink();
				// The counter starts at 0; coins, vouchers and gems are set again in the dialog
				// constructor, while resources and boosters keep this value.
				ScoreUpdater = new ScoreUpdater(Widget["Amount"], 0, valueChanged);
				IconWidget = Widget["Icon"];
			}
		}

		private Widget resourceBar;
		private BarIcon coinsIcon;
		private BarIcon resIcon;
		private BarIcon boostersIcon;
		private BarIcon vouchersIcon;
		private BarIcon gemsIcon;
		private readonly bool quickConsume;

		public DeeplinkPromoReward(string title, string description, List<ChestBonus> rewards, Skin skin = Skin.StarterPack, bool quickConsume = false, bool showResetTutorialsCheckbox = false) :
			base("Shell/DeepLinkingRewardNEW", adjustSize: false, skin: skin)
		{
			this.quickConsume = quickConsume;
			Title = title;
			Rewards = rewards.ToArray();
			Box = BoxType.Large;
			Description = description;

			resourceBar = Root["ResInfoGroup"];
			var template = resourceBar["Template"];
			template.Unlink();
			coinsIcon = new BarIcon(resourceBar, template, "FlyingCoin", "CoinsGroup");
			resIcon = new BarIcon(resourceBar, template, "FlyingRes", "ResGroup");
			boostersIcon = new BarIcon(resourceBar, template, "FlyingBoosters", "BoostersGroup");
			vouchersIcon = new BarIcon(resourceBar, template, "FlyingTravelVouchers", "TravelVouchersGroup");
			gemsIcon = new BarIcon(resourceBar, template, "FlyingGems", "GemsGroup");
			var coinsGained = 0;
			var vouchersGained = 0;
			var gemsGained = 0;
			foreach (var reward in Rewards)
			{
				// Lives and all booster kinds share the boosters icon; continue skips the
				// IsResource check and the type switch, so such a reward enables only this icon.
				if (reward.IsBooster || reward.IsPowerUp || reward.IsTimedBooster || reward.Type == ChestBonusType.Lives || reward.Type == ChestBonusType.InfiniteLives)
				{
					boostersIcon.Enabled = true;
					continue;
				}
				if (reward.IsResource)
				{
					resIcon.Enabled = true;
					continue;
				}
				switch (reward.Type)
				{
					case ChestBonusType.Coins:
						coinsIcon.Enabled = true;
						coinsGained += reward.Amount;
						break;
					case ChestBonusType.Vouchers:
						vouchersIcon.Enabled = true;
						vouchersGained += reward.Amount;
						break;
					case ChestBonusType.GreenGems:
						gemsIcon.Enabled = true;
						gemsGained += reward.Amount;
						break;
					// An unmatched type enables no icon and is logged and reported, and the dialog
					// still opens.
					default:
						var message = $"unknown icon for {reward.Type}";
						Logger.Write(message);
						Crashlytics.RecordException(new Exception(message));
						break;
				}
			}
			// Counters start below the current balance by the granted amount: with 500 gold and a
			// 100-coin reward the counter shows 400, and the coin flight later sets it to 400 +
			// 100 = 500.
			coinsIcon.ScoreUpdater.Set(The.Progress.Gold - coinsGained, true);
			vouchersIcon.ScoreUpdater.Set(The.Progress.Vouchers - vouchersGained, true);
			gemsIcon.ScoreUpdater.Set(The.Progress.GemsResources - gemsGained, true);

			var icons = new List<BarIcon>
			{
				coinsIcon,
				gemsIcon,
				vouchersIcon,
				resIcon,
				boostersIcon
			};
			// Enabled icons fill Container1, Container2 and so on in this list's order, so with
			// coins and boosters enabled, coins go to Container1 and boosters to Container2.
			var barIndex = 1;
			foreach (var i in icons)
			{
				if (i.Enabled)
				{
					var container = resourceBar["Container" + barIndex];
					barIndex++;
					container.AddNode(i.Widget);
				}
			}
			var nodesUsed = barIndex - 1;
			if (nodesUsed > 0)
			{
				// The animation name is the number of containers filled, for example "2"; nothing
				// runs when no icon is enabled.
				resourceBar["Resources"].RunAnimation(nodesUsed.ToString());
			}

			if (quickConsume)
			{
				var dialog = Root["Dialog"]["Dialog"];
				dialog.RunAnimation("Open");
				// In quick mode no buttons are shown, so the end of the opening animation is what
				// claims the reward.
				dialog.AnimationStopped += () => Claim();
				Root["BtnOpen"].Visible = false;
				Root["BoxGroup"].Visible = false;
				Root["DescriptionGroup"].Visible = false;
				((Button)dialog["BtnOk"]).Visible = false;
				dialog.Components.Remove<AnimationBlender>();
				dialog.DefaultAnimation.AnimationEngine = DefaultAnimationEngine.Instance;
			}
			if (!showResetTutorialsCheckbox)
			{
				Root["TutorialsCheckboxGroup"].Visible = false;
			}
		}

		protected override void ShowDescription(ChestBonus reward)
		{
			// In quick mode reward descriptions are not shown.
			if (!quickConsume)
			{
				base.ShowDescription(reward);
			}
		}

		protected override void Claim()
		{
			// Claimed makes later calls return at once, so rewards fly and the dialog closes only
			// once.
			if (Claimed)
			{
				return;
			}
			Claimed = true;
			OnClaim.SafeInvoke();
			// Without the bar the dialog closes after 0.5 s; with it, after 2.5 s, which is later
			// than the 2 s hide task below.
			var closeDelay = 0.5f;
			if (NeedToShowResBar())
			{
				ShowResourceBar();
				closeDelay = 2.5f;
			}
			var useCheck = true;
			for (var i = 0; i < Rewards.Length; i++)
			{
				var reward = Rewards[i];
				var source = GetRewardNode(i).AsWidget;
				// Booster-like rewards fly between 1 and the lesser of the amount and 3 items, and
				// their score is always 0; useCheck is true only for the first such reward.
				if (reward.IsBooster || reward.IsPowerUp || reward.IsTimedBooster || reward.Type == ChestBonusType.Lives || reward.Type == ChestBonusType.InfiniteLives)
				{
					FlyBoosters(source: source, flyAmount: Mathf.RandomInt(1, Math.Min(reward.Amount, 3)), score: () => 0, bonus: reward.Type, useCheck: useCheck);
					useCheck = false;
				}
				else if (reward.Type == ChestBonusType.Vouchers)
				{
					// The score is computed only when the first item lands, from the counter's
					// value at that moment plus this reward's amount.
					FlyVouchers(source, flyAmount: Mathf.RandomInt(5, 15), score: () => vouchersIcon.ScoreUpdater.Value + reward.Amount);
				}
				else if (reward.Type == ChestBonusType.Coins)
				{
					FlyCoins(source: source, flyAmount: Mathf.RandomInt(15, 35), score: () => coinsIcon.ScoreUpdater.Value + reward.Amount);
				}
				else if (reward.IsResource)
				{
					FlyResources(source, flyAmount: Mathf.RandomInt(15, 35), score: () => resIcon.ScoreUpdater.Value + reward.Amount, resource: reward);
				}
				else if (reward.Type == ChestBonusType.GreenGems)
				{
					FlyGems(source: source, flyAmount: Mathf.RandomInt(5, 15), score: () => gemsIcon.ScoreUpdater.Value + reward.Amount);
				}
			}
			Root.Tasks.Add(Toolbox.RunWithDelayTask(2f, () => HideResourceBar()));
			Root.Tasks.Add(Toolbox.RunWithDelayTask(closeDelay, () => Close()));
		}

		private bool NeedToShowResBar()
		{
			return coinsIcon.Enabled || resIcon.Enabled || boostersIcon.Enabled || gemsIcon.Enabled || vouchersIcon.Enabled;
		}

		private void FlyCoins(Widget source, int flyAmount, Func<int> score)
		{
			Root.Tasks.Add(FlyItem(() => coinsIcon.FlyingPrototype.DeepCloneFast<Widget>(), source, coinsIcon.IconWidget, coinsIcon.ScoreUpdater, flyAmount, score));
		}

		private void FlyBoosters(Widget source, int flyAmount, Func<int> score, ChestBonusType bonus, bool useCheck)
		{
			Func<Widget> factory = () =>
			{
				var boost = boostersIcon.FlyingPrototype.DeepCloneFast<Widget>();
				boost["CounterGroup"].Visible = false;
				boost["EffectTime"].Visible = false;
				boost["Bar"].Visible = false;
				if (bonus == ChestBonusType.Lives)
				{
					boost["Boosts"].RunAnimation("SingleLife");
				}
				else if (bonus == ChestBonusType.InfiniteLives)
				{
					boost["Boosts"].RunAnimation(bonus.ToString());
				}
				else
				{
					var animation = ChestBonus.IsTimedBoosterType(bonus) ? ChestBonus.ConvertFromTimedToNormalBooster(bonus).ToString() : bonus.ToString();
					boost["BoosterType"].RunAnimation(animation);
				}
				return boost;
			};
			Root.Tasks.Add(FlyItem(factory, source, boostersIcon.IconWidget, boostersIcon.ScoreUpdater, flyAmount: flyAmount, score: score, useCheck: useCheck));
		}

		public void FlyVouchers(Widget source, int flyAmount, Func<int> score)
		{
			Root.Tasks.Add(FlyItem(() => vouchersIcon.FlyingPrototype.DeepCloneFast<Widget>(), source, vouchersIcon.IconWidget, vouchersIcon.ScoreUpdater, flyAmount, score));
		}

		public void FlyResources(Widget source, int flyAmount, Func<int> score, ChestBonus resource)
		{
			Root.Tasks.Add(FlyItem(() =>
			{
				var flyingVoucher = resIcon.FlyingPrototype.DeepCloneFast<Widget>();
				flyingVoucher["Res"].RunAnimation(resource.Id());
				return flyingVoucher;
			}, source, resIcon.IconWidget, resIcon.ScoreUpdater, flyAmount, score));
		}

		public void FlyGems(Widget source, int flyAmount, Func<int> score)
		{
			Root.Tasks.Add(FlyItem(() => gemsIcon.FlyingPrototype.DeepCloneFast<Widget>(), source, gemsIcon.IconWidget, gemsIcon.ScoreUpdater, flyAmount, score));
		}

		private IEnumerator<object> FlyItem(Func<Widget> itemFactory, Widget source, Widget target, ScoreUpdater scoreUpdater, int flyAmount, Func<int> score, bool useCheck = false)
		{
			// flown turns true when the first item finishes, and progress counts items still in
			// flight; both are changed from the AnimationStopped handlers.
			var flown = false;
			var progress = 0;
			var splines = new List<Widget>();
			for (var i = 0; i < flyAmount; i++)
			{
				var item = itemFactory();
				item.Unlink();
				item.Visible = true;
				var spline = item["Spline"];
				var rect = default(Rectangle);
				// Each item starts at a random point inside the source widget's rectangle,
				// converted into the spline parent's space; spline points are stored divided by
				// the spline size.
				rect.A = source.CalcTransitionToSpaceOf(spline.ParentWidget).TransformVector(Vector2.Zero);
				rect.B = rect.A + source.Size;
				var p = Toolbox.RandomInRectangle(rect);
				spline.Find<SplinePoint>("Start").Position = p / spline.Size;
				spline.Find<SplinePoint>("End").Position = target.CalcPositionInSpaceOf(spline.ParentWidget) / spline.Size;
				Root.PushNode(item);
				// Update(0) applies the new spline points before the Start animation runs.
				item.Update(0);
				item.RunAnimation("Start");
				item.AnimationStopped += () =>
				{
					item.Unlink();
					// Collected is played only when the target is idle, so overlapping arrivals do
					// not restart it.
					if (target.IsStopped)
					{
						target.RunAnimation("Collected");
					}
					flown = true;
					progress--;
				};
				// A random speed from 0.6 to 1 spreads the arrivals apart.
				item.AnimationSpeed = Mathf.RandomFloat(0.6f, 1f);
				progress++;
				splines.Add(spline);
			}

			// Until the first arrival the end points are recomputed each frame, so the items
			// follow the target if it moves while the bar animates.
			while (!flown)
			{
				foreach (var i in splines)
				{
					i.Find<SplinePoint>("End").Position = target.CalcPositionInSpaceOf(i.ParentWidget) / i.Size;
				}

				yield return null;
			}
			// The counter is set once, on the first arrival, and the task then waits for the
			// remaining items before ending.
			scoreUpdater.Set(score());
			while (progress > 0)
			{
				yield return null;
			}
		}

		private void ShowResourceBar()
		{
			resourceBar.SwitchAnimation("Show");
		}

		private void HideResourceBar()
		{
			if (resourceBar.CurrentAnimation == null)
			{
				resourceBar.CurrentAnimation = "Hide";
			}
			resourceBar.SwitchAnimation("Hide");
		}
	}
}
