/*
 * Sets up the Durban map's ten collectibles: DurbanCap is an ExtendedCollectible, and the other
 * nine are AfterBuildingCollectibles, each linked to a key building id. Each constructor takes its
 * metadata from the city's configs under its own class name as key. In Reward status it attaches
 * an animation blender to the "Char" widget when Root has one. DurbanCap also handles Locked,
 * queuing a task on the map root that introduces its character once the map is idle.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class Durban : Map
	{
		/// <summary>
		/// Constructs them in this order, DurbanCap first; the instances are not held here, and
		/// each is given this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new DurbanCap(this);
			new DurbanDisc(this);
			new DurbanSugarCane(this);
			new DurbanGlobe(this);
			new DurbanSpray(this);
			new DurbanCaneKnife(this);
			new DurbanBinoculars(this);
			new DurbanCricketBall(this);
			new DurbanPamphlets(this);
			new DurbanGloves(this);
		}

		private class DurbanCap : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by all DurbanCap instances and keeps its value when this map
			/// is rebuilt during the same process.
			/// </summary>
			private static bool characterIntroduced = false;

			/// <summary>
			/// The second base argument is true when the city has any levels or the character was
			/// already introduced; zero levels and a false flag yield false.
			/// </summary>
			public DurbanCap(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, baseLevel: 0, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanCap"])
			{
				// When Locked, IntroduceTask goes onto the map root's tasks and runs after
				// construction.
				if (status == Status.Locked) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Waits 1f per pass until the map is topmost and the camera has no target widget,
				// always waiting at least once.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A closing map skips this, leaving the flag false so a later DurbanCap can queue
				// the task again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class DurbanDisc : AfterBuildingCollectible
		{
			/// <summary>
			/// Handed to the base as kbId; this map uses ids 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public DurbanDisc(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanDisc"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanSugarCane : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public DurbanSugarCane(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanSugarCane"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanGlobe : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public DurbanGlobe(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanGlobe"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanSpray : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public DurbanSpray(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanSpray"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanCaneKnife : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public DurbanCaneKnife(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanCaneKnife"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanBinoculars : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public DurbanBinoculars(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanBinoculars"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanCricketBall : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			public DurbanCricketBall(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanCricketBall"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanPamphlets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public DurbanPamphlets(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanPamphlets"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DurbanGloves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			public DurbanGloves(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DurbanGloves"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}
	}
}
