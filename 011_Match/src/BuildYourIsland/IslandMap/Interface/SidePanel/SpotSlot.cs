/*
 * Shows one building spot as a side-panel entry. The constructor fills in the name, background
 * icon, cost and fame reward from the spot model. It then sets each animation helper to its
 * starting look: Build or Reskin depending on whether the spot is built, the unseen-activity
 * badge, the "new" label and the affordability highlight. The slot also starts shown and
 * unselected, with the new-skin tutorial hidden. The build button raises Clicked and a click on
 * the root raises FocusClicked. A per-frame task pins the root's layout size to the scaled
 * "RootSizeAnimator" child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class SpotSlot : BasicSlot, IHighlightableSlot, INameGradientSlot, ISelectableSlot
	{
		public enum SlotState
		{
			Build,
			Reskin
		}

		public class State : BasicAnimation
		{
			/// <summary>
			/// Throws before the first SwitchState. The constructor always makes one, so it is set
			/// once construction finishes.
			/// </summary>
			public SlotState CurrentState => state.Value;

			private SlotState? state;

			public State(Widget root)
				: base(root.Animations.Find("State"))
			{
			}

			/// <summary>
			/// Has no instant mode: it runs the marker named after the state when the state
			/// changes, and always returns a wait on the animation.
			/// </summary>
			public WaitPredicate SwitchState(SlotState state)
			{
				if (this.state != state)
				{
					this.state = state;
					animation.Run($"{state}");
				}
				return Task.WaitForAnimation(animation);
			}
		}

		public Action FocusClicked;

		public State StateAni { get; }

		public IndicationCount IndicationAni { get; }

		public Highlight HighlightAni { get; }

		public NotEnoughTickets NotEnoughTicketsAni { get; }

		public ShowHide ShowHideAni { get; }

		public Selection SelectionAni { get; }

		public ShowHide NewSkinTutorialAni { get; }

		public EnableDisable NewLabelAni { get; }

		public Spot Spot { get; private set; }

		public Button BuildButton { get; private set; }

		public SpotSlot(Widget root, Spot spot)
			: base(root)
		{
			Spot = spot;
			Root.Id = Spot.Id;
			this.SetName(Spot.Name);
			UpdateSkinIcon();
			StateAni = new State(Root);
			IndicationAni = new IndicationCount(Root);
			HighlightAni = new Highlight(Root);
			NotEnoughTicketsAni = new NotEnoughTickets(Root);
			ShowHideAni = new ShowHide(Root);
			SelectionAni = new Selection(Root);
			NewSkinTutorialAni = new ShowHide(Root.Animations.Find("NewSkinTutorialShowHide"));
			NewLabelAni = new EnableDisable(Root.Animations.Find("IndicationLabelNew"));
			SetBuildCost(Spot.Model.BuildCost);
			SetFameReward(Spot.Model.FameReward);
			if (Spot.IsBuilt)
			{
				StateAni.SwitchState(SlotState.Reskin);
			}
			else
			{
				StateAni.SwitchState(SlotState.Build);
			}
			int currentCount = Spot.Area.MapDialog.EconomyManager.GetUnseenActivityCount(Spot.Model);
			// A count of zero disables the badge. Any other count enables it with that number.
			if (currentCount != 0)
			{
				IndicationAni.Enable(currentCount, instant: true);
			}
			else
			{
				IndicationAni.Disable(instant: true);
			}
			// The "new" label is shown only for a built spot with at least one skin whose new mark
			// has not been seen, and only when NeedShowAllSkins agrees.
			if (spot.IsBuilt && Spot.Model.Skins.Any((EconomyManager.SpotSkinModel s) => !s.WasNewSeen) && Spot.NeedShowAllSkins())
			{
				NewLabelAni.Enable(instant: true);
			}
			else
			{
				NewLabelAni.Disable(instant: true);
			}
			RefreshHighlight();
			ShowHideAni.Show(instant: true);
			SelectionAni.Unselect();
			NewSkinTutorialAni.Hide(instant: true);
			BuildButton = (Button)Root["BuildButton"];
			BuildButton.Clicked = delegate
			{
				Clicked?.Invoke();
			};
			Root.Clicked = delegate
			{
				FocusClicked?.Invoke();
			};
			Root.Tasks.Add(SyncRootSizeTask).Advance(0f);
		}

		public override string ToString()
		{
			return $"{"SpotSlot"} : {Spot}";
		}

		/// <summary>
		/// Highlights the slot when the economy manager reports that the spot can be built. It can
		/// be called again after the balance changes.
		/// </summary>
		public WaitPredicate RefreshHighlight()
		{
			if (Spot.Area.MapDialog.EconomyManager.CanBuildSpot(Spot.Model))
			{
				return HighlightAni.EnableHighlight();
			}
			return HighlightAni.DisableHighlight();
		}

		public void UpdateSkinIcon()
		{
			// An unbuilt spot shows its first available skin, so AvailiableSkins must not be empty
			// then. A built spot needs a CurrentSkin.
			Root["Background"].Sprite = (Spot.IsBuilt ? Spot.CurrentSkin.LoadSidePanelIcon() : Spot.AvailiableSkins.First().LoadSidePanelIcon());
		}

		/// <summary>
		/// The number is passed as a localisation argument, so the text template decides how it is
		/// worded.
		/// </summary>
		public void SetFameReward(int famePoints)
		{
			((IText)Root["FameAmount"]).SetLocalizeArguments(famePoints.ToString());
		}

		public void SetBuildCost(int cost)
		{
			((IText)Root["Price"]).SetLocalizeArguments(cost.ToString());
		}

		private IEnumerator<object> SyncRootSizeTask()
		{
			while (true)
			{
				SetSize(Root["RootSizeAnimator"].Size * Root["RootSizeAnimator"].Scale);
				yield return null;
			}
		}

		private void SetSize(Vector2 size)
		{
			Widget widget = Root;
			Vector2 vector2 = Root.LayoutConstraints.MaxSize = (Root.LayoutConstraints.MinSize = size);
			widget.Size = vector2;
		}

		public Widget GetGradientNameWidget()
		{
			return Root["NameGroup"];
		}
	}
}
