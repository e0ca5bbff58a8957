/*
 * Sets up a reskin panel slot for a skin. The constructor loads the slot's icon, sets the
 * indication animation from whether the skin was seen, and hides the tutorial arrow. Both
 * animations are set instantly, so no transition plays on creation.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class BasicActualSkinSlot : BasicSkinSlot
	{
		public EnableDisable IndicationAni { get; }
		public ShowHide TutorialArrowAni { get; }
		
		public BasicActualSkinSlot(Widget root, BasicSkin skin, SkinState initialState) : base(root, skin, initialState)
		{
			IndicationAni = new EnableDisable(root.Animations.Find("Indication"));
			TutorialArrowAni = new ShowHide(root.Animations.Find("TutorialArrow"));
			
			Root["IconPlaceholder"].Sprite = skin.LoadReskinPanelIcon();

			// Unseen skins show the indication; seen ones have it switched off.
			if (!Skin.WasSeen)
			{
				IndicationAni.Enable(instant: true);
			}
			else
			{
				IndicationAni.Disable(instant: true);
			}
			TutorialArrowAni.Hide(instant: true);
		}
	}
}
