/*
 * Defines the Warsaw city map and its ten collectibles. One collectible introduces a character,
 * and nine are tied to key buildings 0, 1, 2, 4, 5, 6, 8, 9 and 10, so ids 3 and 7 have none.
 * Every collectible gets its metadata from the city's config under a key equal to its class name,
 * with ten items. In Reward state, each attaches an animation blender with value 7 to its Char
 * widget if one is found.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Warsaw : Map
	{
		/// <summary>
		/// Each collectible is constructed once with this map as owner and is not stored here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new WarsawSheetMusic(this);
			new WarsawBook(this);
			new WarsawHelmet(this);
			new WarsawSouvenir(this);
			new WarsawPen(this);
			new WarsawWhistle(this);
			new WarsawBowTie(this);
			new WarsawBeads(this);
			new WarsawCap(this);
			new WarsawGlasses(this);
		}

		/// <summary>
		/// Introduction collectible: it passes true to the base once the city has any level entry,
		/// or once the intro ran earlier in this process.
		/// </summary>
		class WarsawSheetMusic : ExtendedCollectible
		{
			/// <summary>
			/// Static flag shared by every WarsawSheetMusic created while the app runs.
			/// </summary>
			static bool characterIntroduced;

			public WarsawSheetMusic(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawSheetMusic"],
					itemsCount: 10
				)
			{
				// The intro task goes onto the map root only for an uncollected item; Reward
				// status only sets up the blender.
				if (status == Status.NotCollected) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}

			/// <summary>
			/// Yields 1f between checks until the map is the top dialog and no camera target widget
			/// is set. A closing map ends the task with the flag still false.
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
		class WarsawBook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public WarsawBook(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawBook"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class WarsawHelmet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public WarsawHelmet(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawHelmet"], itemsCount: 10)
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
		class WarsawSouvenir : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public WarsawSouvenir(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawSouvenir"], itemsCount: 10)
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
		class WarsawPen : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public WarsawPen(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawPen"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class WarsawWhistle : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public WarsawWhistle(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawWhistle"], itemsCount: 10)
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
		class WarsawBowTie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public WarsawBowTie(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawBowTie"], itemsCount: 10)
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
		class WarsawBeads : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public WarsawBeads(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawBeads"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class WarsawCap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public WarsawCap(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawCap"], itemsCount: 10)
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
		class WarsawGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public WarsawGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["WarsawGlasses"], itemsCount: 10)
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
