/*
 * A three-reel slot machine dialog. Each of three spin buttons charges a configured bet and draws
 * one outcome from that button's weighted chances. The reels then animate to show the outcome, and
 * the matching reward is paid, multiplied by the button number. SlotMachine builds the UI and
 * wires the buttons. RollTask runs each spin as a tagged task, so only one spin runs at a time,
 * and each nested Roller drives one reel through its Loop marker. Gold and a 24-hour winnings
 * window live in The.Progress, and winning enough within that window scales all chances by a
 * configured factor.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using TravelMatch.Types;
using Yuzu.Json;
using System.Collections;

namespace Match
{
	public class SlotMachine : Dialog
	{
		/// <summary>
		/// Used only for the outcome draw in RollTask; reel faces and losing results use
		/// Mathf.RandomInt instead.
		/// </summary>
		static Random rng = new Random();

		/// <summary>
		/// Tag for the spin task; spin buttons and Cancel check it, so a second spin cannot start
		/// and the dialog cannot close while one is running.
		/// </summary>
		static readonly object rollTaskTag = new object();

		Roller[] rollers;
		City city;
		ScoreUpdater goldCounter;
		System.Action onClose;

		/// <summary>
		/// Drives one reel. Its animation keeps jumping from Loop back to Roll, and at each Loop,
		/// OnLoop moves the secondary picture into the primary slot so the reel appears to scroll,
		/// until a stop request redirects the jump to Stop.
		/// </summary>
		private class Roller
		{
			// Speed that the animation will have during idle spinning.
			// For compatibility reasons this is the expected speed value when AnimationSpeed is at 1.0.
			const float AnimationSpeed = 1.5f;

			Widget root;
			Image imgPrimary;
			Image imgSecondary;
			Marker loopMarker;
			/// <summary>
			/// Item the reel should land on, or -1 while spinning freely; set by Stop and read in
			/// OnLoop.
			/// </summary>
			int stopRequestItem;
			/// <summary>
			/// Item shown during a slowed extra turn, or -1 for a plain stop.
			/// </summary>
			int stopSlowTurnItem;
			/// <summary>
			/// Last generated or landed item; GenItem uses it to avoid showing the same picture
			/// twice in a row.
			/// </summary>
			int currentItem;
			/// <summary>
			/// Animators on the root's own properties, applied on every update at the current
			/// animation time; OnLoop adds AnimationSpeed keys here for a slow turn, and Roll
			/// clears them.
			/// </summary>
			AnimatorList rootSelfAnimators;

			static string GetItemPath(int idx)
			{
				return String.Format("Shell/Ui/SlotMachine/Pic{0:00}", idx);
			}

			/// <summary>
			/// Index i here is item i everywhere else: outcome indices from RollTask pick these
			/// pictures directly.
			/// </summary>
			static ISprite[] itemSprites = new ISprite[] { new SerializableSprite(GetItemPath(0)), new SerializableSprite(GetItemPath(1)), new SerializableSprite(GetItemPath(2)), new SerializableSprite(GetItemPath(3)), new SerializableSprite(GetItemPath(4)) };

			public Roller(Widget root)
			{
				this.root = root;
				root.AnimationSpeed = AnimationSpeed;
				rootSelfAnimators = new AnimatorList(root);
				root.Updating += delegate
				{
					rootSelfAnimators.Apply(root.DefaultAnimation.Time);
				};
				currentItem = -1;
				stopSlowTurnItem = -1;
				// OnLoop writes the stop item into Pic02 and feeds the next face through Pic01.
				imgPrimary = root["Pic02"] as Image;
				imgSecondary = root["Pic01"] as Image;
				loopMarker = root.DefaultAnimation.Markers.Find("Loop");
				// OnLoop runs each time the animation reaches Loop; where it jumps next is set
				// through JumpTo.
				loopMarker.CustomAction = OnLoop;
				root.RunAnimation("Stopped");
				imgPrimary.Sprite = itemSprites[GenItem()];
			}

			public void Roll()
			{
				loopMarker.JumpTo = "Roll";
				stopRequestItem = -1;
				imgSecondary.Sprite = itemSprites[GenItem()];
				// Drops speed keys left from an earlier slow turn, so the new spin starts at the
				// base speed.
				rootSelfAnimators.Clear();
				root.AnimationSpeed = AnimationSpeed;
				root.RunAnimation("Roll");
				root["FX"].RunAnimation("Start");
			}

			/// <summary>
			/// Only records the request; the reel lands when OnLoop next runs. With slowTurnItemIdx
			/// &gt;= 0, OnLoop first runs a slowed turn showing that item and then calls Stop again
			/// without a slow turn.
			/// </summary>
			public void Stop(int itemIdx, int slowTurnItemIdx = -1)
			{
				stopSlowTurnItem = slowTurnItemIdx;

				// Note: Stop request is active only after next roll to the loopMarker (can be instantly!)
				stopRequestItem = itemIdx;

				// no slow turn - send to loopMarker immediately
				if (stopSlowTurnItem < 0)
					loopMarker.JumpTo = "Stop";
			}

			public bool IsRolling()
			{
				return root.DefaultAnimation.IsRunning;
			}

			private void OnLoop()
			{
				// Late-stop (with slow turn during loopMarker2)
				if (stopRequestItem >= 0 && stopSlowTurnItem < 0)
				{
					imgPrimary.Sprite = itemSprites[stopRequestItem];
					currentItem = stopRequestItem;
				}
				else
				{
					imgPrimary.Sprite = imgSecondary.Sprite;

					// Slow turn: feed the slow-turn item in as the next face and key
					// AnimationSpeed from 1.5 down to 0.3 over 3 frames after Roll, then back to
					// 1.5 over 2 frames after Stop. It then re-issues a plain stop for the
					// requested item.
					if (stopSlowTurnItem >= 0)
					{
						imgSecondary.Sprite = itemSprites[stopSlowTurnItem];

						int rollFrame = root.DefaultAnimation.Markers.Find("Roll").Frame;
						int stopFrame = root.DefaultAnimation.Markers.Find("Stop").Frame;

						Animator<float> speedAnimator = rootSelfAnimators["AnimationSpeed"] as Animator<float>;
						speedAnimator.Keys.Add(rollFrame - 0, AnimationSpeed, SimpleKeyFunction.Linear);
						speedAnimator.Keys.Add(rollFrame + 3, 0.3f, SimpleKeyFunction.Steep);

						speedAnimator.Keys.Add(stopFrame - 0, 0.3f, SimpleKeyFunction.Linear);
						speedAnimator.Keys.Add(stopFrame + 2, AnimationSpeed, SimpleKeyFunction.Steep);

						Stop(stopRequestItem);
					}
					else
						imgSecondary.Sprite = itemSprites[GenItem()];
				}
			}

			/// <summary>
			/// Draws a random item other than currentItem and records it; for example, with
			/// currentItem 3, only a draw of 3 is rejected and retried.
			/// </summary>
			private int GenItem()
			{
				int idx;

				do
				{
					idx = Mathf.RandomInt(itemSprites.Length);
				} while (idx == currentItem);	// avoid pics repetition

				currentItem = idx;

				return idx;
			}
		}

		/// <summary>
		/// Fails fast unless every chance list and the bet list hold exactly three values, because
		/// all per-button lookups index them with 0..2.
		/// </summary>
		public SlotMachine(City city, System.Action onClose)
			: base("Shell/SlotMachine", "Show", Layer.Dialog)
		{
			this.city = city;
			this.onClose = onClose;

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			if (The.Config.CasinoChanceBlue.Length != 3 ||
				The.Config.CasinoChanceRed.Length != 3 ||
				The.Config.CasinoChanceYellow.Length != 3 ||
				The.Config.CasinoChanceGreen.Length != 3 ||
				The.Config.CasinoChancePurple.Length != 3)
			{
				throw new Exception("All casino chances must contain three values (one for each spin button)");
			}

			if (The.Config.CasinoSpinButtonBets.Length != 3)
			{
				throw new Exception("CasinoSpinButtonBets must contain three values (one for each spin button)");
			}

			Root["Value00"].Text = The.Config.CasinoRewardPurple.Localize();
			Root["Value01"].Text = The.Config.CasinoRewardBlue.Localize();
			Root["Value02"].Text = The.Config.CasinoRewardRed.Localize();
			Root["Value03"].Text = The.Config.CasinoRewardYellow.Localize();
			Root["Value04"].Text = The.Config.CasinoRewardGreen.Localize();
			Root["BtnCancel"].Clicked = Cancel_Clicked;

			rollers = new Roller[] { new Roller(Root["Roller01"]), new Roller(Root["Roller02"]), new Roller(Root["Roller03"]) };

			for (int i = 0; i < 3; i++)
			{
				// Per-iteration copy so each button's handler keeps its own index.
				int ii = i;

				Root[String.Format("BtnSpin0{0}Group", ii + 1)]["BtnSpin"].Clicked = () =>
				{
					if (!Root.Tasks.AnyTagged(rollTaskTag))
					{
						Root.Tasks.Add(RollTask(ii), rollTaskTag);
					}
				};
			}

			goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
			UpdateGoldCounter(true);
			UpdateSpinButtonsState();

			// Builds the odds table for all three buttons with the current chance factor; rewards
			// scale with the button, so button 3 (spinIdx 2) triples each base reward.
			Root["BtnOddsTip"].Clicked = () =>
			{
				List<SlotMachineSpinInfo> spins = new List<SlotMachineSpinInfo>();
				float chancesFactor = GetChancesFactor();

				for (int spinIdx = 0; spinIdx < 3; spinIdx++)	//different play-buttons
				{
					float[] chances = new float[] { The.Config.CasinoChancePurple[spinIdx] * chancesFactor,
													The.Config.CasinoChanceBlue[spinIdx] * chancesFactor,
													The.Config.CasinoChanceYellow[spinIdx] * chancesFactor,
													The.Config.CasinoChanceRed[spinIdx] * chancesFactor,
													The.Config.CasinoChanceGreen[spinIdx] * chancesFactor };

					int[] rewards = new int[] { The.Config.CasinoRewardPurple * (spinIdx + 1),
												The.Config.CasinoRewardBlue * (spinIdx + 1),
												The.Config.CasinoRewardYellow * (spinIdx + 1),
												The.Config.CasinoRewardRed * (spinIdx + 1),
												The.Config.CasinoRewardGreen * (spinIdx + 1) };

					spins.Add(new SlotMachineSpinInfo(The.Config.CasinoSpinButtonBets[spinIdx], rewards, chances));
				}

				// show info:
				new OddsInfoDialog(spins);
			};
		}

		protected override bool HandleAndroidBackButton()
		{
			Cancel_Clicked();
			return true;
		}

		/// <summary>
		/// Closing is ignored while a spin task is running.
		/// </summary>
		private void Cancel_Clicked()
		{
			if (!Root.Tasks.AnyTagged(rollTaskTag))
			{
				Close();
			}
		}

		private void UpdateSpinButtonsState()
		{
			for (int i = 0; i < 3; i++)
			{
				((Root[String.Format("BtnSpin0{0}Group", i + 1)]["BtnSpin"])["Price"] as IText).Text = The.Config.CasinoSpinButtonBets[i].Localize();
			}
		}

		/// <summary>
		/// Returns CasinoDropChancesFactor when a win window exists, began less than 24 hours ago,
		/// and the coins won since then reach the configured daily amount; otherwise 1. For
		/// example, a window opened 5 hours ago with winnings at the threshold yields the drop
		/// factor.
		/// </summary>
		private float GetChancesFactor()
		{
			float chancesFactor = 1;

			if (The.Progress.StartedUsingSlotMachineTimeStamp != null && ((TimeServer.GetTime() - (The.Progress.StartedUsingSlotMachineTimeStamp ?? DateTime.Now)).TotalHours < 24 &&
				The.Progress.WonCoinsInSlotMachineSinceThen >= The.Config.CasinoDropChancesAfterWinningAmountPerDay))
			{
				chancesFactor = The.Config.CasinoDropChancesFactor;
			}

			return chancesFactor;
		}

		/// <summary>
		/// One spin: reset an expired win window, take the bet or go through the coin shop, and
		/// disable the spin buttons. The outcome is decided before any reel moves, then the reels
		/// stop left to right and a win is paid and animated. The early exits happen before the
		/// buttons are disabled.
		/// </summary>
		private IEnumerator<object> RollTask(int spinBtnIdx)
		{
			// A window older than 24 hours is discarded, so the chance factor and its winnings
			// total start over.
			if (The.Progress.StartedUsingSlotMachineTimeStamp != null)
			{
				TimeSpan passedTime = TimeServer.GetTime() - (The.Progress.StartedUsingSlotMachineTimeStamp ?? DateTime.Now);

				if (passedTime.TotalHours >= 24)
				{
					The.Progress.StartedUsingSlotMachineTimeStamp = null;
					The.Progress.WonCoinsInSlotMachineSinceThen = 0;
				}
			}

			// Read after the reset, so an expired window cannot lower the chances.
			float chancesFactor = GetChancesFactor();

			int bet = The.Config.CasinoSpinButtonBets[spinBtnIdx];

			if (The.Progress.Gold >= bet)
			{
				The.Progress.Gold -= bet;
				The.ApplicationData.Save();
				DataTracking.FireEventSpendGold(bet, "slot_machine", city);
				EconomyTracker.NewEvent("slot_machine", EconomyTracker.EconomyEventType.CustomEvent, new Resources() { Gold = -bet }, city, The.Progress);

				UpdateGoldCounter();
				UpdateSpinButtonsState();
			}
			else
			{
				// shopResult stays 0 until the shop callback runs. It becomes 1 when the shop
				// returns without the bet being paid, and 2 when an automatic purchase left enough
				// gold and the bet was taken inside the callback. Only 2 lets the spin continue.
				if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
				{
					int shopResult = 0;

					ShopBuilder.CheckIfReadyAndContinue(() =>
					{
						CompactShopBuilder.ShowCoinsOrDefault(city, bet, delegate (Dialog sender, bool auto)
						{
							shopResult = 1;

							if (auto)
							{
								if (The.Progress.Gold >= bet)
								{
									The.Progress.Gold -= bet;
									DataTracking.FireEventSpendGold(bet, "slot_machine", city);
									EconomyTracker.NewEvent("slot_machine", EconomyTracker.EconomyEventType.CustomEvent, new Resources() { Gold = -bet }, city, The.Progress);

									The.ApplicationData.Save();

									UpdateSpinButtonsState();

									shopResult = 2;
								}
							}
							UpdateGoldCounter();
						}, "slot_machine", true, true, null);
					});

					while (shopResult == 0)
					{
						yield return null;
					}

					if (shopResult == 1)
					{
						yield break;
					}
				}
				else
				{
					// Without the shop, flash the balance and end the task without spinning.
					Root["CoinsGroup"].RunAnimation("NotEnough");
					yield break;
				}
			}

			Root["Dialog"].RunAnimation("Def");

			for (int i = 0; i < 3; i++)
				((Button)Root["BtnSpin0{0}Group/BtnSpin", i + 1]).Enabled = false;

			float[] chances = new float[] { The.Config.CasinoChancePurple[spinBtnIdx] * chancesFactor,
											The.Config.CasinoChanceBlue[spinBtnIdx] * chancesFactor,
											The.Config.CasinoChanceYellow[spinBtnIdx] * chancesFactor,
											The.Config.CasinoChanceRed[spinBtnIdx] * chancesFactor,
											The.Config.CasinoChanceGreen[spinBtnIdx] * chancesFactor };

			int[] itemRewards = new int[] { The.Config.CasinoRewardPurple,
											The.Config.CasinoRewardBlue,
											The.Config.CasinoRewardYellow,
											The.Config.CasinoRewardRed,
											The.Config.CasinoRewardGreen };

			// rand is uniform in [0, 100) and is compared with running sums of the percentage
			// chances. With chances 1, 4, 10, 15, 20 and rand 12.3, the sums run 1, 5, 15, so item
			// 2 (Yellow) wins. Any rand of 50 or more leaves chooseItem at -1, a loss.
			int chooseItem = -1;

			// determine result using chances:
			double rand = rng.NextDouble() * 100;
			double sum = 0;

			for (int i = 0; i < chances.Length; i++)
			{
				sum += chances[i];
				if (sum > 100)	// just in case user sets 'random' chances manually in config, so we can notices
				{
					Logger.Warn("Sum of chances in casino is higher than 100%!");
				}

				if (rand < sum)
				{
					chooseItem = i;

					break;
				}
			}

			int[] rollerStopValues = new int[3];

			// A win shows the same item on all three reels.
			if (chooseItem >= 0)
			{
				rollerStopValues[0] = chooseItem;
				rollerStopValues[1] = chooseItem;
				rollerStopValues[2] = chooseItem;
			}
			else
			{
				do
				{
					// avoid a jackpot-looking result that would be visible even in case of loss
					rollerStopValues[0] = Mathf.RandomInt(chances.Length);
					rollerStopValues[1] = Mathf.RandomInt(chances.Length);
					rollerStopValues[2] = Mathf.RandomInt(chances.Length);
				} while (rollerStopValues[0] == rollerStopValues[1] && rollerStopValues[0] == rollerStopValues[2]);
			}

			// Lever first, then all reels start together; stops follow 2.2 s later at 0.7 s
			// intervals, each taking effect on that reel's next Loop.
			Root["Lever"].RunAnimation("Start");
			yield return 0.5f;

			rollers[0].Roll();
			rollers[1].Roll();
			rollers[2].Roll();

			int slowTurnForLastRoll = -1; // -1.. none, 0..normal, 1..use slow

			// let it stop using loopMarker:
			yield return 2.2f;

			rollers[0].Stop(rollerStopValues[0]);
			yield return 0.7f;

			rollers[1].Stop(rollerStopValues[1]);
			yield return 0.7f;

			// Only this last reel is polled below.
			rollers[2].Stop(rollerStopValues[2], slowTurnForLastRoll);

			// wait for the rolls to stop
			while (rollers[2].IsRolling())
				yield return null;

			if (chooseItem >= 0)
			{
				// Item 0 (Purple) plays the jackpot animation, and the others play the regular
				// win.
				if (chooseItem == 0)
				{
					// win jackpot:
					Root["Dialog"].RunAnimation("WinJackPot");
				}
				else if (chooseItem > 0)
				{
					Root["Dialog"].RunAnimation("Win");
				}

				// The base reward is multiplied by the button number: a base of 50 on button 2
				// pays 100.
				int reward = itemRewards[chooseItem] * (spinBtnIdx + 1);
				The.Progress.Gold += reward;
				DataTracking.FireEventCollectGold(reward, "slot_machine", city);
				EconomyTracker.NewEvent("slot_machine", EconomyTracker.EconomyEventType.CollectResourceBuilding, new Resources() { Gold = reward }, city, The.Progress);

				// A win with no open window starts a new 24-hour window, and every win adds to its
				// total, which GetChancesFactor checks.
				if (!The.Progress.StartedUsingSlotMachineTimeStamp.HasValue)
				{
					The.Progress.StartedUsingSlotMachineTimeStamp = TimeServer.GetTime();
					The.Progress.WonCoinsInSlotMachineSinceThen = 0;
				}

				The.Progress.WonCoinsInSlotMachineSinceThen += reward;

				The.ApplicationData.Save();
				UpdateSpinButtonsState();

				// Win animation
				string[] itemAnims = new string[] { "Purple", "Blue", "Yellow", "Red", "Green" };

				if (chooseItem > 0)
				{
					Root["Win" + itemAnims[chooseItem]].RunAnimation("Start");
				}

				Widget rw = Root["Reward" + (spinBtnIdx + 1).ToString()];

				if (rw.TryRunAnimation(itemAnims[chooseItem]))
				{
					// Dirty repeat of reward if user used multiple throws:
					int numExtraThrows = spinBtnIdx;

					// Splits the payout for display only, ending at the same balance. With base R
					// on button 3, the balance first gets 3R, drops by 2R here, then regains R
					// after each of two further animations. The Save above already stored the full
					// amount.
					if (numExtraThrows > 0)
					{
						The.Progress.Gold -= itemRewards[chooseItem] * numExtraThrows;
					}

					UpdateGoldCounter();
					// Waits for the reward widget's animation before the next step.
					yield return rw;

					while (numExtraThrows > 0)
					{
						yield return 0.5f;

						rw.RunAnimation(itemAnims[chooseItem]);

						The.Progress.Gold += itemRewards[chooseItem];
						UpdateGoldCounter();
						yield return rw;

						--numExtraThrows;
					}
				}
				else
				{
					UpdateGoldCounter();
				}

				// breath
				yield return 0.5f;
			}

			// Reached on a loss as well, since a loss skips the payout block.
			for (int i = 0; i < 3; i++)
				((Button)Root["BtnSpin0{0}Group/BtnSpin", i + 1]).Enabled = true;
		}

		/// <summary>
		/// Odds for one spin button as passed to OddsInfoDialog; Rewards and Odds are parallel
		/// arrays in Purple, Blue, Yellow, Red, Green order.
		/// </summary>
		public class SlotMachineSpinInfo
		{
			public readonly int Bet;
			public readonly int[] Rewards;
			public readonly float[] Odds;

			public SlotMachineSpinInfo(int bet, int[] rewards, float[] odds)
			{
				Bet = bet;
				Rewards = rewards;
				Odds = odds;
			}
		}

		private void UpdateGoldCounter(bool immediate = false)
		{
			goldCounter.Set(The.Progress.Gold, immediate);
		}

		/// <summary>
		/// onClose is cleared after its first call, so repeated Close calls run it once.
		/// </summary>
		public override void Close()
		{
			if (onClose != null)
			{
				onClose();
				onClose = null;
			}
			base.Close();
		}

		/// <summary>
		/// Hands the balance icon to gold-delivery effects; amounts go to the same counter as
		/// UpdateGoldCounter, and Collected is not restarted while it is still playing.
		/// </summary>
		public override GoldBar GetGoldBar()
		{
			Widget goldGroup = Root["CoinsBalance/Coins"];

			GoldBar bar = new GoldBar {
				Icon = goldGroup,
				AmountUpdater = delegate(int amount) { goldCounter.Set(amount); },
				ItemDeliveryHandler = delegate { if (!goldGroup.DefaultAnimation.IsRunning) goldGroup.RunAnimation("Collected"); }
			};

			return bar;
		}
	}

}
