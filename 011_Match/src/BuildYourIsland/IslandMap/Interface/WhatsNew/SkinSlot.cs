/*
 * What's-new slot showing a spot skin's icon and its fame reward, with an Id built from the skin.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	
	public class SkinSlot : MapObjectSlot
	{
		public SpotSkin Skin { get; }

		public SkinSlot(Widget root, SpotSkin skin, int fame) : base(root, fame)
		{
			Skin = skin;
			Root["SkinBackground"].Sprite = Skin.LoadWhatsNewIcon();
			Root.Id = $"{nameof(SkinSlot)}_{Skin}";
		}
	}
}
