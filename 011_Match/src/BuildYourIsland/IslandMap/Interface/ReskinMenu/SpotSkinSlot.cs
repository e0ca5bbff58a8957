using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class SpotSkinSlot : BasicActualSkinSlot
	{
		/// <summary> "NEW!" label animation. </summary>
		public EnableDisable NewLabelAni { get; }

		/// <summary> Target widget for the purchase offer. </summary>
		public readonly Widget PurchaseOfferTarget;

		/// <summary> Target widget for fame spawn. </summary>
		public readonly Widget FameSpawnTarget;

		/// <summary> Fame reward panel. </summary>
		public ShowHide FameShowHide { get; }

		/// <summary> Skin to which this slot corresponds to. </summary>
		public new SpotSkin Skin => (SpotSkin)base.Skin;

		/// <summary>
		/// Selected only when this exact instance is the spot's current skin.
		/// </summary>
		public SpotSkinSlot(Widget root, SpotSkin skin) : base(root, skin, !ReferenceEquals(skin.Spot.CurrentSkin, skin) ? SkinState.Unselected : SkinState.Selected)
		{
			NewLabelAni = new EnableDisable(Root.Animations.Find("IndicationLabelNew"));
			FameShowHide = new ShowHide(Root.Animations.Find("FameShowHide"));

			FameShowHide.Hide(true);
			// The "NEW!" label appears only for unseen skins on a built spot.
			if (!skin.Model.WasNewSeen && skin.Model.Spot.IsBuilt)
				NewLabelAni.Enable(true);
			else
				NewLabelAni.Disable(true);

			if (skin.Model.IsPremium)
				Root.RunAnimation(skin.Model.PremiumPackName, "PremiumIco");
			else
				Root.RunAnimation("None", "PremiumIco");

			PurchaseOfferTarget = Root["PurchaseFrameTarget"];
			FameSpawnTarget = Root["FameSpawnTarget"];

			((IText)Root["FameReward"]).SetLocalizeArguments(Skin.Model.FameReward.ToString());
		}

		public WaitPredicate RunPurchaseAni(out WaitPredicate waitFameSpawn)
		{
			var purchaseAni = Root.Animations.Find("PurchaseAni");

			// Set up before Run so the marker is not passed before anyone waits on it.
			waitFameSpawn = Toolbox.WaitMarkerPass(purchaseAni, "SpawnFameHere");
			purchaseAni.Run("Run");

			return Task.WaitForAnimation(purchaseAni);
		}
	}
}
