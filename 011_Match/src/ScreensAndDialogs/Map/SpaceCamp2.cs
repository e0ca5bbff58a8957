/*
 * Defines the SpaceCamp2 event map: an EventCityMap with four SoConfig entries, four key
 * buildings, a custom scroll range and scale limits, arrival spline settings, and four
 * collectibles. CalcScrollMinMax lets the base fill the bounds and then overwrites every
 * component, insetting each axis by half the view plus MaxScrollOffset and adding HUD and notch
 * margins. The level-1 Headsets collectible derives from ExtendedCollectible, gating itself on
 * level data and a static introduced flag and queuing a polling intro task while Locked. The other
 * three pass key-building ids 0, 1 and 2.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;


namespace Match.ScreensAndDialogs.Map
{
	public class SpaceCamp2 : EventCityMap
	{
		/// <summary>
		/// Characters here are all distinct and the CardImage values rise from "4" to "36"; each
		/// GoalText has a {0} slot to fill before it is shown.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[14403]SpaceCamp SO1 Title",
				Description = "[14404]SpaceCamp SO1 Desc",
				Character = "YoungGirl",
				CardName = "[14405]SpaceCamp SO1 Card",
				CardImage = "4",
				GoalText = "[14428]SpaceCamp2: Drop {0} SO1",
			},
			new SoConfig {
				Title = "[14406]SpaceCamp SO2 Title",
				Description = "[14407]SpaceCamp SO2 Desc",
				Character = "Zach",
				CardName = "[14408]SpaceCamp SO2 Card",
				CardImage = "12",
				GoalText = "[14429]SpaceCamp2: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[14409]SpaceCamp SO3 Title",
				Description = "[14410]SpaceCamp SO3 Desc",
				Character = "ScubaInstructor",
				CardName = "[14411]SpaceCamp SO3 Card",
				CardImage = "24",
				GoalText = "[14430]SpaceCamp2: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[14412]SpaceCamp SO4 Title",
				Description = "[14413]SpaceCamp SO4 Desc",
				Character = "AstronautInstructor",
				CardName = "[14414]SpaceCamp SO4 Card",
				CardImage = "36",
				GoalText = "[14431]SpaceCamp2: Drop {0} SO4",
			}
		};
		/// <summary>
		/// Image paths use KB1 to KB4 in array order, and the collectible ids 0 to 2 fall inside
		/// the indexes 0 to 3.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				Name = "[14380]SpaceCamp: Underwater training area",
				Description = "[14424]SpaceCamp2: Underwater training area Description",
				HelperMessage = "[14384]SpaceCamp: You can't unlock new levels until you've built the Underwater training area",
				Image = "Game/Levels/SpaceCamp2/Data/KeyBuildings/KB1",
			},
			new KeyBuildingConfig {
				Name = "[14381]SpaceCamp: Gravity chair",
				Description = "[14425]SpaceCamp2: Gravity chair Description",
				HelperMessage = "[14385]SpaceCamp: You can't unlock new levels until you've built the Gravity chair",
				Image = "Game/Levels/SpaceCamp2/Data/KeyBuildings/KB2",
			},
			new KeyBuildingConfig {
				Name = "[14382]SpaceCamp: Mission control room",
				Description = "[14426]SpaceCamp2: Mission control room Description",
				HelperMessage = "[14386]SpaceCamp: You can't unlock new levels until you've built the Mission control room",
				Image = "Game/Levels/SpaceCamp2/Data/KeyBuildings/KB3",
			},
			new KeyBuildingConfig {
				Name = "[14383]SpaceCamp: Mission control room",
				Description = "[14427]SpaceCamp2: Re-entry Trainer Description",
				HelperMessage = "[14387]SpaceCamp: You can't unlock new levels until you've built the Re-entry Trainer",
				Image = "Game/Levels/SpaceCamp2/Data/KeyBuildings/KB4",
			},
		};

		public override bool HTLSmallBubble => false;

		/// <summary>
		/// Used on all four sides in CalcScrollMinMax, so the scroll range on each axis shrinks by
		/// 200 in total.
		/// </summary>
		public override float MaxScrollOffset => 100;

		/// <summary>
		/// Each axis stops half a view plus MaxScrollOffset in from both map edges. For example,
		/// with a 800×600 view, viewScale 1 and a 2000×1500 map, min.X = 400 + 100 = 500, max.X =
		/// 2000 − 400 − 100 = 1500, max.Y = 1500 − 300 − 100 = 1100, and min.Y = 300 + 100 +
		/// HudSize. If the map is narrower than viewSize.X + 200, min.X ends up above max.X.
		/// </summary>
		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, viewScale, false);
			// Only min.Y adds HudSize, scaled by viewScale; no other bound leaves room for the
			// HUD.
			min.Y = viewSize.Y / 2 + MaxScrollOffset + HudSize * viewScale;
			min.X = viewSize.X / 2 + MaxScrollOffset;
			max.Y = map.Height - viewSize.Y / 2 - MaxScrollOffset;
			max.X = map.Width - viewSize.X / 2 - MaxScrollOffset;

			// On devices matched by either check, the notch margin goes on min.Y in portrait and
			// on min.X otherwise, and max.Y loses a further 40 × viewScale in both orientations;
			// for example, at viewScale 2 max.Y drops by 80.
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
		/// With MapScaleMax these bound the map scale to the range 1.85 to 3.
		/// </summary>
		public override float MapScaleMin => 1.85f;
		public override float MapScaleMax => 3;

		/// <summary>
		/// The start point is placed at (6, -4) with angle 0 and weight 0; the end point keeps its
		/// existing position and only has its tangent angle set.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(6, -4);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Four collectibles, for levels 1, 11, 21 and 31 going by their widget names.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SpaceCamp2Headsets(this);
			new SpaceCamp2Masks(this);
			new SpaceCamp2AstronautIcecreams(this);
			new SpaceCamp2TShirts(this);
		}

		class SpaceCamp2Headsets : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by all SpaceCamp2Headsets instances and persists across map
			/// instances; once true, the constructor passes true to the base.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[14401]SpaceCamp: Astronaut instructor asks for Headsets at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14402]SpaceCamp: Collect all Headsets";
			}

			/// <summary>
			/// The base flag is true when the city has any level entry or the intro already ran;
			/// the task is queued only while the resulting status is Locked.
			/// </summary>
			public SpaceCamp2Headsets(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == AfterBuildingCollectible.Status.Locked)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// The first advance only yields; the task then keeps waiting while the map is not
				// the top dialog or a camera target widget is set.
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If the map is closing, the intro is skipped and the flag stays false; otherwise
				// the flag is set before IntroduceCharacter, so it stays true even if that call
				// throws.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The three AfterBuildingCollectible subclasses use ids 0, 1 and 2, paired with levels 11,
		/// 21 and 31 by the relation level = 10 × id + 11.
		/// </summary>
		class SpaceCamp2Masks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[14395]SpaceCamp: Scuba instructor asks for Scuba masks at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14396]SpaceCamp: Collect all Scuba masks";
			}

			public SpaceCamp2Masks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SpaceCamp2AstronautIcecreams : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[14399]SpaceCamp: Young girl asks for Astronaut Icecreams at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14400]SpaceCamp: Collect all Astronaut Icecreams";
			}

			public SpaceCamp2AstronautIcecreams(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SpaceCamp2TShirts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SpaceCamp2Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SpaceCamp2/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[14397]SpaceCamp: Young adult man asks for T-Shirts at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14398]SpaceCamp: Collect all T-Shirts";
			}

			public SpaceCamp2TShirts(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
