/*
 * A reward dialog that starts with all four reward groups hidden. Callers reveal groups through
 * the Set*Reward methods, and each of those calls ends with UpdateCount, which picks a dialog
 * layout animation from the set of visible groups. Tier and daily-event rewards hide each other,
 * so only the last one set stays shown. The OK button or the Android back button closes the dialog
 * once and then raises afterClose.
 */
using System.Collections.Generic;
using Lime;

namespace Match
	{
	public class ClaimRewards : Dialog
		{
		/// <summary>
		/// A group's Visible flag is the only record of whether its reward was set, and UpdateCount
		/// reads these flags to choose the layout.
		/// </summary>
		Widget goldRewardGroup;
		Widget resourceRewardGroup;
		Widget tierRewardGroup;
		Widget symbolRewardGroup;

		public event System.Action afterClose;

		public ClaimRewards (): base ("Shell/ClaimRewards", "Show", false)
			{
			foreach (var child in Root.DescendantsOf<SimpleText>("DailyEventText"))
				{
					child.OverflowMode = TextOverflowMode.Minimize;
				}

			goldRewardGroup = Root ["CoinsGroup"];
			resourceRewardGroup = Root ["Resources"];
			tierRewardGroup = Root ["StoryIcon"];
			symbolRewardGroup = Root ["WordGroup"];

			goldRewardGroup.Visible = false;
			resourceRewardGroup.Visible = false;
			tierRewardGroup.Visible = false;
			symbolRewardGroup.Visible = false;

			Root ["BtnOk"].Clicked = OkButton_Clicked;
			}

		void OkButton_Clicked ()
			{
			// The guard keeps repeated clicks from replaying the sound or raising afterClose a
			// second time.
			if (!IsClosed)
				{
				The.SoundManager.PlaySound ("ClaimButton");
				Close ();
				afterClose.SafeInvoke ();
				}
			}

		protected override bool HandleAndroidBackButton()
			{
			OkButton_Clicked ();
			// Returning true reports the back press as handled, after it has gone through the same
			// close path as OK.
			return true;
			}

		public void SetGoldReward (int goldbunch)
			{
			// The bunch number picks the animation marker, so 2 runs "Tier2".
			goldRewardGroup.RunAnimation ("Tier" + goldbunch);
			goldRewardGroup.Visible = true;

			UpdateCount ();
			}

		public void SetResourceReward(int art, int tech, int sci)
			{
			// Slots are filled in tech, sci, art order, and amounts of zero or less are skipped.
			// For example, art 5, tech 0, sci 3 puts Sci in ResGroup1 and Art in ResGroup2, then
			// runs "Res2".
			int slot = 0;

			if (tech > 0)
				FillResSlot (slot++, tech, "Tech");

			if (sci > 0)
				FillResSlot (slot++, sci, "Sci");

			if (art > 0)
				FillResSlot (slot++, art, "Art");

			resourceRewardGroup.RunAnimation ("Res" + slot);
			resourceRewardGroup.Visible = true;

			UpdateCount ();
			}

		public void SetTierReward(string marker)
			{
			tierRewardGroup.RunAnimation (marker);
			tierRewardGroup.Visible = true;
			symbolRewardGroup.Visible = false;

			UpdateCount ();
			}

		public void SetDailyEventReward(DailyEvent dailyEvent)
			{
			List<Widget> letters = new List<Widget> ();
			letters.Add (symbolRewardGroup ["LetterGroup"]);

			// The template letter stays as the first entry, and one clone is added for each
			// further symbol.
			for (int i = 1; i < dailyEvent.Symbols.Count; i ++)
				letters.Add (letters [0].DeepCloneFastInPlace () as Widget);

			// Correct positions
			for (int i = 0; i < letters.Count; i ++)
				{
				// This centres the row with a 70-unit pitch: for three letters the x offsets are
				// -70, 0 and 70.
				letters [i].Position += new Vector2 (35 + i * 70 - letters.Count * 70 * 0.5f, 0);
				letters [i] ["Letter"].Text = string.Format ("{0}", dailyEvent.Symbols[i].Symbol).ToUpper();

				if (dailyEvent.Symbols [i].Collected)
					{
					// The letter just collected starts locked and plays its unlock 0.8 seconds
					// later, while earlier letters show unlocked at once.
					if (dailyEvent.LastCollectedSymbolIndex == i)
						{
						letters[i].RunAnimation("Locked");
						var letter = letters[i];
						Tasks.Add (Toolbox.Timer(0.8f, () =>
							letter.RunAnimation("Unlock")));
						}
					else
						letters[i].RunAnimation("Unlocked");
					}
				else
					{
					letters[i].RunAnimation ("Locked");
					}
				}

			// With a reward present, OK stays hidden while the sequence plays: the word unlocks at
			// 2.5 s, EventComplete starts at 3.7 s, and OK returns when that animation stops.
			if (!string.IsNullOrEmpty (dailyEvent.Reward))
				{
				Root ["BtnOkGroup"].RunAnimation ("Hidden");

				symbolRewardGroup ["BoosterType"].RunAnimation (dailyEvent.Reward);
				symbolRewardGroup ["DailyEventCoins"].Text = "x " + dailyEvent.GoldFeverReward.Localize ();
				symbolRewardGroup ["DailyEventCoins"].Visible = dailyEvent.IsGoldFever;
				Tasks.Add (
					Toolbox.Timer (2.5f, () =>
						{
							for (int i = 0; i < letters.Count; i++)
								{
								letters [i].RunAnimation ("UnlockWholeWord");
								}
						}
					)
				);

				Tasks.Add (
					Toolbox.Timer (3.7f, () =>
						{
							symbolRewardGroup.RunAnimation ("EventComplete");
							symbolRewardGroup.AnimationStopped += () =>
									{
									Root ["BtnOkGroup"].RunAnimation ("Show");
									};
						}
					)
				);
				}

			symbolRewardGroup.Visible = true;
			tierRewardGroup.Visible = false;

			UpdateCount ();
			}

		/// <summary>
		/// The zero-based slot maps to widgets named from ResGroup1 upward.
		/// </summary>
		void FillResSlot(int id, int amount, string marker)
			{
			var resGroup = Root ["ResGroup" + (id + 1)];
			resGroup ["Value"].Text = amount.Localize ();
			resGroup.RunAnimation (marker);
			}

		void UpdateCount()
			{
			// Gold and resources plus a tier or symbol give "Get03". Gold with any other group
			// gives "Get02". Symbol with resources or tier gives "Get02_WithoutCoins". Anything
			// else, including a single group, gives "Get01".
			if (goldRewardGroup.Visible && resourceRewardGroup.Visible)
				{
				if (tierRewardGroup.Visible || symbolRewardGroup.Visible)
					{
					Root ["Dialog"].RunAnimation ("Get03");
					return;
					}
				}

			if (goldRewardGroup.Visible)
				{
				if (resourceRewardGroup.Visible || tierRewardGroup.Visible || symbolRewardGroup.Visible)
					{
					Root ["Dialog"].RunAnimation ("Get02");
					return;
					}
				}

			if (symbolRewardGroup.Visible)
				{
				if (resourceRewardGroup.Visible || tierRewardGroup.Visible)
					{
					Root ["Dialog"].RunAnimation ("Get02_WithoutCoins");
					return;
					}
				}

			Root ["Dialog"].RunAnimation ("Get01");
			}
		}
	}
