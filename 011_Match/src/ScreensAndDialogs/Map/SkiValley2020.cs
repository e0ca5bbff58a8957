/*
 * Defines the SkiValley2020 event city map using the same pattern at a smaller size: four SO
 * entries, four key buildings and four collectibles built in CreateCollectibles.
 * SkiValley2020Tickets extends ExtendedCollectible and schedules a one-time character introduction
 * that waits until m is the top dialog and the camera has no target widget. The other three extend
 * AfterBuildingCollectible with zero-based key building ids 0, 1 and 2. Apart from that, each
 * collectible only returns constant widget names, dialog markers, icon paths and text keys.
 */
using Lime;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The collectibles pass this map to constructors that take a Map, so EventCityMap must convert
	/// to Map.
	/// </summary>
	public class SkiValley2020 : EventCityMap
	{
        /// <summary>
        /// The tables are static, so this constructor needs no per-instance setup.
        /// </summary>
        public SkiValley2020() { }

        /// <summary>
        /// Entries run SO1 to SO4. Some Character values contain spaces ("Adventure Skier", "Lift
        /// worker"); keep them exactly as written when editing.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[]
		{
			new SoConfig
			{
				Title = "[13347]SkiValley2020 SO1 Title",
				Description = "[13351]SkiValley2020 SO1 Desc",
				Character = "SkiValley2020Adventure Skier",
				CardName = "[13363]SkiValley2020 SO1 Card",
				CardImage = "5",
				GoalText = "[13356]SkiValley2020: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[13348]SkiValley2020 SO2 Title",
				Description = "[13352]SkiValley2020 SO2 Desc",
				Character = "SkiValley2020Snowboarder",
				CardName = "[13364]SkiValley2020 SO2 Card",
				CardImage = "18",
				GoalText = "[13358]SkiValley2020: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[13349]SkiValley2020 SO3 Title",
				Description = "[13353]SkiValley2020 SO3 Desc",
				Character = "SkiValley2020Dog",
				CardName = "[13365]SkiValley2020 SO3 Card",
				CardImage = "27",
				GoalText = "[13360]SkiValley2020: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[13350]SkiValley2020 SO4 Title",
				Description = "[13354]SkiValley2020 SO4 Desc",
				Character = "SkiValley2020Lift worker",
				CardName = "[13366]SkiValley2020 SO4 Card",
				CardImage = "33",
				GoalText = "[13362]SkiValley2020: Drop {0} SO4"
			},
		};

		/// <summary>
		/// Images run KB_01 to KB_04 in array order. With zero-based ids, id 3 (the Ski Lodge) is
		/// the one key building no collectible waits on.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[]
		{
			new KeyBuildingConfig 
			{ 
				Name = "[13315]SkiValley2020: Ski Rental",
				Description = "[13343]SkiValley2020: Ski Rental Description",
				HelperMessage = "[13319]SkiValley2020: You can't unlock new levels until you've built the Ski Rental",
				Image = "Game/Levels/SkiValley2020/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[13316]SkiValley2020: Lift",
				Description = "[13344]SkiValley2020: Lift Description",
				HelperMessage = "[13320]SkiValley2020: You can't unlock new levels until you've built the Lift",
				Image = "Game/Levels/SkiValley2020/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[13317]SkiValley2020: Warming Hut",
				Description = "[13345]SkiValley2020: Warming Hut Description",
				HelperMessage = "[13321]SkiValley2020: You can't unlock new levels until you've built the Warming Hut",
				Image = "Game/Levels/SkiValley2020/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig 
			{ 
				Name = "[13318]SkiValley2020: Ski Lodge",
				Description = "[13346]SkiValley2020: Ski Lodge Description",
				HelperMessage = "[13322]SkiValley2020: You can't unlock new levels until you've built the Ski Lodge",
				Image = "Game/Levels/SkiValley2020/Data/KeyBuildings/KB_04"
			},
		};

      /// <summary>
      /// There are no gaps in the ids, so for every collectible after the first, the collectible
      /// number is id + 2 and the level is 10 × id + 11.
      /// </summary>
      protected override void CreateCollectibles()
      {
         //level 1 collectible 
         new SkiValley2020Tickets(this);
         //level 11 collective
         new SkiValley2020FirstAidKits(this);
         //level 21 collective
         new SkiValley2020ActionCameras(this);
         //level 31 collective
         new SkiValley2020Snowboard(this);
      }

         /// <summary>
         /// Mirrors PortLouisFlower, but its static flag belongs to this class, so introducing one
         /// character does not mark the other.
         /// </summary>
         class SkiValley2020Tickets : ExtendedCollectible
         {
            protected override string GetCharacterRootWidgetName()
            {
               return "Level1-Collectible";
            }

            /// <summary>
            /// With no initializer it starts false. As a static it is shared by every instance and
            /// lasts for the process.
            /// </summary>
            static bool characterIntroduced;

            public override string GetDialogMarkerName()
            {
               return "SkiValley2020Collectible1";
            }

            public override string GetIconTexturePath()
            {
               return "Game/Levels/SkiValley2020/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
               return "[13330]SkiValley2020: Ski Lift Operator asks for tickets at level 1";
            }

            protected override string GetGoalString()
            {
               return "[13331]SkiValley2020: Collect all tickets";
            }

            /// <summary>
            /// For a fresh city with zero levels, before any introduction in this process, the base
            /// receives false.
            /// </summary>
            public SkiValley2020Tickets(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
            {
               if (status == Status.Initial)
               {
                  // Only an Initial collectible queues the introduction, and it does so on
                  // m.Root's task list.
                  m.Root.Tasks.Add(IntroduceTask());
               }
            }

            /// <summary>
            /// The do-while yields 1.0f before its first check and then polls until m is the top
            /// dialog with no camera target widget.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
               do
               {
                  yield return 1.0f;
               } while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
               // If m is closing, the flag stays false, so a later Initial construction queues the
               // introduction again.
               if (m.closing)
               {
                  yield break;
               }

               // Setting the flag first means it holds even if IntroduceCharacter throws.
               characterIntroduced = true;
               IntroduceCharacter();
            }
         }

         class SkiValley2020FirstAidKits : AfterBuildingCollectible
         {
            /// <summary>
            /// Id 0 is the first key building: 10 × 0 + 11 = 11, matching Level11 and Collectible2.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName()
            {
               return "Level11-Collectible";
            }

            public override string GetDialogMarkerName()
            {
               return "SkiValley2020Collectible2";
            }

            public override string GetIconTexturePath()
            {
               return "Game/Levels/SkiValley2020/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
               return "[13332]SkiValley2020: Dog asks for first-aid kits at level 11";
            }

            protected override string GetGoalString()
            {
               return "[13333]SkiValley2020: Collect all first-aid kits";
            }

            public SkiValley2020FirstAidKits(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
         }

         class SkiValley2020ActionCameras : AfterBuildingCollectible
         {
            /// <summary>
            /// Id 1 gives level 21 and Collectible3.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName()
            {
               return "Level21-Collectible";
            }

            public override string GetDialogMarkerName()
            {
               return "SkiValley2020Collectible3";
            }

            public override string GetIconTexturePath()
            {
               return "Game/Levels/SkiValley2020/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
               return "[13334]SkiValley2020: Adventure Skier asks for action cameras at level 21";
            }

            protected override string GetGoalString()
            {
               return "[13335]SkiValley2020: Collect all action cameras";
            }

            public SkiValley2020ActionCameras(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
         }

         class SkiValley2020Snowboard : AfterBuildingCollectible
         {
            /// <summary>
            /// Id 2 gives level 31 and Collectible4, the last collectible on this map.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName()
            {
               return "Level31-Collectible";
            }

            public override string GetDialogMarkerName()
            {
               return "SkiValley2020Collectible4";
            }

            public override string GetIconTexturePath()
            {
               return "Game/Levels/SkiValley2020/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
               return "[13336]SkiValley2020: Snowboarder asks for snowboard at level 31";
            }

            protected override string GetGoalString()
            {
               return "[13337]SkiValley2020: Collect all snowboard";
            }

            public SkiValley2020Snowboard(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
         }


	}
}
