/*
 * Builds the FoodFest2022 event map's six collectibles on an EventCityMap base: a Notebook that
 * drives a character introduction and five AfterBuildingCollectible items on key buildings 0
 * through 4. A static flag lets the Notebook pass true to its base once the introduction has run.
 * Reward-status items animate their "Char" widget when it is present.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class FoodFest2022 : EventCityMap
	{
		class FoodFest2022Notebook : ExtendedCollectible
		{
			/// <summary>
			/// This flag is static and shared by all instances of the Notebook class for the life
			/// of the process. It is set only by IntroduceTask.
			/// </summary>
			static bool characterIntroduced;

			public FoodFest2022Notebook(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0,
				null,
				null,
				metadata: GetCollectibleMetadataConfigs(owner.City)["FoodFest2022Notebook"],
				itemsCount: 10)
			{
				// Desired queues the introduction task. Reward only animates the "Char" widget,
				// and any other status does neither.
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
				// The task yields 1f at least once, then keeps polling until m.IsTopDialog() is
				// true and m.Camera.CameraTargetWidget is null.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Returning here leaves the flag unset, so no introduction is recorded when
				// m.closing is true.
				if (m.closing) {
					yield break;
				}
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class FoodFest2022BabyBottle : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids on this map run without gaps from 0 to 4, one for each
			/// AfterBuildingCollectible item.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			public FoodFest2022BabyBottle(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["FoodFest2022BabyBottle"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class FoodFest2022FestivalFlag : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public FoodFest2022FestivalFlag(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["FoodFest2022FestivalFlag"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class FoodFest2022Megaphone : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public FoodFest2022Megaphone(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["FoodFest2022Megaphone"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class FoodFest2022Smartphone : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;

			public FoodFest2022Smartphone(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["FoodFest2022Smartphone"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class FoodFest2022Spork : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public FoodFest2022Spork(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["FoodFest2022Spork"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		/// <summary>
		/// The collectibles are built in listing order, and this method discards the references.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new FoodFest2022Notebook(this);
			new FoodFest2022BabyBottle(this);
			new FoodFest2022FestivalFlag(this);
			new FoodFest2022Megaphone(this);
			new FoodFest2022Smartphone(this);
			new FoodFest2022Spork(this);
		}
	}

}
