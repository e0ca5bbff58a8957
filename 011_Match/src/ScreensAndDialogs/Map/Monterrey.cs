/*
 * Builds the Monterrey map's ten collectibles: a CowboyHat ExtendedCollectible that drives a
 * character introduction, and nine AfterBuildingCollectible items bound to key building ids. Each
 * item reads its metadata by a literal string key that matches its class name, so renaming a class
 * does not change the key. When the CowboyHat is Desired, it queues a polling task; that task sets
 * a static flag, which later constructions pass on as true. Reward-status items animate their
 * "Char" widget if it exists.
 */
using System.Collections.Generic;
using Lime;
using System;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Monterrey : Map
	{
		class MonterreyCowboyHat : ExtendedCollectible
		{
			/// <summary>
			/// This static flag is shared by every CowboyHat instance for the rest of the process,
			/// and only the introduction task sets it.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The bool passed to the base is cityData.Levels.Count &gt; 0 or the flag. With no
			/// levels yet it stays false until IntroduceTask has run once.
			/// </summary>
			public MonterreyCowboyHat(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0,
				null,
				null,
				metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyCowboyHat"],
				itemsCount: 10)
			{
				// Desired queues IntroduceTask on m.Root.Tasks. Reward animates the "Char" widget
				// when it is found.
				if (status == Status.Desired) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					if (Root.TryFind<Widget>("Char", out var ch)) {
						ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
					}
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// After one guaranteed 1f yield, the task loops until m.IsTopDialog() is true and
				// m.Camera.CameraTargetWidget is null.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Exiting when m.closing is set skips both the flag and IntroduceCharacter.
				if (m.closing) {
					yield break;
				}
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class MonterreyGasBurner : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids on this map are 0, 1, 2, 4, 5, 6, 8, 9 and 10, one for each
			/// AfterBuildingCollectible item.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			public MonterreyGasBurner(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyGasBurner"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyRosary : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public MonterreyRosary(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyRosary"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyTie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public MonterreyTie(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyTie"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyCamera : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public MonterreyCamera(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyCamera"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyHeadband : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public MonterreyHeadband(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyHeadband"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyHelmet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public MonterreyHelmet(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyHelmet"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyArmbands : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public MonterreyArmbands(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyArmbands"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyPuffyTie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public MonterreyPuffyTie(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyPuffyTie"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class MonterreyParachute : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public MonterreyParachute(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["MonterreyParachute"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		/// <summary>
		/// The items are constructed in listing order, and none is stored by this method.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MonterreyCowboyHat(this);
			new MonterreyGasBurner(this);
			new MonterreyRosary(this);
			new MonterreyTie(this);
			new MonterreyCamera(this);
			new MonterreyHeadband(this);
			new MonterreyHelmet(this);
			new MonterreyArmbands(this);
			new MonterreyPuffyTie(this);
			new MonterreyParachute(this);
		}
	}

}
