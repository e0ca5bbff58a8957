/*
 * Builds the Brasilia map's ten collectibles: BrasiliaHelmet on ExtendedCollectible and nine
 * others on AfterBuildingCollectible, each tied to a key building id. Every constructor fetches
 * its metadata from the city's configs under a key equal to its class name. When the status is
 * Reward and Root holds a "Char" widget, the constructor attaches an animation blender to that
 * widget. Only the helmet also handles Locked, by queuing a task on the map root that introduces
 * its character once the map is idle.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Brasilia : Map
	{
		/// <summary>
		/// Constructs the collectibles in a fixed order, helmet first; the instances are not kept
		/// in this method, and each receives this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BrasiliaHelmet(this);
			new BrasiliaNecklace(this);
			new BrasiliaCarMagazine(this);
			new BrasiliaBranchOfCoffee(this);
			new BrasiliaDocuments(this);
			new BrasiliaWristbands(this);
			new BrasiliaMotoristGloves(this);
			new BrasiliaBandana(this);
			new BrasiliaWideBrimmedHat(this);
			new BrasiliaBlueprint(this);
		}

		private class BrasiliaHelmet : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every helmet instance for the life of the process and
			/// outlives this map being closed and rebuilt.
			/// </summary>
			private static bool characterIntroduced = false;

			/// <summary>
			/// The second base argument is true if the city already has at least one level or the
			/// character was introduced earlier; with Levels.Count 0 and the flag false it is
			/// false.
			/// </summary>
			public BrasiliaHelmet(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, baseLevel: 0, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaHelmet"])
			{
				// A Locked helmet queues IntroduceTask on the map root's task list, so the
				// introduction runs later instead of inside the constructor.
				if (status == Status.Locked) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Waits in 1f steps until the map is the top dialog and the camera has no target
				// widget; the do-while always waits at least once, even if both already hold.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map started closing during the wait, nothing is introduced and the flag
				// stays false, so a later helmet can queue the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class BrasiliaNecklace : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed as kbId to the base; the ids used on this map are 0, 1, 2, 4, 5, 6, 8, 9 and
			/// 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public BrasiliaNecklace(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaNecklace"], kbId: AppearsAfterKeyBuildingId)
			{
				// When TryFind finds no "Char" widget under Root, nothing is attached.
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaCarMagazine : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public BrasiliaCarMagazine(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaCarMagazine"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaBranchOfCoffee : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public BrasiliaBranchOfCoffee(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaBranchOfCoffee"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaDocuments : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public BrasiliaDocuments(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaDocuments"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaWristbands : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public BrasiliaWristbands(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaWristbands"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaMotoristGloves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public BrasiliaMotoristGloves(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaMotoristGloves"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaBandana : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			public BrasiliaBandana(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaBandana"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaWideBrimmedHat : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public BrasiliaWideBrimmedHat(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaWideBrimmedHat"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class BrasiliaBlueprint : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			public BrasiliaBlueprint(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["BrasiliaBlueprint"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}
	}
}
