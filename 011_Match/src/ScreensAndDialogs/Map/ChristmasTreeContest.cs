/*
 * Runs an event city map with six key buildings and six story collectibles. The base map drives
 * it, and this code supplies the configuration tables, the camera limits and the collectible
 * objects. After the base controls are set up, a per-frame task moves a parallax animation to
 * follow the camera's horizontal position. CalcScrollMinMax caps how far right the player can
 * scroll, based on the first key building not yet built in cityData. The collectibles are built in
 * CreateCollectibles, and each one receives this map as its owner.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Configs;
using static Match.Camera;

namespace Match.ScreensAndDialogs.Map
{
	public class ChristmasTreeContest : EventCityMap
	{
		protected override ScrollMode DefaultScrollingMode => ScrollMode.HorizontalMixed;

		/// <summary>
		/// Returns 0 while key building animations, the first-view animation, a camera flight or a
		/// tutorial scene are active, and 200 otherwise. CalcScrollMinMax subtracts this margin
		/// from both ends of the scroll range, so the range widens during those states.
		/// </summary>
		public override float MaxScrollOffset =>
			kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null ? 0 : 200;

		/// <summary>
		/// True only in portrait orientation.
		/// </summary>
		public override bool HTLSmallBubble => The.Application.IsPortraitOrientation ? true : false;

		/// <summary>
		/// Six entries, one for each story collectible in the same order as CreateCollectibles. The
		/// {0} in GoalText is a format placeholder that is left for the caller to fill.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				Title = "[21187]ChristmasTreeContest SO1 Title",
				Description = "[21188]ChristmasTreeContest SO1 Desc",
				Character = "SantaClaus",
				CardName = "[21189]ChristmasTreeContest SO1 Card",
				CardImage = "3",
				GoalText = "[21190]ChristmasTreeContest: Drop {0} SO1"
			},

			new SoConfig
			{
				Title = "[21191]ChristmasTreeContest SO2 Title",
				Description = "[21192]ChristmasTreeContest SO2 Desc",
				Character = "ShengDanLaoRen",
				CardName = "[21193]ChristmasTreeContest SO2 Card",
				CardImage = "14",
				GoalText = "[21194]ChristmasTreeContest: Drop {0} SO2"
			},

			new SoConfig
			{
				Title = "[21195]ChristmasTreeContest SO3 Title",
				Description = "[21196]ChristmasTreeContest SO3 Desc",
				Character = "DedMoroz",
				CardName = "[21197]ChristmasTreeContest SO3 Card",
				CardImage = "27",
				GoalText = "[21198]ChristmasTreeContest: Drop {0} SO3"
			},

			new SoConfig
			{
				Title = "[21199]ChristmasTreeContest SO4 Title",
				Description = "[21200]ChristmasTreeContest SO4 Desc",
				Character = "JullTomten",
				CardName = "[21201]ChristmasTreeContest SO4 Card",
				CardImage = "33",
				GoalText = "[21202]ChristmasTreeContest: Drop {0} SO4"
			},

			new SoConfig
			{
				Title = "[21203]ChristmasTreeContest SO5 Title",
				Description = "[21204]ChristmasTreeContest SO5 Desc",
				Character = "PapaiNoel",
				CardName = "[21205]ChristmasTreeContest SO5 Card",
				CardImage = "42",
				GoalText = "[21206]ChristmasTreeContest: Drop {0} SO5"
			},

			new SoConfig
			{
				Title = "[21207]ChristmasTreeContest SO6 Title",
				Description = "[21208]ChristmasTreeContest SO6 Desc",
				Character = "PereNoel",
				CardName = "[21209]ChristmasTreeContest SO6 Card",
				CardImage = "51",
				GoalText = "[21210]ChristmasTreeContest: Drop {0} SO6"
			},
		};

		/// <summary>
		/// Six entries whose images run from KB_01 to KB_06 in order. Their count matches
		/// scrollThresholds, so index i in one table refers to the same key building in the other.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
				{
					Name = "[21169]ChristmasTreeContest: Père Noël's Tree",
					Description = "[21170]ChristmasTreeContest: Père Noël's Tree Description",
					HelperMessage = "[21171]ChristmasTreeContest: You can't unlock new levels until you've built the Père Noël's Tree",
					Image = GameContent.Levels.ChristmasTreeContest.Data.KeyBuildings.KB_01.Path
				},
			new KeyBuildingConfig
				{
					Name = "[21172]ChristmasTreeContest: Julenissen's Tree",
					Description = "[21173]ChristmasTreeContest: Julenissen's Tree Description",
					HelperMessage = "[21174]ChristmasTreeContest: You can't unlock new levels until you've built the Julenissen's Tree",
					Image = GameContent.Levels.ChristmasTreeContest.Data.KeyBuildings.KB_02.Path
				},
			new KeyBuildingConfig
				{
					Name = "[21175]ChristmasTreeContest: Papai Noel's Tree",
					Description = "[21176]ChristmasTreeContest: Papai Noel's Tree Description",
					HelperMessage = "[21177]ChristmasTreeContest: You can't unlock new levels until you've built the Papai Noel's Tree",
					Image = GameContent.Levels.ChristmasTreeContest.Data.KeyBuildings.KB_03.Path
				},
			new KeyBuildingConfig
				{
					Name = "[21178]ChristmasTreeContest: Shen Dan Lao Ren's Tree",
					Description = "[21179]ChristmasTreeContest: Shen Dan Lao Ren's Tree Description",
					HelperMessage = "[21180]ChristmasTreeContest: You can't unlock new levels until you've built the Shen Dan Lao Ren's Tree",
					Image = GameContent.Levels.ChristmasTreeContest.Data.KeyBuildings.KB_04.Path
				},
			new KeyBuildingConfig
				{
					Name = "[21181]ChristmasTreeContest: Ded Moroz's Tree",
					Description = "[21182]ChristmasTreeContest: Ded Moroz's Tree Description",
					HelperMessage = "[21183]ChristmasTreeContest: You can't unlock new levels until you've built the Ded Moroz's Tree",
					Image = GameContent.Levels.ChristmasTreeContest.Data.KeyBuildings.KB_05.Path
				},
			new KeyBuildingConfig
				{
					Name = "[21184]ChristmasTreeContest: Santa Claus' Tree",
					Description = "[21185]ChristmasTreeContest: Santa Claus' Tree Description",
					HelperMessage = "[21186]ChristmasTreeContest: You can't unlock new levels until you've built the Santa Claus' Tree",
					Image = GameContent.Levels.ChristmasTreeContest.Data.KeyBuildings.KB_06.Path
				},
		};

		/// <summary>
		/// The scroll limit used while key building i is the first one not built. The loop in
		/// CalcScrollMinMax only ever picks one entry, so the values are simply listed in map
		/// order, left to right.
		/// </summary>
		private static readonly float[] scrollThresholds = new float[]
		{
			8500,
			12300,
			14800,
			17700,
			20500,
			28000,
		};

		/// <summary>
		/// The created objects are not stored here; each receives this map as owner in its
		/// constructor, and any registration happens there.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new ChristmasTreeContestAStaffWithAChristmasTree(this);
			new ChristmasTreeContestMittens(this);
			new ChristmasTreeContestTheTropicalCocktail(this);
			new ChristmasTreeContestAHat(this);
			new ChristmasTreeContestTheFrostStaff(this);
			new ChristmasTreeContestAGlassOfMilk(this);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The parallax task is added only after the base setup has finished.
			yield return base.SetupControlsAsync();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
		}

		private IEnumerator<object> ParallaxUpdateTask(string name)
		{
			// Looks up the parallax node by name and applies its animation once, so it starts in a
			// valid state before the first frame.
			var sun = Root[name];
			sun.ApplyAnimationImmediately();
			// The default animation must have both Start and End markers. Camera X is mapped
			// linearly onto the time span between them.
			var minTime = sun.DefaultAnimation.Markers["Start"].Time;
			var maxTime = sun.DefaultAnimation.Markers["End"].Time;
			while (!IsClosed)
			{
				// Example: with map width 30000, ViewPos.X 15000, Start 0 and End 100, relative is
				// 0.5 and the time is 50. The value is not clamped, so it follows the camera
				// directly.
				var relative = (Camera.ViewPos.X) / map.Width;
				sun.DefaultAnimation.Time = minTime + (maxTime - minTime) * relative;
				// Updates once per frame and stops when the map is closed.
				yield return null;
			}
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			// The base bounds are computed first, then both ends are pulled inward by
			// MaxScrollOffset before the key building cap is applied.
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);

			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;

			// Defaults to the last threshold, which is kept when every listed key building is
			// built. The loop takes the first index that is either past the end of kbData or
			// marked false.
			var result = scrollThresholds.Last();
			var kbData = cityData.KeyBuildings;
			for (int i = 0; i < scrollThresholds.Length; i++)
			{
				if (kbData.Count < i) break;
				// Example: kbData [true, true, false] picks index 2, which is 14800. kbData [true,
				// true] reaches i == Count at 2 and picks 14800 as well.
				if (i == kbData.Count || !kbData[i])
				{
					result = scrollThresholds[i];
					break;
				}
			}

			// Exact float comparison. When the cap differs from the current max, it is shifted
			// left by half the view width. With a view width of 1000, the value 14800 becomes
			// 14300.
			if (result != max.X)
			{
				result -= viewSize.X / 2;
			}

			// Continuing the example, 14300 - 200 gives 14100. The clamp keeps max at least 5
			// above min, so the range never inverts, and lets it reach at most 10 past the
			// shrunken base max.
			max.X = (result - MaxScrollOffset).Clamp(min.X + 5, max.X + 10);
		}

		/// <summary>
		/// Portrait always gives 1.7. Landscape gives 3.2 on extra-wide windows and 2.7 otherwise.
		/// </summary>
		public override float MapScaleMin
		{
			get
			{
				if (The.Application.IsWindowExtraWide)
				{
					if (The.Application.IsPortraitOrientation)
					{
						return 1.7f;
					}
					return 3.2f;
				}

				if (The.Application.IsPortraitOrientation)
				{
					return 1.7f;
				}
				return 2.7f;
			}
		}

		/// <summary>
		/// The first collectible has no key building prerequisite. Whether it starts visible
		/// depends on existing level data or an earlier introduction.
		/// </summary>
		private class ChristmasTreeContestAStaffWithAChristmasTree : ExtendedCollectible
		{
			private const int AppearsAfterRewards = 10;
			/// <summary>
			/// Static, so the flag is shared by every instance of this class and outlives a single
			/// map.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName() => "ChristmasTreeContestCollectible1";

			public override string GetIconTexturePath()
			{
				return GameContent.Levels.ChristmasTreeContest.Data.StoryAni.SO1.Path;
			}

			protected override string GetInitialString()
			{
				return "[21157]ChristmasTreeContest: Père Noël asks for A staff with a Christmas tree at level 1";
			}

			protected override string GetGoalString()
			{
				return "[21158]ChristmasTreeContest: Collect all A staff with a Christmas tree";
			}

			/// <summary>
			/// Passes true for the visibility flag when cityData already holds any level or the
			/// character was introduced before. The remaining arguments are fixed, and
			/// AppearsAfterRewards is 10.
			/// </summary>
			public ChristmasTreeContestAStaffWithAChristmasTree(Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, AppearsAfterRewards, false)
			{
				// While invisible, an introduction task is queued on the map root. In reward
				// status, a blender is attached to the PereNoel widget instead.
				if (status == Status.Invisible)
				{
					m.Root.Tasks.Add(IntroduceTask());
				}
				else if (status == Status.Reward)
				{
					Root["PereNoel"].AsWidget.AttachSimpleAnimationBlender();
				}
			}

			/// <summary>
			/// Yields 1f between checks until the map is the top dialog and the camera has no
			/// target widget. This keeps the introduction from interrupting another dialog or a
			/// camera move.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// Skipped if the map began closing during the wait. The flag is set before
				// IntroduceCharacter, so a later map instance starts this collectible as visible.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Tied to key building index 0, so it follows the first key building. In reward status,
		/// both Jull_Tomten widgets get a blender.
		/// </summary>
		private class ChristmasTreeContestMittens : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;
			private const int AppearsAfterRewards = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName() => "ChristmasTreeContestCollectible2";

			public override string GetIconTexturePath()
			{
				return GameContent.Levels.ChristmasTreeContest.Data.StoryAni.SO2.Path;
			}

			protected override string GetInitialString()
			{
				return "[21159]ChristmasTreeContest: Jul Tomten asks for Mittens at level 11";
			}

			protected override string GetGoalString()
			{
				return "[21160]ChristmasTreeContest: Collect all Mittens";
			}

			public ChristmasTreeContestMittens(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, AppearsAfterRewards)
			{
				if (status == Status.Reward)
				{
					Root["Jull_Tomten_01"].AsWidget.AttachSimpleAnimationBlender();
					Root["Jull_Tomten_02"].AsWidget.AttachSimpleAnimationBlender();
				}
			}
		}

		/// <summary>
		/// Same pattern as Mittens, tied to key building index 1, with a blender on CharacterBtn in
		/// reward status.
		/// </summary>
		private class ChristmasTreeContestTheTropicalCocktail : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;
			private const int AppearsAfterRewards = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName() => "ChristmasTreeContestCollectible3";

			public override string GetIconTexturePath()
			{
				return GameContent.Levels.ChristmasTreeContest.Data.StoryAni.SO3.Path;
			}

			protected override string GetInitialString()
			{
				return "[21161]ChristmasTreeContest: Papai noel asks for The Tropical cocktail at level 21";
			}

			protected override string GetGoalString()
			{
				return "[21162]ChristmasTreeContest: Collect all The Tropical cocktail";
			}

			public ChristmasTreeContestTheTropicalCocktail(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, AppearsAfterRewards)
			{
				if (status == Status.Reward)
				{
					Root["CharacterBtn"].AsWidget.AttachSimpleAnimationBlender();
				}
			}
		}

		/// <summary>
		/// Tied to key building index 2. Its reward status uses the same CharacterBtn widget name
		/// as the tropical cocktail collectible.
		/// </summary>
		private class ChristmasTreeContestAHat : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			private const int AppearsAfterRewards = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName() => "ChristmasTreeContestCollectible4";

			public override string GetIconTexturePath()
			{
				return GameContent.Levels.ChristmasTreeContest.Data.StoryAni.SO4.Path;
			}

			protected override string GetInitialString()
			{
				return "[21163]ChristmasTreeContest: Sheng dan lao ren asks for A hat at level 31";
			}

			protected override string GetGoalString()
			{
				return "[21164]ChristmasTreeContest: Collect all A hat";
			}

			public ChristmasTreeContestAHat(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, AppearsAfterRewards)
			{
				if (status == Status.Reward)
				{
					Root["CharacterBtn"].AsWidget.AttachSimpleAnimationBlender();
				}
			}
		}

		/// <summary>
		/// Tied to key building index 3, with the same CharacterBtn handling in reward status.
		/// </summary>
		private class ChristmasTreeContestTheFrostStaff : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 3;
			private const int AppearsAfterRewards = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level41-Collectible";
			}

			public override string GetDialogMarkerName() => "ChristmasTreeContestCollectible5";

			public override string GetIconTexturePath()
			{
				return GameContent.Levels.ChristmasTreeContest.Data.StoryAni.SO5.Path;
			}

			protected override string GetInitialString()
			{
				return "[21165]ChristmasTreeContest: Ded Moroz asks for The frost staff at level 41";
			}

			protected override string GetGoalString()
			{
				return "[21166]ChristmasTreeContest: Collect all The frost staff";
			}

			public ChristmasTreeContestTheFrostStaff(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, AppearsAfterRewards)
			{
				if (status == Status.Reward)
				{
					Root["CharacterBtn"].AsWidget.AttachSimpleAnimationBlender();
				}
			}
		}

		/// <summary>
		/// The last collectible, tied to key building index 4. In reward status, the blender goes
		/// on the SantaClaus widget.
		/// </summary>
		private class ChristmasTreeContestAGlassOfMilk : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			private const int AppearsAfterRewards = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName() => "ChristmasTreeContestCollectible6";

			public override string GetIconTexturePath()
			{
				return GameContent.Levels.ChristmasTreeContest.Data.StoryAni.SO6.Path;
			}

			protected override string GetInitialString()
			{
				return "[21167]ChristmasTreeContest: Santa Claus asks for A glass of milk at level 51";
			}

			protected override string GetGoalString()
			{
				return "[21168]ChristmasTreeContest: Collect all A glass of milk";
			}

			public ChristmasTreeContestAGlassOfMilk(Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null, null, null, AppearsAfterRewards)
			{
				if (status == Status.Reward)
				{
					Root["SantaClaus"].AsWidget.AttachSimpleAnimationBlender();
				}
			}
		}
	}
}
