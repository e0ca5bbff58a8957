/*
 * Builds the ten collectibles for the Denver map. Each one is a nested class constructed against
 * the map. The first derives from ExtendedCollectible and introduces its character through a
 * coroutine that waits for the map to be idle. The other nine derive from AfterBuildingCollectible
 * and are tied to a key building id. Each reads its metadata from GetCollectibleMetadataConfigs
 * for the map's city, keyed by its own class name, and in Reward status attaches an animation
 * blender to its Char widget when that widget exists.
 */
using System;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Denver : Map
	{
		/// <summary>
		/// Constructs each collectible with this map as owner. The new objects are not kept here,
		/// so the order of these lines is only the order of construction.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new DenverBinoculars(this);
			new DenverMagnifyingGlass(this);
			new DenverSpray(this);
			new DenverHeadphones(this);
			new DenverPortableRadioSet(this);
			new DenverVisorCap(this);
			new DenverBowTie(this);
			new DenverHelmet(this);
			new DenverMusicalNotes(this);
			new DenverThermos(this);
		}

		class DenverBinoculars : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every DenverBinoculars instance shares it for the life of the process.
			/// Once it is set, later Denver maps pass true to the base constructor even when the
			/// city has no levels.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The bool argument is true when the city data holds at least one level or the
			/// character was already introduced. The metadata key is nameof the class, so renaming
			/// the class changes which entry is read.
			/// </summary>
			public DenverBinoculars(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverBinoculars)])
			{
				// An Inactive status queues the introduction coroutine on the map root's task
				// list, so the introduction runs later rather than during construction.
				if (status == Status.Inactive)
					m.Root.Tasks.Add(IntroduceTask());
				else if (status == Status.Reward)
				{
					// TryFind returns false when Root has no Char widget, which leaves character
					// null so the blender is skipped.
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
			
			/// <summary>
			/// Rechecks after each 1.0f yield until the map is the top dialog and no camera target
			/// widget is set. Because it is a do-while, at least one yield happens before the first
			/// check.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map began closing while this waited, nothing is introduced and the static
				// flag stays false, so the next Denver map queues the introduction again.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class DenverMagnifyingGlass : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids used in this file are 0, 1, 2, 4, 5, 6, 8, 9 and 10, in
			/// construction order; no collectible here uses 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// Every AfterBuildingCollectible here passes initialTextWithIcon false; only the id
			/// and the nameof key differ between them.
			/// </summary>
			public DenverMagnifyingGlass(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverMagnifyingGlass)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverSpray : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public DenverSpray(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverSpray)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverHeadphones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public DenverHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverHeadphones)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverPortableRadioSet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public DenverPortableRadioSet(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverPortableRadioSet)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverVisorCap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public DenverVisorCap(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverVisorCap)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverBowTie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public DenverBowTie(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverBowTie)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch) ? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverHelmet : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public DenverHelmet(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverHelmet)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch)? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		class DenverMusicalNotes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public DenverMusicalNotes(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverMusicalNotes)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch)? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}

		/// <summary>
		/// Last in construction order, with the highest key building id used by a Denver
		/// collectible.
		/// </summary>
		class DenverThermos : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public DenverThermos(Map owner) : base(owner, AppearsAfterKeyBuildingId, metadata: GetCollectibleMetadataConfigs(owner.City)[nameof(DenverThermos)], initialTextWithIcon: false)
			{
				if (status == Status.Reward)
				{
					var character = Root.TryFind<Lime.Widget>("Char", out var ch)? ch : null;
					if (character != null)
						Toolbox.AttachSimpleAnimationBlender(character, 7);
				}
			}
		}
	}
}
