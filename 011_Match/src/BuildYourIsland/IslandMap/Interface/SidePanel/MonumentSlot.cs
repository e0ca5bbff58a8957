/*
 * Shows one monument as a side-panel entry. The constructor picks the starting state from the
 * monument model: a purchased monument shows Reskin with its statue when built, or NoSkin when
 * not. An unpurchased monument gets a state chosen from the economy manager's purchase check. The
 * build and reskin buttons both raise Clicked, while a click anywhere on the root raises
 * FocusClicked. A per-frame task keeps the slot's layout size equal to the scaled size of its
 * "RootSizeAnimator" child.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.MonumentsSummary;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class MonumentSlot : BasicSlot, INameGradientSlot, ISelectableSlot
	{
		public Action FocusClicked;

		public readonly Widget BuildButton;

		public MonumentsSummary.MonumentSlot.StateAnimation StateAni { get; }

		public IndicationCount IndicationAni { get; }

		public Selection SelectionAni { get; }

		public ShowHide ShowHideAni { get; }

		public Monument Monument { get; private set; }

		public MonumentSlot(Widget root, Monument monument)
			: base(root)
		{
			Monument = monument;
			Root.Id = monument.Id;
			StateAni = new MonumentsSummary.MonumentSlot.StateAnimation(root);
			IndicationAni = new IndicationCount(root);
			SelectionAni = new Selection(root);
			ShowHideAni = new ShowHide(root);
			if (monument.Model.IsPurchased)
			{
				if (monument.IsBuilt)
				{
					StateAni.SwitchState(MonumentsSummary.MonumentSlot.SlotState.Reskin, instant: true);
					SetupStatue();
				}
				else
				{
					StateAni.SwitchState(MonumentsSummary.MonumentSlot.SlotState.NoSkin, instant: true);
				}
			}
			else if (monument.Area.MapDialog.EconomyManager.CanPurchaseMonument(monument.Model, out var hasMoney))
			{
				StateAni.SwitchState(MonumentsSummary.MonumentSlot.SlotState.Locked, instant: true);
			}
			else
			{
				StateAni.SwitchState((!hasMoney) ? MonumentsSummary.MonumentSlot.SlotState.WithMoney : MonumentsSummary.MonumentSlot.SlotState.WithoutMoney, instant: true);
			}
			RefreshIndication(instant: true);
			SelectionAni.Unselect();
			ShowHideAni.Show(instant: true);
			BuildButton = Root["BuildButton"];
			// A single delegate is assigned to both buttons, so build and reskin clicks are
			// reported identically through Clicked.
			Root["ReskinButton"].Clicked = (BuildButton.Clicked = delegate
			{
				Clicked?.Invoke();
			});
			// Making the root a hit-test target lets clicks outside the two buttons reach
			// Root.Clicked and raise FocusClicked.
			Root.HitTestTarget = true;
			Root.Clicked = delegate
			{
				FocusClicked?.Invoke();
			};
			// Advance(0) runs the task's first step immediately, so the size is applied during
			// construction instead of one frame later.
			Root.Tasks.Add(SyncRootSizeTask).Advance(0f);
		}

		public override string ToString()
		{
			return $"{"MonumentSlot"} : {Monument}";
		}

		public WaitPredicate RefreshIndication(bool instant = false)
		{
			// Passes (true, false) to the unseen-activity count, where the area slot passes (true,
			// true). The returned predicate lets callers wait for the badge change.
			int currentCount = Monument.Area.MapDialog.EconomyManager.GetUnseenActivityCount(Monument.Model, true, false);
			return IndicationAni.AdjustForCount(currentCount, instant);
		}

		public void SetupStatue(MonumentStatue statue = null)
		{
			// A null argument falls back to the current skin. If that is also null, the icon is
			// cleared and the name is left as it was.
			statue = statue ?? Monument.CurrentSkin;
			Root["StatueIcon"].Sprite = statue?.LoadSidePanelIcon();
			if (statue != null)
			{
				this.SetName(statue.Data.Name);
			}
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
			// Min and max constraints are both set to the same size, so the layout can neither
			// grow nor shrink the slot away from the animated size.
			Vector2 vector2 = Root.LayoutConstraints.MaxSize = (Root.LayoutConstraints.MinSize = size);
			widget.Size = vector2;
		}

		public Widget GetGradientNameWidget()
		{
			return Root["NameGroup"];
		}
	}
}
