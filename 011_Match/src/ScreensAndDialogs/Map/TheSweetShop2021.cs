/*
 * Defines the collectibles of the TheSweetShop2021 event map, which derives from EventCityMap;
 * because each constructor takes a Map and receives this, EventCityMap must convert to Map.
 * CreateCollectibles builds six objects. While Hidden, the candy cane introduces the character
 * through a waiting task, and five AfterBuildingCollectible objects follow key buildings 0 through
 * 4. Each reads its metadata by its class name string and, in Reward status, attaches an animation
 * blender to a "Char" widget.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class TheSweetShop2021 : EventCityMap
	{
		protected override void CreateCollectibles()
		{
			// Six collectibles here, none kept after construction; the candy cane is created
			// first.
			new TheSweetShop2021.TheSweetShop2021CandyCane(this);
			new TheSweetShop2021.TheSweetShop2021BowTie(this);
			new TheSweetShop2021.TheSweetShop2021HotCocoa(this);
			new TheSweetShop2021.TheSweetShop2021RuffledScarf(this);
			new TheSweetShop2021.TheSweetShop2021Earrings(this);
			new TheSweetShop2021.TheSweetShop2021GingerbreadMen(this);
		}
		class TheSweetShop2021CandyCane : ExtendedCollectible
		{
			/// <summary>
			/// Static per class, so the introduction is remembered across every TheSweetShop2021
			/// map built later in the process.
			/// </summary>
			static bool characterIntroduced;
			public TheSweetShop2021CandyCane(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TheSweetShop2021CandyCane"], 10)
			{
				// Hidden triggers the introduction task; Reward instead gets the blender; any
				// other status does neither.
				if (status == BasicCollectible.Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask());
				} else {
					Lime.Widget charWidget;
					if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// Yields 1f per pass until the map is the top dialog and the camera has no target
				// widget, checking only after the first yield.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A map closing by the end of the wait skips both the flag and IntroduceCharacter.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		class TheSweetShop2021BowTie : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids run 0 to 4 without gaps here, one per collectible after the candy cane.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			public TheSweetShop2021BowTie(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TheSweetShop2021BowTie"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class TheSweetShop2021HotCocoa : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			public TheSweetShop2021HotCocoa(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TheSweetShop2021HotCocoa"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class TheSweetShop2021RuffledScarf : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			public TheSweetShop2021RuffledScarf(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TheSweetShop2021RuffledScarf"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class TheSweetShop2021Earrings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;
			public TheSweetShop2021Earrings(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TheSweetShop2021Earrings"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class TheSweetShop2021GingerbreadMen : AfterBuildingCollectible
		{
			/// <summary>
			/// Last and highest id, 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			public TheSweetShop2021GingerbreadMen(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["TheSweetShop2021GingerbreadMen"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
	}
}
