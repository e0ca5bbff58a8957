/*
 * Sets up the Dallas map's collectibles and its arrival scene. One collectible waits for the map
 * to be idle before introducing the character. Nine more are each bound to a key building index:
 * 0, 1, 2, 4, 5, 6, 8, 9 and 10. Every one of them attaches an animation blender to its Char
 * widget when in the Reward state. Once the arrival has been shown, later setups skip the base
 * arrival logic.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Dallas : Map
	{
		/// <summary>
		/// Its base flag is true once the city has any levels or the character was introduced
		/// earlier. characterIntroduced is static, so it survives across instances of this map.
		/// </summary>
		class DallasCamera : ExtendedCollectible
		{
			static bool characterIntroduced = false;

			public DallasCamera(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasCamera"])
			{
				// InProgress queues the introduction. Reward attaches a blender to Char if that
				// widget exists. Other states need no work here.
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
			/// Polls about once a second until the map is the top dialog and no camera target is
			/// set, so the introduction waits out other dialogs and camera flights. If the map is
			/// closing by then, the flag stays false.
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
		/// Bound to key building 0 through the base constructor. The classes below follow the same
		/// pattern with their own index.
		/// </summary>
		class DallasMedal : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public DallasMedal(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasMedal"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class DallasScrewdriver : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public DallasScrewdriver(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasScrewdriver"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class DallasScarf : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public DallasScarf(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasScarf"])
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
		class DallasHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public DallasHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasHat"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class DallasCameraBag : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public DallasCameraBag(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasCameraBag"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class DallasPencil : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public DallasPencil(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasPencil"])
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
		/// Key building 7 is skipped as well, so this one follows key building 8.
		/// </summary>
		class DallasBoxOfScrews : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public DallasBoxOfScrews(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasBoxOfScrews"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class DallasPaycheck : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public DallasPaycheck(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasPaycheck"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				}
			}
		}

		class DallasHeadband : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public DallasHeadband(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["DallasHeadband"])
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
		/// Creates the intro collectible first, then the building-bound ones in ascending key
		/// building order.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new DallasCamera(this);
			new DallasMedal(this);
			new DallasScrewdriver(this);
			new DallasScarf(this);
			new DallasHat(this);
			new DallasCameraBag(this);
			new DallasPencil(this);
			new DallasBoxOfScrews(this);
			new DallasPaycheck(this);
			new DallasHeadband(this);
		}


		protected override bool SetupArrival()
		{
			// Once the arrival has been shown, its animation is jumped to Stopped and false is
			// returned without calling the base. The base arrival setup therefore runs only while
			// ArrivalShown is false.
			if (cityData.ArrivalShown) {
				map[ArrivalAnimationName].RunAnimation("Stopped");
				return false;
			}
			return base.SetupArrival();
		}
	}
}
