/*
 * Shows drop odds per item rarity together with the rewards each rarity can give. Subclasses
 * supply Rewards and call StartLoading; InitializeTask then builds one section per rarity from a
 * detached slot template. Close disposes that template before closing.
 */
using System;
using System.Collections.Generic;
using static Match.Events.VIPAccount.SpinTheWheel.Slot;
using Match.RewardDialogs;
using Lime;

namespace Match.Events.VIPAccount;

public abstract class OddsDialog : AsyncDialog
{
	private Widget template;

	protected abstract Dictionary<ItemRarity, ChestBonus[]> Rewards { get; }

	protected OddsDialog(string path)
		: base(System.IO.Path.Combine(path, "OddsDialog"), "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
	{
	}

	protected override IEnumerator<object?> InitializeTask()
	{
		// Detached and zeroed so that clones start at the list origin. It stays alive for cloning
		// until Close disposes it.
		template = Root["SlotTemplate"];
		template.Position = Vector2.Zero;
		template.Unlink();
		Dictionary<ItemRarity, float> itemRarityChances = The.EventManager.VIPAccount.BaseChances;
		foreach (var (itemRarity, chestBonuses) in Rewards)
		{
			Widget widget = Root.Find<Widget>((itemRarity.ToString()));
			Frame content = widget.Find<Frame>("Container");
			// The base chance is rounded to a whole percent, so 12.6 shows as 13%. A rarity
			// missing from BaseChances makes the dictionary indexer throw.
			widget.Find<SimpleText>("Odd").Text = $"[]{itemRarityChances[itemRarity].Round().Localize("N0")}%".Localize();
			SetupContentForCategory(content, chestBonuses);
		}
		Root["BtnExit"].Clicked += Close;
		yield break;
	}

	private void SetupContentForCategory(Frame container, IEnumerable<ChestBonus> bonuses)
	{
		// Bonuses are centered when they all fit in the frame, and wheel scrolling is off.
		ListView listView = new(container, ScrollDirection.Horizontal, enableWheelScroll: false)
		{
			CenterWhenContentFits = true
		};
		foreach (ChestBonus bonus in bonuses)
		{
			Frame frame = ((Frame)template).Clone<Frame>();
			RewardDialog.SetupRewardTemplate(frame["Item"], bonus);
			listView.Add(frame);
		}
	}

	protected override bool HandleAndroidBackButton()
	{
		Close();
		return base.HandleAndroidBackButton();
	}

	public override void Close()
	{
		// Disposed here because InitializeTask detached it from Root, so closing Root alone does
		// not release it.
		template.Dispose();
		base.Close();
	}
}
