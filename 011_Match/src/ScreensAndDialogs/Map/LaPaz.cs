/*
 * Sets up the La Paz map's collectibles. An introduction collectible waits for the map to be idle
 * before presenting the character. Nine collectibles are each tied to a key building index: 0, 1,
 * 2, 4, 5, 6, 8, 9 and 10. Each of them, when in the Reward state, attaches an animation blender
 * to its Char widget if that widget exists.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class LaPaz : Map
	{
		/// <summary>
		/// The base flag is true once the city has any levels or the character was introduced
		/// earlier. characterIntroduced is static and shared by every instance of this class.
		/// </summary>
		class LaPazEarrings : ExtendedCollectible
		{
			static bool characterIntroduced = false;

			public LaPazEarrings(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazEarrings"])
			{
				// InProgress schedules the introduction on the map's task list. Reward only adds
				// the blender.
				if (status == Status.InProgress) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					Widget bubble;
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}

			/// <summary>
			/// Rechecks about once a second and proceeds only when the map is the top dialog and
			/// the camera has no target widget. If the map is closing at that point, nothing is
			/// marked or shown.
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
		/// Bound to key building 0. The classes below repeat this constructor with their own index
		/// and config key.
		/// </summary>
		class LaPazArtBrushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public LaPazArtBrushes(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazArtBrushes"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class LaPazHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public LaPazHats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazHats"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class LaPazPompons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public LaPazPompons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazPompons"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 3 has no collectible, so the index jumps from 2 to 4.
		/// </summary>
		class LaPazPictures : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public LaPazPictures(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazPictures"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class LaPazNecklace : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public LaPazNecklace(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazNecklace"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		/// <summary>
		/// A separate class and config key from LaPazNecklace, bound to the next key building.
		/// </summary>
		class LaPazNecklaces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public LaPazNecklaces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazNecklaces"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		/// <summary>
		/// Key building 7 is skipped, so this one follows key building 8.
		/// </summary>
		class LaPazFabric : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public LaPazFabric(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazFabric"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class LaPazSikuFlute : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public LaPazSikuFlute(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazSikuFlute"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class LaPazGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public LaPazGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["LaPazGlasses"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		/// <summary>
		/// The intro collectible is created first, then the building-bound ones in ascending key
		/// building order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new LaPazEarrings(this);
			new LaPazArtBrushes(this);
			new LaPazHats(this);
			new LaPazPompons(this);
			new LaPazPictures(this);
			new LaPazNecklace(this);
			new LaPazNecklaces(this);
			new LaPazFabric(this);
			new LaPazSikuFlute(this);
			new LaPazGlasses(this);
		}
	}
}
