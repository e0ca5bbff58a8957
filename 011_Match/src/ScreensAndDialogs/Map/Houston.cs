/*
 * Builds the Houston map's collectibles through CreateCollectibles, which creates ten objects and
 * hands each this map as owner. HoustonHelmet is the only ExtendedCollectible. When it starts
 * Hidden, it adds a waiting task to the map root; once the map is the top dialog and the camera
 * has no target widget, the task calls IntroduceCharacter and sets a static flag, unless the map
 * is closing. The remaining nine are AfterBuildingCollectible objects, each keyed by a constant
 * key building id. All ten look up their metadata by a string equal to their class name. In Reward
 * status they attach an animation blender to a "Char" widget.
 */
namespace Match.ScreensAndDialogs.Map
{
	public class Houston : Map
	{
		protected override void CreateCollectibles()
		{
			// Nothing is stored after construction; creation follows this list, helmet first.
			new Houston.HoustonHelmet(this);
			new Houston.HoustonHeadBand(this);
			new Houston.HoustonBackpack(this);
			new Houston.HoustonMicrophone(this);
			new Houston.HoustonWorkerSVest(this);
			new Houston.HoustonMedal(this);
			new Houston.HoustonSpaceDrink(this);
			new Houston.HoustonFlowerShapedBrooch(this);
			new Houston.HoustonLunchbox(this);
			new Houston.HoustonTablet(this);
		}
		class HoustonHelmet : ExtendedCollectible
		{
			/// <summary>
			/// Shared by all HoustonHelmet instances and cleared nowhere here, so after one
			/// introduction every later construction passes true to the base.
			/// </summary>
			static bool characterIntroduced;
			/// <summary>
			/// Base argument: true when cityData has any levels or the character was already
			/// introduced in this process.
			/// </summary>
			public HoustonHelmet(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonHelmet"], 10)
			{
				// status is read after the base constructor has run, so it is the value the base
				// assigned.
				if (status == BasicCollectible.Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask());
				} else {
					Lime.Widget charWidget;
					if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
			/// <summary>
			/// Polls by yielding 1f per pass until the map is top dialog with no camera target
			/// widget; the body runs before the first check, so at least one yield always happens.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Checked after the wait: a map that began closing skips both the flag and the
				// introduction.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		class HoustonHeadBand : AfterBuildingCollectible
		{
			/// <summary>
			/// HeadBand waits for key building 0; Houston uses ids 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			public HoustonHeadBand(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonHeadBand"], 10)
			{
				Lime.Widget charWidget;
				// Only Reward status with a found "Char" child gets the blender with value 7;
				// other statuses leave the widget untouched.
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonBackpack : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			public HoustonBackpack(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonBackpack"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonMicrophone : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			public HoustonMicrophone(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonMicrophone"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonWorkerSVest : AfterBuildingCollectible
		{
			/// <summary>
			/// No collectible here uses id 3, so the sequence goes from 2 to 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			public HoustonWorkerSVest(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonWorkerSVest"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonMedal : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			public HoustonMedal(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonMedal"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonSpaceDrink : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			public HoustonSpaceDrink(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonSpaceDrink"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonFlowerShapedBrooch : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 7 is likewise unused, so this follows 6 directly.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
			public HoustonFlowerShapedBrooch(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonFlowerShapedBrooch"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonLunchbox : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			public HoustonLunchbox(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonLunchbox"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
		class HoustonTablet : AfterBuildingCollectible
		{
			/// <summary>
			/// The tablet has the highest id in this map, 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			public HoustonTablet(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, Map.GetCollectibleMetadataConfigs(owner.City)["HoustonTablet"], 10)
			{
				Lime.Widget charWidget;
				if (status == BasicCollectible.Status.Reward && Root.TryFind("Char", out charWidget)) {
					Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
				}
			}
		}
	}
}
