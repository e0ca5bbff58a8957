/*
 * Defines the Perth city map and its ten collectibles. CreateCollectibles builds one
 * character-introduction collectible and nine collectibles tied to key buildings 0, 1, 2, 4, 5, 6,
 * 8, 9 and 10, leaving ids 3 and 7 unused. Every collectible reads its metadata from the city's
 * config by its class name and is created with ten items. In Reward state, each attaches a blender
 * with value 7 to its Char widget when that widget exists.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Perth : Map
	{
		/// <summary>
		/// The instances are not kept; each constructor receives this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new PerthMask(this);
			new PerthPruner(this);
			new PerthBook(this);
			new PerthJackhammer(this);
			new PerthGoldChain(this);
			new PerthStrawHat(this);
			new PerthGlasses(this);
			new PerthSportsBottle(this);
			new PerthVisor(this);
			new PerthFlashlight(this);
		}

		/// <summary>
		/// Introduction collectible: the base argument becomes true once the city has any level
		/// entry, or once this class has already run the intro.
		/// </summary>
		class PerthMask : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the value survives across every Perth map opened during the app's
			/// lifetime.
			/// </summary>
			static bool characterIntroduced;

			public PerthMask(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					metadata: GetCollectibleMetadataConfigs(owner.City)["PerthMask"],
					itemsCount: 10
				)
			{
				// Only an uncollected item queues the intro; a rewarded item just sets up the Char
				// blender.
				if (status == Status.NotCollected) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}

			/// <summary>
			/// Loops with yield 1f until the map is the top dialog and the camera has no target
			/// widget. If the map is closing by then, the flag stays false and no intro runs.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Key building 0; the id is passed positionally to the base constructor.
		/// </summary>
		class PerthPruner : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public PerthPruner(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthPruner"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class PerthBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public PerthBook(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthBook"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 2, the last of the first three consecutive ids.
		/// </summary>
		class PerthJackhammer : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public PerthJackhammer(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthJackhammer"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 4; no collectible in this map uses id 3.
		/// </summary>
		class PerthGoldChain : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public PerthGoldChain(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthGoldChain"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class PerthStrawHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public PerthStrawHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthStrawHat"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 6, just before the unused id 7.
		/// </summary>
		class PerthGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public PerthGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthGlasses"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 8; no collectible here uses id 7.
		/// </summary>
		class PerthSportsBottle : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public PerthSportsBottle(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthSportsBottle"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class PerthVisor : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public PerthVisor(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthVisor"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 10, the highest id used in this map.
		/// </summary>
		class PerthFlashlight : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public PerthFlashlight(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["PerthFlashlight"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}
	}
}
