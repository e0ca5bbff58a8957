/*
 * Defines an event city map with static text and image tables for four key buildings and four
 * story objectives, plus a fixed zoom range of 1.85 to 3. Scroll bounds are computed from the map
 * size and a margin. CalcScrollMinMax overwrites the base bounds and adds HUD and notch
 * adjustments on some iPhone models. Four collectibles are created. The first is introduced by a
 * polling task when the base reports it not yet visible. The other three appear after given key
 * buildings, and all their behaviour comes from their base class.
 */
using System.Collections.Generic;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class SpaceCamp2024 : EventCityMap
	{
		/// <summary>
		/// Image paths run from KB1 to KB4 in array order, each entry pairing localization-keyed
		/// strings with an image.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig
			{
				Name = "[14380]SpaceCamp: Underwater training area",
				Description = "[14424]SpaceCamp2024: Underwater training area Description",
				HelperMessage = "[14384]SpaceCamp: You can't unlock new levels until you've built the Underwater training area",
				Image = "Game/Levels/SpaceCamp2024/Data/KeyBuildings/KB1",
			},
			new KeyBuildingConfig
			{
				Name = "[14381]SpaceCamp: Gravity chair",
				Description = "[14425]SpaceCamp2024: Gravity chair Description",
				HelperMessage = "[14385]SpaceCamp: You can't unlock new levels until you've built the Gravity chair",
				Image = "Game/Levels/SpaceCamp2024/Data/KeyBuildings/KB2",
			},
			new KeyBuildingConfig
			{
				Name = "[14382]SpaceCamp: Mission control room",
				Description = "[14426]SpaceCamp2024: Mission control room Description",
				HelperMessage = "[14386]SpaceCamp: You can't unlock new levels until you've built the Mission control room",
				Image = "Game/Levels/SpaceCamp2024/Data/KeyBuildings/KB3",
			},
			new KeyBuildingConfig
			{
				Name = "[14383]SpaceCamp: Mission control room",
				Description = "[14427]SpaceCamp2024: Re-entry Trainer Description",
				HelperMessage = "[14387]SpaceCamp: You can't unlock new levels until you've built the Re-entry Trainer",
				Image = "Game/Levels/SpaceCamp2024/Data/KeyBuildings/KB4",
			},
		};

		/// <summary>
		/// Each GoalText holds a {0} slot for a count supplied by whoever formats it; CardImage is
		/// a string, not a number.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				Title = "[14403]SpaceCamp SO1 Title",
				Description = "[14404]SpaceCamp SO1 Desc",
				Character = "YoungGirl",
				CardName = "[14405]SpaceCamp SO1 Card",
				CardImage = "4",
				GoalText = "[14428]SpaceCamp2024: Drop {0} SO1",
			},
			new SoConfig
			{
				Title = "[14406]SpaceCamp SO2 Title",
				Description = "[14407]SpaceCamp SO2 Desc",
				Character = "Zach",
				CardName = "[14408]SpaceCamp SO2 Card",
				CardImage = "12",
				GoalText = "[14429]SpaceCamp2024: Drop {0} SO2",
			},
			new SoConfig
			{
				Title = "[14409]SpaceCamp SO3 Title",
				Description = "[14410]SpaceCamp SO3 Desc",
				Character = "ScubaInstructor",
				CardName = "[14411]SpaceCamp SO3 Card",
				CardImage = "24",
				GoalText = "[14430]SpaceCamp2024: Drop {0} SO3",
			},
			new SoConfig
			{
				Title = "[14412]SpaceCamp SO4 Title",
				Description = "[14413]SpaceCamp SO4 Desc",
				Character = "AstronautInstructor",
				CardName = "[14414]SpaceCamp SO4 Card",
				CardImage = "36",
				GoalText = "[14431]SpaceCamp2024: Drop {0} SO4",
			},
		};

		public override bool HTLSmallBubble => false;

		// Bitmaps and Prefabs have a lot of excessive transparent space which makes borders layout look different
		// Letting the Viewer look it only 100px out or in is the easiest way to correct it
		public override float MaxScrollOffset => 100;

		public override void CalcScrollMinMax(Lime.Vector2 viewSize, out Lime.Vector2 min, out Lime.Vector2 max, float viewScale, bool addScrollArea = true)
		{
			// The base is always asked for no scroll area, and all four bounds it returns are then
			// replaced. Example: map 4000x3000, view 1000x800, scale 2 and HudSize 50 give min
			// (600, 600) and max (3400, 2500) before device adjustments.
			base.CalcScrollMinMax(viewSize, out min, out max, viewScale, addScrollArea: false);
			min.Y = 0f + viewSize.Y / 2f + MaxScrollOffset + HudSize * viewScale;
			min.X = 0f + viewSize.X / 2f + MaxScrollOffset;
			max.Y = this.map.Height - viewSize.Y / 2f - MaxScrollOffset;
			max.X = this.map.Width - viewSize.X / 2f - MaxScrollOffset;
			// On these models the notch offset, scaled by viewScale, pushes the minimum inward
			// along Y in portrait and along X in landscape, and max.Y drops by 40 scaled units in
			// both orientations.
			if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
			{
				if (Application.Instance.IsPortraitOrientation)
				{
					min.Y += Toolbox.NotchOffset * viewScale;
				}
				else
				{
					min.X += Toolbox.NotchOffset * viewScale;
				}
				max.Y -= 40 * viewScale;
			}
		}

		/// <summary>
		/// Fixed zoom range of 1.85 to 3, not derived from the scene.
		/// </summary>
		public override float MapScaleMin => 1.85f;

		public override float MapScaleMax => 3;

		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			// Start point moved to (6, -4) with flat tangent; the end point keeps its position and
			// only its tangent angle is set.
			startPoint.Position = new Lime.Vector2(6f, -4f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		protected override void CreateCollectibles()
		{
			new SpaceCamp2024Headsets(this);
			new SpaceCamp2024Masks(this);
			new SpaceCamp2024AstronautIcecreams(this);
			new SpaceCamp2024TShirts(this);
		}

		private class SpaceCamp2024Headsets : Map.ExtendedCollectible
		{
			/// <summary>
			/// Static, so once any map instance introduces the character, later instances pass true
			/// to the base.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2024Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2024/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[14401]SpaceCamp: Astronaut instructor asks for Headsets at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14402]SpaceCamp: Collect all Headsets";
			}

			public SpaceCamp2024Headsets(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == BasicCollectible.Status.NotVisibleNow)
				{
					// Scheduled only when the base leaves this collectible not visible; the task
					// itself checks closing before setting the flag.
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				do
				{
					// Yields at least once, then waits until the map is the top dialog and the
					// camera has no target widget.
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class SpaceCamp2024Masks : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Appears after the SnorkelReef key building; unlike the GardenParty collectibles,
			/// none of these three schedules an upgrade animation on reward.
			/// </summary>
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.SnorkelReef;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2024Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2024/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[14395]SpaceCamp: Scuba instructor asks for Scuba masks at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14396]SpaceCamp: Collect all Scuba masks";
			}

			/// <summary>
			/// Empty body: status handling and the reward come entirely from
			/// AfterBuildingCollectible.
			/// </summary>
			public SpaceCamp2024Masks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class SpaceCamp2024AstronautIcecreams : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Appears after the GravityChair key building.
			/// </summary>
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.GravityChair;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2024Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2024/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[14399]SpaceCamp: Young girl asks for Astronaut Icecreams at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14400]SpaceCamp: Collect all Astronaut Icecreams";
			}

			public SpaceCamp2024AstronautIcecreams(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class SpaceCamp2024TShirts : Map.AfterBuildingCollectible
		{
			/// <summary>
			/// Last collectible, tied to the MissionControlRoom key building.
			/// </summary>
			const int AppearsAfterKeyBuildingId = (int)BuildingIdtype.MissionControlRoom;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2024Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2024/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[14397]SpaceCamp: Young adult man asks for T-Shirts at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14398]SpaceCamp: Collect all T-Shirts";
			}

			/// <summary>
			/// As with the other two, only the key building id is passed.
			/// </summary>
			public SpaceCamp2024TShirts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
