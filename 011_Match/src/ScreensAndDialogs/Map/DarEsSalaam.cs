/*
 * Creates the ten Dar es Salaam collectibles: DarEsSalaamStatuette extends ExtendedCollectible,
 * and nine more extend AfterBuildingCollectible with a key building id each. Each constructor
 * looks up its metadata in the city's collectible configs by a key identical to its class name. In
 * Reward status it then attaches an animation blender to a "Char" widget if Root contains one. The
 * statuette is the only one that also handles Locked, queuing a map-root task that introduces its
 * character when the map becomes idle.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class DarEsSalaam : Map
	{
		/// <summary>
		/// Runs the constructors in order, statuette first; the new objects aren't stored here, and
		/// each takes this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new DarEsSalaamStatuette(this);
			new DarEsSalaamKnife(this);
			new DarEsSalaamClutch(this);
			new DarEsSalaamHat(this);
			new DarEsSalaamWalkieTalkie(this);
			new DarEsSalaamApron(this);
			new DarEsSalaamCarvingTools(this);
			new DarEsSalaamPalette(this);
			new DarEsSalaamSunglasses(this);
			new DarEsSalaamGloves(this);
		}

		private class DarEsSalaamStatuette : ExtendedCollectible
		{
			/// <summary>
			/// Static, so all statuette instances share one value, which stays set across
			/// reopenings of this map while the process runs.
			/// </summary>
			private static bool characterIntroduced = false;

			/// <summary>
			/// The second base argument is true if the city has one or more levels or the character
			/// was introduced before; no levels and a false flag give false.
			/// </summary>
			public DarEsSalaamStatuette(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, baseLevel: 0, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamStatuette"])
			{
				// A Locked statuette adds IntroduceTask to the map root's tasks so the
				// introduction happens after construction.
				if (status == Status.Locked) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Keeps waiting 1f per pass until the map is the top dialog and no camera target
				// widget is set; at least one wait always happens.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map is closing by then, no introduction occurs and the flag stays false,
				// so a later statuette can queue it again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class DarEsSalaamKnife : AfterBuildingCollectible
		{
			/// <summary>
			/// Given to the base as kbId; ids on this map are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public DarEsSalaamKnife(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamKnife"], kbId: AppearsAfterKeyBuildingId)
			{
				// TryFind returning false for "Char" means no blender is attached.
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamClutch : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public DarEsSalaamClutch(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamClutch"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamHat : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public DarEsSalaamHat(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamHat"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamWalkieTalkie : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			public DarEsSalaamWalkieTalkie(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamWalkieTalkie"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamApron : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			public DarEsSalaamApron(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamApron"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamCarvingTools : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			public DarEsSalaamCarvingTools(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamCarvingTools"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamPalette : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			public DarEsSalaamPalette(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamPalette"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamSunglasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			public DarEsSalaamSunglasses(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamSunglasses"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}

		private class DarEsSalaamGloves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			public DarEsSalaamGloves(Map owner) : base(owner, metadata: GetCollectibleMetadataConfigs(owner.City)["DarEsSalaamGloves"], kbId: AppearsAfterKeyBuildingId)
			{
				if (status == Status.Reward && Root.TryFind("Char", out Widget ch)) {
					Toolbox.AttachSimpleAnimationBlender(ch, 7);
				}
			}
		}
	}
}
