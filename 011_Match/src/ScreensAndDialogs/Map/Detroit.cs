/*
 * Builds the Detroit map's ten collectibles: one ExtendedCollectible tied to a character
 * introduction, and nine AfterBuildingCollectible items, each bound to a key building id. Each
 * item reads its settings from the city's metadata by a literal string key. CreateCollectibles
 * constructs them all with this map as owner. When the first item's status is Desired, it queues a
 * polling task on m.Root.Tasks. A static flag records that the introduction ran, so later
 * constructions in the same process pass true to the base. Items in Reward status start the show
 * animation on their "Char" widget when that widget exists.
 */
using System.Collections.Generic;
using Lime;
using System;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Detroit : Map
	{
		class DetroitHeadphones : ExtendedCollectible
		{
			/// <summary>
			/// This field is static, so every instance of this class shares it and it stays set for
			/// the rest of the process. Nothing shown here resets it or saves it.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true if the city already has level data or the
			/// introduction has already run. For example, with zero levels and no introduction it
			/// is false; after IntroduceTask sets the flag, a rebuilt map passes true.
			/// </summary>
			public DetroitHeadphones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0,
				null,
				null,
				metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitHeadphones"],
				itemsCount: 10)
			{
				// Only Desired schedules the introduction. Any status other than Desired or Reward
				// leaves the constructor with nothing more to do.
				if (status == Status.Desired) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					// If no widget named "Char" is found, the show animation is skipped without
					// error.
					if (Root.TryFind<Widget>("Char", out var ch)) {
						ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
					}
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Because this is a do-while, at least one 1f yield passes before the first check.
				// The task then keeps yielding while m.IsTopDialog() is false or
				// m.Camera.CameraTargetWidget is set.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Exiting here also skips setting the flag, so characterIntroduced stays false if
				// m.closing was set during the wait.
				if (m.closing) {
					yield break;
				}
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class DetroitRolledUpDrawing : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids on this map are 0, 1, 2, 4, 5, 6, 8, 9 and 10, one for each
			/// AfterBuildingCollectible item.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			public DetroitRolledUpDrawing(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitRolledUpDrawing"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitCD : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public DetroitCD(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitCD"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitCarSparePart : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public DetroitCarSparePart(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitCarSparePart"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitNotebook : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public DetroitNotebook(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitNotebook"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitBraidedBracelets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public DetroitBraidedBracelets(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitBraidedBracelets"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitNecklace : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public DetroitNecklace(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitNecklace"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitFingerlessGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public DetroitFingerlessGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitFingerlessGloves"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitFlatCap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public DetroitFlatCap(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitFlatCap"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		class DetroitProtectiveGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public DetroitProtectiveGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, metadata: GetCollectibleMetadataConfigs(owner.City)["DetroitProtectiveGlasses"], itemsCount: 10)
			{
				if (status == Status.Reward && Root.TryFind<Widget>("Char", out var ch)) {
					ch.AttachSimpleAnimationBlender(AnimationCategory.Show);
				}
			}

		}

		/// <summary>
		/// This method builds each object but keeps no reference to it. Objects are constructed in
		/// listing order, with Headphones first and ProtectiveGlasses last.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new DetroitHeadphones(this);
			new DetroitRolledUpDrawing(this);
			new DetroitCD(this);
			new DetroitCarSparePart(this);
			new DetroitNotebook(this);
			new DetroitBraidedBracelets(this);
			new DetroitNecklace(this);
			new DetroitFingerlessGloves(this);
			new DetroitFlatCap(this);
			new DetroitProtectiveGlasses(this);
		}
	}

}
