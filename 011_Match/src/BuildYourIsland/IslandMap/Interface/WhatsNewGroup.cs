/*
 * Runs the what's-new reward screen: the constructor binds the animations, the horizontal slot
 * scroll view and the slot templates, forwards reveal, claim and skip clicks to the event queue,
 * hides everything and restricts input to this root. SetupSlots fills the view with one cloned
 * slot per reward, sets the reveal and summary texts, waits for loadable slots, lays them out and
 * jumps to the first. Dispose empties the root and lifts the input restriction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class WhatsNewGroup : IDisposable, ITapToSkipElement
	{
		public Widget Root { private set; get; }
		private Widget skinSlotTemplate, randomSkinSlotTemplate, upgradeSlotTemplate, effectSlotTemplate, ticketsSlotTemplate;

		public Animations.ShowHide ShowHideAni { get; private set; }
		public Animations.ShowHide HighlightShowHideAni { get; private set; }
		public StateAnimation StateAni { get; private set; }
		public Animations.ShowHide TapToSkipShowHideAni { get; private set; }
		public Animations.ShowHide OverflowLeftShowHideAni { get; private set; }
		public Animations.ShowHide OverflowRightShowHideAni { get; private set; }
		public Animations.CountAnimation RewardsCountAni { get; private set; }
		public Animations.EnableDisable AutoScrollSoundAni { get; private set; }

		public ActionSlotScrollView<WhatsNew.BasicSlot> SlotScrollView { private set; get; }
		public IEnumerable<WhatsNew.BasicSlot> Slots { get { return SlotScrollView.Slots; } }
		/// <summary>
		/// SkipButton, SlotTargets and CollectSound search the widget tree on every access instead
		/// of caching the result.
		/// </summary>
		public Button SkipButton { get { return (Button)Root["TapToSkipBtn"]; } }
		public Widget SlotTargets { get { return Root["SlotTargets"] ; } }
		public Audio CollectSound { get { return SlotTargets.Find<Audio>("CollectSound"); } }

		public EventQueue EventQueue { private set; get; }


		public WhatsNewGroup(Widget root, EventQueue eventQueue) 
		{
			Root = root;
			EventQueue = eventQueue;

			ShowHideAni = new Animations.ShowHide(Root);
			HighlightShowHideAni = new Animations.ShowHide(Root.Animations.Find("HighlightShowHide"));
			StateAni = new StateAnimation(Root);
			TapToSkipShowHideAni = new Animations.ShowHide(Root.Animations.Find("TapToSkip"));
			RewardsCountAni = new Animations.CountAnimation(Root.Animations.Find("RewardCount"));
			OverflowLeftShowHideAni = new Animations.ShowHide(Root.Animations.Find("OverflowLeft"));
			OverflowRightShowHideAni = new Animations.ShowHide(Root.Animations.Find("OverflowRight"));
			AutoScrollSoundAni = new Animations.EnableDisable(Root.Animations.Find("AutoScrollSound"));

			SlotScrollView = new ActionSlotScrollView<WhatsNew.BasicSlot>((Frame)Root["Slots"], ScrollDirection.Horizontal);
			SlotScrollView.CenterWhenContentFits = true;
			var fakeContentAnimator = Root["FakeContentAnimator"];
			// The animators are copied to an array first because the loop removes them from the
			// collection it would otherwise be enumerating; each one is moved onto the scroll
			// view's content.
			foreach (var animator in fakeContentAnimator.Animators.ToArray()) {
				fakeContentAnimator.Animators.Remove(animator);
				SlotScrollView.Content.Animators.Add(animator);
			}
			// The auto-scroll sound is enabled when a scroll starts and disabled when it finishes.
			SlotScrollView.ScrollStarted += () => AutoScrollSoundAni.Enable();
			SlotScrollView.ScrollFinished += () => AutoScrollSoundAni.Disable();

			skinSlotTemplate = Root["SkinSlotTemplate"];
			randomSkinSlotTemplate = Root["RandomSkinSlotTemplate"];
			upgradeSlotTemplate = Root["UpgradeSlotTemplate"];
			effectSlotTemplate = Root["EffectSlotTemplate"];
			ticketsSlotTemplate = Root["TicketsSlotTemplate"];

			Root["BtnReveal"].Clicked += () => {
				EventQueue.Enqueue(BasicEventInstanced<WhatsNew.RevealClicked>.Instance);
			};

			Root["BtnClaim"].Clicked += () => {
				EventQueue.Enqueue(BasicEventInstanced<WhatsNew.ClaimClicked>.Instance);
			};

			SkipButton.Clicked += () => {
				EventQueue.Enqueue(BasicEventInstanced<TapToSkipClicked>.Instance);
			};

			ShowHideAni.Hide(instant: true);
			HighlightShowHideAni.Hide(instant: true);
			OverflowLeftShowHideAni.Hide(instant: true);
			OverflowRightShowHideAni.Hide(instant: true);
			TapToSkipShowHideAni.Hide(instant: true);

			// Paired with DerestrictScope in Dispose; if Dispose is never called, the restriction
			// stays in place.
			Root.Input.RestrictScope();
		}

		public void Dispose()
		{
			// The root's content is swapped for a new empty frame, and the using block disposes
			// that frame afterward.
			using (var frame = new Frame()) {
				Root.ReplaceContentSafe(frame);
				Root.Input.DerestrictScope();
			}
		}

		public IEnumerator<object> SetupSlots(IslandMapDialog map, IEnumerable<EconomyManager.IReward> rewards)
		{
			// Exactly one reward gets the singular reveal text; zero or several get the plural
			// one.
			if (rewards.Count() == 1) {
				Root["RevealText"].Text = "[26878]" + "Tap here to reveal";
			} else {
				Root["RevealText"].Text = "[26879]" + "Tap here to reveal all";
			}

			var summaryText = (IText)Root["SummaryText"];

			// Also true for an empty reward list, since 0 equals 0, so no rewards gives the
			// duplicate-only summary.
			if (rewards.OfType<EconomyManager.DuplicateReward>().Count() == rewards.Count()) {
				// Comment saying all skins are in the island, if that's not true then it's no skins available in the reels at the moment.
				bool allSkinsBought = map.Areas.All(a => a.Model.IsFinished && a.Model.Spots.All(s => s.Skins.All(skin => skin.IsUnlocked)));
				if (allSkinsBought) {
					summaryText.Text = "[26880]" + "All skins are collected, wait for new areas!";
				} else {
					summaryText.Text = "[26881]" + "Build more spots to collect new skins!";
				}
			} else {
				// The fame of every fame reward is summed into the summary argument; rewards of 50
				// and 30 give "80".
				var totalFame = rewards.OfType<EconomyManager.IFameReward>().Select(s => s.Fame).Sum();
				summaryText.SetLocalizeArguments(totalFame.ToString());
			}

			foreach (var i in rewards) {
				// The first matching case wins, so case order decides the slot kind for a reward
				// that fits several patterns, and a reward matching none gets no slot.
				switch (i) {
					case EconomyManager.DuplicateReward reward:
						// The click handler captures this slot, so the queued event names the
						// exact slot that was clicked.
						var ticketsSlot = new WhatsNew.TicketsSlot(ticketsSlotTemplate.Clone<Widget>(), reward.Tickets);
						ticketsSlot.Clicked = () => {
							EventQueue.Enqueue(new WhatsNew.SlotClicked {
								Value = ticketsSlot
							});
						};
						SlotScrollView.Add(ticketsSlot);
						break;
					case EconomyManager.RandomSpotSkinReward reward:
						// The map's own skin object is looked up by the area, spot and skin ids
						// carried by the reward.
						var randomSkinSlot = new WhatsNew.RandomSkinSlot(
							randomSkinSlotTemplate.Clone<Widget>(),
							map.Areas[reward.Skin.Spot.Area.Id].Spots[reward.Skin.Spot.Id].AllSkins[reward.Skin.Id],
							reward.Fame);
						randomSkinSlot.Clicked = () => {
							EventQueue.Enqueue(new WhatsNew.SlotClicked {
								Value = randomSkinSlot
							});
						};
						SlotScrollView.Add(randomSkinSlot);
						break;
					case EconomyManager.SpotSkinReward spotSkin:
						var skinSlot = new WhatsNew.SkinSlot(skinSlotTemplate.Clone<Widget>(),
							map.Areas[spotSkin.Skin.Spot.Area.Id].Spots[spotSkin.Skin.Spot.Id].AllSkins[spotSkin.Skin.Id],
							spotSkin.Fame);
						skinSlot.Clicked = () => {
							EventQueue.Enqueue(new WhatsNew.SlotClicked {
								Value = skinSlot
							});
						};
						SlotScrollView.Add(skinSlot);
						break;
					case EconomyManager.UpgradeReward upgrade:
						var upgradeSlot = new WhatsNew.UpgradeSlot(upgradeSlotTemplate.Clone<Widget>(),
							map.Areas[upgrade.Upgrade.Area.Id].Upgrades[upgrade.Upgrade.Id],
							upgrade.Fame);
						upgradeSlot.Clicked = () => {
							EventQueue.Enqueue(new WhatsNew.SlotClicked {
								Value = upgradeSlot
							});
						};
						SlotScrollView.Add(upgradeSlot);
						break;
					case EconomyManager.EffectReward effect:
						var effectSlot = new WhatsNew.EffectSlot(effectSlotTemplate.Clone<Widget>(),
							map.Areas[effect.Effect.Area.Id].Effects[effect.Effect.Id]);
						effectSlot.Clicked = () => {
							EventQueue.Enqueue(new WhatsNew.SlotClicked {
								Value = effectSlot
							});
						};
						SlotScrollView.Add(effectSlot);
						break;
				}
			}

			// Every loadable slot initializes in parallel, and this step waits for all of them
			// before layout.
			yield return TaskExtensions.RunParallel(
				SlotScrollView.Slots.OfType<WhatsNew.ILoadableSlot>().Select(s => s.InitializeTask())
			);

			// Layout is recomputed after initialization and before the scroll; First throws when
			// no slot was added, as with an empty reward list.
			SlotScrollView.Content.LayoutManager.Layout();
			SlotScrollView.ScrollTo(Slots.First(), instant: true);
		}

		/// <summary>
		/// Yields the targets named 1 to 5, then target 5 forever, so a seventh request still gets
		/// 5; callers must stop taking items themselves.
		/// </summary>
		public IEnumerable<Widget> TargetIterator()
		{
			var slotTargets = (Widget)Root["SlotTargets"];

			for (int i = 0; i < 5; i++) {
				yield return slotTargets[(i + 1).ToString()];
			}

			while (true) {
				yield return slotTargets["5"];
			}
		}

		/// <summary>
		/// Binds the generic state animation to WhatsNewState without adding behavior.
		/// </summary>
		public class StateAnimation : Animations.SimpleStateAnimation<WhatsNewState>
		{
			public StateAnimation(Widget root) : base(root) { }
		}
	}
}
