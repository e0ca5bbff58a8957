/*
 * Defines the GardenParty2 event map with four key buildings, four story objectives and four
 * collectible quests. The tea-cake quest introduces its character itself on a one-second poll. The
 * other three wait for key buildings 0, 1 and 2, so building 3 unlocks no quest. Key building 3
 * also restarts its carousel animation whenever the base initializes it as built. Every quest
 * supplies its own icon path under StoryAni.
 */
using System.Collections.Generic;
using Lime;
using Match.Bullets;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class GardenParty2 : EventCityMap
	{
		/// <summary>
		/// Four buildings in array order; HandleBuiltKBInitialization treats id 3 specially, and
		/// the fourth entry is the Carousel, whose widget holds "CarouselAni".
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig {
				Name = "[13835]GardenParty2: Tents",
				Description = "[13861]GardenParty2: Tents Description",
				HelperMessage = "[13839]GardenParty2: You can't unlock new levels until you've built the Tents",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[13836]GardenParty2: Tables",
				Description = "[13862]GardenParty2: Tables Description",
				HelperMessage = "[13840]GardenParty2: You can't unlock new levels until you've built the Tables",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[13837]GardenParty2: Playground",
				Description = "[13863]GardenParty2: Playground Description",
				HelperMessage = "[13841]GardenParty2: You can't unlock new levels until you've built the Playground",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[13838]GardenParty2: Carousel",
				Description = "[13864]GardenParty2: Carousel Description",
				HelperMessage = "[13842]GardenParty2: You can't unlock new levels until you've built the Carousel",
				Image = "Game/Levels/GardenParty2/Data/KeyBuildings/KB_04",
			}
		};

		/// <summary>
		/// Four story objectives, SO1 to SO4, each with a different character.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig {
				Title = "[13869]GardenParty2 SO1 Title",
				Description = "[13873]GardenParty2 SO1 Desc",
				Character = "GardenParty2YoungManCroquetPlayer",
				CardName = "[13865]GardenParty2 SO1 Card",
				CardImage = "8"
			},
			new SoConfig {
				Title = "[13870]GardenParty2 SO2 Title",
				Description = "[13874]GardenParty2 SO2 Desc",
				Character = "GardenParty2YoungWomanCaterer",
				CardName = "[13866]GardenParty2 SO2 Card",
				CardImage = "12"
			},
			new SoConfig {
				Title = "[13871]GardenParty2 SO3 Title",
				Description = "[13875]GardenParty2 SO3 Desc",
				Character = "GardenParty2KidWithFlower",
				CardName = "[13867]GardenParty2 SO3 Card",
				CardImage = "22"
			},
			new SoConfig {
				Title = "[13872]GardenParty2 SO4 Title",
				Description = "[13876]GardenParty2 SO4 Desc",
				Character = "GardenParty2OlderWomanPartyGoer",
				CardName = "[13868]GardenParty2 SO4 Card",
				CardImage = "35"
			},
		};

		/// <summary>
		/// The arrival path starts from a fixed point with flattened tangents, the same pattern as
		/// the other city maps.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6.5f);
			startPoint.TangentAngle = startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new GardenParty2TeaCakes(this);
			new GardenParty2Bows(this);
			new GardenParty2PartyGoer(this);
			new GardenParty2StringsOfLights(this);
		}

		/// <summary>
		/// Base initialization runs first; only id 3 then starts the "Start" animation of its
		/// "CarouselAni" child. Other ids get base handling only.
		/// </summary>
		protected override void HandleBuiltKBInitialization(int id, Widget widget)
		{
			base.HandleBuiltKBInitialization(id, widget);
			if (id == 3) {
				widget["CarouselAni"].RunAnimation("Start");
			}
		}

		private class GardenParty2TeaCakes : ExtendedCollectible
		{
			/// <summary>
			/// Shared by every instance in the process; once set, a fresh map passes true to the
			/// base even with no level recorded.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "GardenParty2Collectible1";

			public override string GetIconTexturePath() => "Game/Levels/GardenParty2/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[13852]GardenParty2: Young woman asks for tea cakes at level 1";

			protected override string GetGoalString() => "[13853]GardenParty2: Collect all tea cakes";

			/// <summary>
			/// Passes true when any city level is recorded or the character was already introduced.
			/// IntroduceTask is queued only while status stays Hidden.
			/// </summary>
			public GardenParty2TeaCakes(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, itemsCount: 10)
			{
				if (status == Status.Hidden) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Checks once per second until the map is the top dialog and no camera target is
				// set.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// The flag is set only if the introduction actually runs; a closing map leaves it
				// false for a later attempt.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Unlocked by key building 0; its icon is SO2.
		/// </summary>
		private class GardenParty2Bows : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "GardenParty2Collectible2";

			public override string GetIconTexturePath() => "Game/Levels/GardenParty2/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[13850]GardenParty2: Kid asks for bows at level 11";

			protected override string GetGoalString() => "[13851]GardenParty2: Collect all bows";

			public GardenParty2Bows(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Unlocked by key building 1; its icon is SO3.
		/// </summary>
		private class GardenParty2PartyGoer : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "GardenParty2Collectible3";

			public override string GetIconTexturePath() => "Game/Levels/GardenParty2/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[13848]GardenParty2: Older woman asks for party goer at level 21";

			protected override string GetGoalString() => "[13849]GardenParty2: Collect all party goer";

			public GardenParty2PartyGoer(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		/// <summary>
		/// Unlocked by key building 2, the last gate used; its icon is SO4.
		/// </summary>
		private class GardenParty2StringsOfLights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "GardenParty2Collectible4";

			public override string GetIconTexturePath() => "Game/Levels/GardenParty2/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[13854]GardenParty2: Young man asks for strings of lights at level 31";

			protected override string GetGoalString() => "[13855]GardenParty2: Collect all strings of lights";

			public GardenParty2StringsOfLights(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}
	}
}
