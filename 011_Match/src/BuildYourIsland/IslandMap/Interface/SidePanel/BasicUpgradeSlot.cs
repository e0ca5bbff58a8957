using System;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	
	/// <summary>
	/// Represents slot containing upgrade information, such as name, build cost, 
	/// fame reward and buy button.
	/// </summary>
	public class BasicUpgradeSlot : BasicSlot, IHighlightableSlot, INameGradientSlot, ISelectableSlot
	{
		/// <summary> Highlight animation. </summary>
		public Highlight HighlightAni { get; }

		/// <summary> Selection animation. </summary>
		public Selection SelectionAni { get; }

		/// <summary> Upgrade handle corresponding to this slot. </summary>
		public Upgrade Upgrade { get; private set; }

		/// <summary> Slot clicked. </summary>
		public System.Action FocusClicked;

		public BasicUpgradeSlot(Widget root, Upgrade upgrade) : base(root)
		{
			Upgrade = upgrade;
			root.Id = upgrade.Id;
			this.SetName(upgrade.Name);
			Root["Background"].Sprite = upgrade.LoadBackgroundIcon();

			HighlightAni = new Highlight(root);
			SelectionAni = new Selection(root);

			// Cost and fame are written once from the model; later changes need these setters
			// called again.
			SetBuildCost(upgrade.Model.BuildCost);
			SetFameReward(upgrade.Model.FameReward);

			// Highlighted only while the economy manager says the upgrade can be bought.
			RefreshHighlight();
			SelectionAni.Unselect();

			// Buy button raises Clicked, while a click anywhere on the root raises FocusClicked.
			Root["BuyButton"].Clicked = () => Clicked?.Invoke();

			// Lets the root itself receive clicks for focus.
			root.HitTestTarget = true;
			root.Clicked += () => FocusClicked?.Invoke();
		}
		
		public override string ToString()
		{
			return $"UpgradeSlot : {Upgrade}";
		}

		public WaitPredicate RefreshHighlight()
		{
			if (Upgrade.Area.MapDialog.EconomyManager.CanPurchaseUpgrade(Upgrade.Model, true))
				return HighlightAni.EnableHighlight();
			return HighlightAni.DisableHighlight();
		}

		public void SetFameReward(int famePoints)
		{
			((IText)Root["FameAmount"]).SetLocalizeArguments(famePoints.ToString());
		}

		public void SetBuildCost(int cost)
		{
			((IText)Root["Price"]).SetLocalizeArguments(cost.ToString());
		}

		public Widget GetGradientNameWidget()
		{
			return Root["NameGroup"];
		}
	}
	
	/// <summary>
	/// Represents upgrade slot in the map side panel for Ultimate state with premium logic.
	/// </summary>
	public class PremiumUpgradeSlot : BasicUpgradeSlot
	{
		public enum SlotState { NotPurchased, Active, Inactive }

		/// <summary> Slot toggle clicked. </summary>
		public System.Action ToggleClicked;

		/// <summary> Slot state animation. </summary>
		public TransitionStateAnimation<SlotState> StateAni { get; }

		/// <summary> Ultimate is ready to activate/ changed. </summary>
		public EnableDisable IndicationAni { get; }

		/// <summary> "NEW!" label animation. </summary>
		public EnableDisable NewLabelAni { get; }

		public PremiumUpgradeSlot(Widget root, Upgrade upgrade) : base(root, upgrade)
		{
			StateAni = new TransitionStateAnimation<SlotState>(root.Animations.Find("State"));
			IndicationAni = new EnableDisable(root.Animations.Find("Indication"));
			NewLabelAni = new EnableDisable(root.Animations.Find("IndicationLabelNew"));

			// Not built wins over the active flag; built slots are Active or Inactive.
			if (!upgrade.Model.IsBuilt)
				StateAni.SwitchState(SlotState.NotPurchased, true);
			else if (upgrade.Model.IsActive)
				StateAni.SwitchState(SlotState.Active, true);
			else
				StateAni.SwitchState(SlotState.Inactive, true);

			// Indication stays on until the model is marked seen; the "NEW!" label follows a
			// separate flag.
			if (upgrade.Model.WasSeen) IndicationAni.Disable(true);
			else IndicationAni.Enable(true);

			if (upgrade.Model.WasNewSeen) NewLabelAni.Disable(true);
			else NewLabelAni.Enable(true);

			Root["Checkbox"].Clicked += () => ToggleClicked?.Invoke();
		}
	}


	/// <summary>
	/// Represents effect in the map side panel.
	/// </summary>
	public class EffectSlot : BasicSlot, IHighlightableSlot, INameGradientSlot, ISelectableSlot
	{
		public enum SlotState { NotPurchased, Active, Inactive }

		/// <summary> Effect handle corresponding to this slot. </summary>
		public Effect Effect { get; private set; }

		/// <summary> Slot clicked. </summary>
		public System.Action FocusClicked;

		/// <summary> Slot toggle clicked. </summary>
		public System.Action ToggleClicked;

		/// <summary> Highlight animation. </summary>
		public Highlight HighlightAni { get; }

		/// <summary> Selection animation. </summary>
		public Selection SelectionAni { get; }

		/// <summary> Slot state animation. </summary>
		public TransitionStateAnimation<SlotState> StateAni { get; }

		/// <summary> Ultimate is ready to activate/ changed. </summary>
		public EnableDisable IndicationAni { get; }

		/// <summary> "NEW!" label animation. </summary>
		public EnableDisable NewLabelAni { get; }

		/// <summary>
		/// Same layout as the upgrade slot plus toggle and state, but without a fame reward.
		/// </summary>
		public EffectSlot(Widget root, Effect effect) : base(root)
		{
			Effect = effect;
			root.Id = effect.Id;
			this.SetName(effect.Name);

			HighlightAni = new Highlight(root);
			SelectionAni = new Selection(root);
			StateAni = new TransitionStateAnimation<SlotState>(root.Animations.Find("State"));

			IndicationAni = new EnableDisable(root.Animations.Find("Indication"));
			NewLabelAni = new EnableDisable(root.Animations.Find("IndicationLabelNew"));

			SetBuildCost(effect.Model.BuildCost);

			RefreshHighlight();
			SelectionAni.Unselect();

			// Instant switches so the panel opens in the final state without transitions.
			if (!effect.Model.IsBuilt)
				StateAni.SwitchState(SlotState.NotPurchased, true);
			else if (effect.Model.IsActive)
				StateAni.SwitchState(SlotState.Active, true);
			else
				StateAni.SwitchState(SlotState.Inactive, true);

			if (effect.Model.WasSeen) IndicationAni.Disable(true);
			else IndicationAni.Enable(true);

			if (effect.Model.WasNewSeen) NewLabelAni.Disable(true);
			else NewLabelAni.Enable(true);

			Root["BuyButton"].Clicked = () => Clicked?.Invoke();

			root.HitTestTarget = true;
			root.Clicked += () => FocusClicked?.Invoke();
			Root["Checkbox"].Clicked += () => ToggleClicked?.Invoke();
		}

		public override string ToString()
		{
			return $"{nameof(EffectSlot)} : {Effect}";
		}

		public void SetupPlaceholder(Widget scene)
		{
			var placeholder = (Node)Root["Placeholder"];
			// Swaps the scene into the placeholder, then plays "Def" to reset its look.
			placeholder.ReplaceContentSafe(scene);
			placeholder.RunAnimation("Def");
		}

		public WaitPredicate RefreshHighlight()
		{
			// Highlight shows whether the effect can be bought right now.
			if (Effect.Area.MapDialog.EconomyManager.CanPurchaseEffect(Effect.Model, true))
				return HighlightAni.EnableHighlight();
			return HighlightAni.DisableHighlight();
		}

		public void SetBuildCost(int cost)
		{
			((IText)Root["Price"]).SetLocalizeArguments(cost.ToString());
		}

		public Widget GetGradientNameWidget()
		{
			return Root["NameGroup"];
		}
	}
}
