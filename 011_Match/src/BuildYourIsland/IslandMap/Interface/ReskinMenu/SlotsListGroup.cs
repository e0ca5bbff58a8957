/*
 * Builds and scrolls the horizontal list of skin slots for a spot or a monument. Show fills the
 * list from the reskinable's skins, lays out the world, and scrolls to the current skin's slot. It
 * then plays the show animation. Each slot's click queues a SkinClicked event carrying that slot.
 * A late task runs every frame and toggles the left and right overflow indicators when slots are
 * cut off at either edge.
 */
using Match.BuildYourIsland.Animations;
using Match.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class SlotsListGroup
	{
		public Widget Root { get; }
		public ShowHide ShowHideAni { get; }
		private ShowHide overflowLeftAni;
		private ShowHide overflowRightAni;
		public IEnumerable<BasicSkinSlot> Slots => SkinSlotsScrollView.Slots;
		public SlotScrollView<BasicSkinSlot> SkinSlotsScrollView { get; }
		private Widget skinSlotTemplate, emptyStatueSlotTemplate;
		private Frame slotsFrame;
		private EventQueue eventQueue;

		public SlotsListGroup(Widget root, EventQueue queue)
		{
			Root = root;
			eventQueue = queue;
			ShowHideAni = new ShowHide(Root);
			overflowLeftAni = new ShowHide(root.Animations.Find("OverflowLeft"));
			overflowRightAni = new ShowHide(root.Animations.Find("OverflowRight"));

			slotsFrame = (Frame)Root["Slots"];
			skinSlotTemplate = Root["SkinSlotTemplate"];
			emptyStatueSlotTemplate = Root["NoStatueSlotTemplate"];
			SkinSlotsScrollView = new SlotScrollView<BasicSkinSlot>(slotsFrame, ScrollDirection.Horizontal)
			{
				CenterWhenContentFits = true
			};
			// Animators are moved from the placeholder node to the scroll content, so they animate
			// the real content. The snapshot from ToArray allows removing items during the loop.
			var fakes = Root["FakeContentAnimator"];
			foreach (var animator in fakes.Animators.ToArray())
			{
				fakes.Animators.Remove(animator);
				SkinSlotsScrollView.Content.Animators.Add(animator);
			}
			ShowHideAni.Hide(instant: true);
			Root.LateTasks.Add(UpdateScrollOverflowTask);
		}

		/// <summary>
		/// Picks a start position. For 5 slots, index 2 (the exact middle) gives half the scroll
		/// range, index 3 (greater than 2.5) gives the maximum, and index 1 gives the minimum. For
		/// 4 slots, index 2 is not above 2, so it gives the minimum.
		/// </summary>
		public float CalcInitialScrollTo(BasicSkinSlot slot)
		{
			int index = SkinSlotsScrollView.Slots.ToArray().IndexOf(slot);
			if (SkinSlotsScrollView.Slots.Count % 2 != 0 && index == SkinSlotsScrollView.Slots.Count / 2)
			{
				return (SkinSlotsScrollView.MaxScrollPosition - SkinSlotsScrollView.MinScrollPosition) / 2;
			}
			if (index > SkinSlotsScrollView.Slots.Count / 2f)
			{
				return SkinSlotsScrollView.MaxScrollPosition;
			}
			else
			{
				return SkinSlotsScrollView.MinScrollPosition;
			}
		}

		/// <summary>
		/// The first and last slots scroll to the ends of the range. Other slots are brought fully
		/// into view with a margin of a third of their width on each side: a 90-wide slot gets 30
		/// on each side.
		/// </summary>
		public void ScrollToSelectedSkin(BasicSkinSlot slot)
		{
			float pos;
			if (SkinSlotsScrollView.Slots[^1] == slot)
			{
				pos = SkinSlotsScrollView.MaxScrollPosition;
			}
			else if (SkinSlotsScrollView.Slots[0] == slot)
			{
				pos = SkinSlotsScrollView.MinScrollPosition;
			}
			else
			{
				var dif = slot.Root.Size.X / 3;
				pos = SkinSlotsScrollView.PositionToViewFully(slot, dif, dif);
			}
			SkinSlotsScrollView.ScrollTo(pos, false);
		}

		private void SetupSpotSkins(Spot spot)
		{
			SkinSlotsScrollView.Clear();
			// Shows unlocked skins and skins whose premium pack can be bought, unless the spot
			// limits the list to its available skins.
			var orderedSkins = spot.AllSkins.Where(s => s.IsUnlocked || s.Model.IsPremiumPackPurchasable);
			if (!spot.NeedShowAllSkins())
			{
				orderedSkins = spot.AvailiableSkins;
			}
			if (spot.Model.IsBuilt)
			{
				// The current skin comes first. Since false sorts before true, locked skins come
				// before unlocked ones, then skins not yet seen as new, then unseen skins.
				orderedSkins = orderedSkins
					.OrderByDescending(s => s.Spot.CurrentSkin == s)
					.ThenBy(s => s.IsUnlocked)
					.ThenBy(s => s.Model.WasNewSeen)
					.ThenBy(s => s.WasSeen);
			}
			else
			{
				// The current skin comes first, then unseen before seen, then unlocked before
				// locked.
				orderedSkins = orderedSkins
					.OrderByDescending(s => s.Spot.CurrentSkin == s)
					.ThenBy(s => s.WasSeen)
					.ThenByDescending(s => s.IsUnlocked);
			}
			foreach (var skin in orderedSkins)
			{
				var slot = new SpotSkinSlot(skinSlotTemplate.Clone<Widget>(), skin);
				slot.Clicked = () =>
				{
					eventQueue.Enqueue(new SkinClicked<SpotSkinSlot> { Value = slot });
				};
				SkinSlotsScrollView.Add(slot);
			}
			// Layout runs before scrolling, so slot positions and scroll bounds are valid. First
			// throws if no slot holds the current skin.
			The.World.LayoutManager.Layout();
			var first = SkinSlotsScrollView.Slots.First(s => s.Skin == spot.CurrentSkin);
			SkinSlotsScrollView.ScrollTo(CalcInitialScrollTo(first), instant: true);
		}

		private void SetupMonumentStatues(Monument monument)
		{
			SkinSlotsScrollView.Clear();
			// Unseen statues are listed before seen ones.
			foreach (var skin in monument.AvailiableSkins.OrderBy(s => s.WasSeen))
			{
				var slot = new MonumentStatueSlot(skinSlotTemplate.Clone<Widget>(), skin, monument.CurrentSkin == skin);
				slot.Clicked = () =>
				{
					eventQueue.Enqueue(new SkinClicked<MonumentStatueSlot> { Value = slot });
				};
				SkinSlotsScrollView.Add(slot);
			}
			// The empty slot appears only once the statue-selection tutorial has been shown. It is
			// marked as current when the monument has no statue.
			if (TutorialType.BuildYourIslandMonumentStatueSelection.IsShown())
			{
				var slot = new EmptyMonumentStatueSlot(
				emptyStatueSlotTemplate.Clone<Widget>(), monument.CurrentSkin == null);
				slot.Clicked = () =>
				{
					eventQueue.Enqueue(new SkinClicked<EmptyMonumentStatueSlot> { Value = slot });
				};
				SkinSlotsScrollView.Add(slot);
			}
			The.World.LayoutManager.Layout();
			// First needs a slot whose Skin equals the monument's current skin, or it throws.
			var first = SkinSlotsScrollView.Slots.First(s => s.Skin == monument.CurrentSkin);
			SkinSlotsScrollView.ScrollTo(CalcInitialScrollTo(first), instant: true);
		}

		/// <summary>
		/// For any other reskinable type, the previous slots are kept and only the show animation
		/// runs.
		/// </summary>
		public WaitPredicate Show(IReskinable reskinable, bool instant = false)
		{
			if (reskinable is Monument monument)
			{
				SetupMonumentStatues(monument);
			}
			else if (reskinable is Spot spot)
			{
				SetupSpotSkins(spot);
			}
			return ShowHideAni.Show(instant);
		}

		private IEnumerator<object> UpdateScrollOverflowTask()
		{
			// A slot must be clipped by more than 5 units before it counts as overflowing.
			var detectionThreshold = 5f;
			while (true)
			{
				// Left overflow means a slot's left edge plus the threshold maps to a position
				// below the current scroll. Right overflow means its right edge minus the
				// threshold maps above it.
				var left = Slots.Where(s => SkinSlotsScrollView.ScrollPosition >
					SkinSlotsScrollView.PositionToView(s.Root.Position.X + detectionThreshold));
				var right = Slots.Where(s => SkinSlotsScrollView.ScrollPosition <
					SkinSlotsScrollView.PositionToView(s.Root.Position.X + s.Root.Size.X - detectionThreshold));
				if (!left.Any())
				{
					overflowLeftAni.Hide();
				}
				else
				{
					overflowLeftAni.Show();
				}
				if (!right.Any())
				{
					overflowRightAni.Hide();
				}
				else
				{
					overflowRightAni.Show();
				}
				yield return null;
			}
		}
	}
}
