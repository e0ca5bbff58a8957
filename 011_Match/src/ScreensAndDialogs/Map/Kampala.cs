/*
 * Defines the Kampala city map and its ten collectibles. One introduces a character, and nine are
 * tied to key buildings 0, 1, 2, 4, 5, 6, 8, 9 and 10, so ids 3 and 7 get none. Each collectible
 * fetches its metadata from the city's config using a key equal to its class name, and uses ten
 * items. In Reward state, each looks for a Char widget and attaches an animation blender with
 * value 7.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Kampala : Map
	{
		/// <summary>
		/// Constructs each collectible once with this map as owner; the instances are not stored
		/// here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new KampalaWorkJournal(this);
			new KampalaGloves(this);
			new KampalaBinoculars(this);
			new KampalaMask(this);
			new KampalaDecoration(this);
			new KampalaMicrophone(this);
			new KampalaSunglasses(this);
			new KampalaStrawHat(this);
			new KampalaCoffeeCup(this);
			new KampalaDrum(this);
		}

		/// <summary>
		/// Introduction collectible: the base argument is true once the city has any level entry,
		/// or once the intro has run earlier in this process.
		/// </summary>
		class KampalaWorkJournal : ExtendedCollectible
		{
			/// <summary>
			/// Static flag shared by every instance of this class while the app runs, so a map
			/// opened later passes true even with no levels.
			/// </summary>
			static bool characterIntroduced;

			public KampalaWorkJournal(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaWorkJournal"],
					itemsCount: 10
				)
			{
				// The intro task is queued on the map root only while the collectible is not
				// collected.
				if (status == Status.NotCollected) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}

			/// <summary>
			/// Waits in 1f steps until the map is the top dialog and no camera target widget is
			/// set. A closing map ends the task without setting the flag, so the intro is attempted
			/// again next time.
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
		/// Key building 0. This and the following collectibles pass the id positionally rather than
		/// by the kbId name.
		/// </summary>
		class KampalaGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public KampalaGloves(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaGloves"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class KampalaBinoculars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public KampalaBinoculars(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaBinoculars"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 2, the last of the consecutive ids at the start of this map.
		/// </summary>
		class KampalaMask : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public KampalaMask(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaMask"], itemsCount: 10)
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
		class KampalaDecoration : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public KampalaDecoration(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaDecoration"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class KampalaMicrophone : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public KampalaMicrophone(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaMicrophone"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 6, the last before the gap at id 7.
		/// </summary>
		class KampalaSunglasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public KampalaSunglasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaSunglasses"], itemsCount: 10)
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
		class KampalaStrawHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public KampalaStrawHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaStrawHat"], itemsCount: 10)
			{
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out Widget charWidget)) {
						Toolbox.AttachSimpleAnimationBlender(charWidget, 7);
					}
				}
			}
		}

		class KampalaCoffeeCup : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public KampalaCoffeeCup(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaCoffeeCup"], itemsCount: 10)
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
		class KampalaDrum : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public KampalaDrum(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)["KampalaDrum"], itemsCount: 10)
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
