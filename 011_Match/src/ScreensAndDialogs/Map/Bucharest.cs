/*
 * Creates the ten collectibles of the Bucharest map: BucharestSurl derives from
 * ExtendedCollectible, and the other nine derive from AfterBuildingCollectible, each bound to a
 * key building id. Each constructor reads its metadata from the city's configs under a key that
 * matches its class name. On Reward status it gives a found "Char" widget an animation blender.
 * BucharestSurl alone reacts to Locked, queuing a task on the map root that introduces its
 * character once the map is free.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Bucharest : Map
	{
		/// <summary>
		/// Instances are created in this order, BucharestSurl first, and are not kept in this
		/// method; each gets this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BucharestSurl(this);
			new BucharestTablet(this);
			new BucharestSmartphone(this);
			new BucharestCap(this);
			new BucharestBall(this);
			new BucharestCardForMining(this);
			new BucharestFlashlight(this);
			new BucharestSuitcase(this);
			new BucharestScarf(this);
			new BucharestTambourine(this);
		}

		private class BucharestSurl : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every BucharestSurl instance shares it and it persists across rebuilds of
			/// this map for the life of the process.
			/// </summary>
			private static bool characterIntroduced = false;

			/// <summary>
			/// The second base argument is true when the city data lists any level or the character
			/// was already introduced; zero levels and a false flag give false.
			/// </summary>
			public BucharestSurl(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, baseLevel: 0, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestSurl"])
			{
				// Locked status queues IntroduceTask on the map root's tasks, deferring the
				// introduction until after construction.
				if (status == Status.Locked) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Loops in 1f waits while another dialog is on top or the camera still has a
				// target widget; the do-while always waits at least once.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A closing map skips the introduction and leaves the flag false, so a later
				// BucharestSurl may queue the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class BucharestTablet : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base as kbId; this map uses ids 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public BucharestTablet(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestTablet"], kbId: AppearsAfterKeyBuildingId)
			{
				// Without a "Char" widget under Root, TryFind fails and no blender is attached.
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestSmartphone : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public BucharestSmartphone(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestSmartphone"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestCap : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public BucharestCap(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestCap"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestBall : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public BucharestBall(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestBall"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestCardForMining : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public BucharestCardForMining(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestCardForMining"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestFlashlight : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public BucharestFlashlight(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestFlashlight"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestSuitcase : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			public BucharestSuitcase(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestSuitcase"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestScarf : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public BucharestScarf(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestScarf"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BucharestTambourine : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			public BucharestTambourine(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BucharestTambourine"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}
	}
}
