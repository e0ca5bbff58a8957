/*
 * Builds the ten collectibles for the GqeberhaFormerPortElizabeth map. The Fan is an
 * ExtendedCollectible that runs a character introduction. The other nine are
 * AfterBuildingCollectible items bound to key building ids. Each constructor looks up its metadata
 * with a literal string key and passes an item count of 10. When the Fan is Desired, it queues a
 * task on m.Root.Tasks, and that task sets a static flag once the introduction runs. Any item in
 * Reward status animates its "Char" widget if one is found. CreateCollectibles constructs every
 * item against this map.
 */
using System.Collections.Generic;
using Lime;
using System;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class GqeberhaFormerPortElizabeth : Map
	{
		class GqeberhaFormerPortElizabethFan : ExtendedCollectible
		{
			/// <summary>
			/// This flag is static, so it is shared across all Fan instances and stays set until
			/// the process ends. Only IntroduceTask writes it.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The bool argument is true when the city has any level data or the introduction
			/// already ran. With zero levels and the flag false, it is false. Unlike the other
			/// constructors here, the metadata is passed positionally, in the slot after the two
			/// nulls.
			/// </summary>
			public GqeberhaFormerPortElizabethFan(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0,
				null,
				null,
				GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethFan"],
				itemsCount: 10)
			{
				// Only the Desired status starts the introduction task. A status that is neither
				// Desired nor Reward triggers nothing in this constructor.
				if (status == Status.Desired) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					// When the "Char" widget is missing, the animation step is skipped.
					if (Root.TryFind<Widget>("Char", out var ch)) {
						ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
					}
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// The do-while guarantees at least one 1f yield. The loop repeats while
				// m.IsTopDialog() is false or m.Camera.CameraTargetWidget is non-null.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set, the task ends without setting the flag or calling
				// IntroduceCharacter.
				if (m.closing) {
					yield break;
				}
				// The flag is set before IntroduceCharacter is called.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class GqeberhaFormerPortElizabethHandkerchief : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids on this map are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			public GqeberhaFormerPortElizabethHandkerchief(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethHandkerchief"], itemsCount: 10)
			{
				// Reward status and a found "Char" widget are both required before the show
				// animation is attached.
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethArtifact : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public GqeberhaFormerPortElizabethArtifact(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethArtifact"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethSurfboard : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public GqeberhaFormerPortElizabethSurfboard(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethSurfboard"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethPipette : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public GqeberhaFormerPortElizabethPipette(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethPipette"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethJewelry : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public GqeberhaFormerPortElizabethJewelry(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethJewelry"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethBinoculars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public GqeberhaFormerPortElizabethBinoculars(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethBinoculars"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethBriefcase : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public GqeberhaFormerPortElizabethBriefcase(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethBriefcase"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethBucketHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public GqeberhaFormerPortElizabethBucketHat(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethBucketHat"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class GqeberhaFormerPortElizabethMagnifyingGlass : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public GqeberhaFormerPortElizabethMagnifyingGlass(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["GqeberhaFormerPortElizabethMagnifyingGlass"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		/// <summary>
		/// This method builds each item against this map and keeps no references, starting with the
		/// Fan.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new GqeberhaFormerPortElizabethFan(this);
			new GqeberhaFormerPortElizabethHandkerchief(this);
			new GqeberhaFormerPortElizabethArtifact(this);
			new GqeberhaFormerPortElizabethSurfboard(this);
			new GqeberhaFormerPortElizabethPipette(this);
			new GqeberhaFormerPortElizabethJewelry(this);
			new GqeberhaFormerPortElizabethBinoculars(this);
			new GqeberhaFormerPortElizabethBriefcase(this);
			new GqeberhaFormerPortElizabethBucketHat(this);
			new GqeberhaFormerPortElizabethMagnifyingGlass(this);
		}
	}

}
