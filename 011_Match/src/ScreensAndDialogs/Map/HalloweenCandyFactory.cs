/*
 * Sets up one event city map: fixed tables of six story objectives, six key buildings and six
 * scroll limits, plus overrides of the base map's camera, scale and animation hooks. The scroll
 * range grows as key buildings are built, because CalcScrollMinMax reads cityData.KeyBuildings and
 * stops the right edge at the threshold of the first unbuilt one. SetupControlsAsync starts a
 * per-frame task that ties a parallax layer's animation time to the camera's horizontal position.
 * CreateCollectibles builds the six story collectibles that are nested classes of this same
 * partial class.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public partial class HalloweenCandyFactory : EventCityMap
	{
		/// <summary>
		/// Right-edge scroll limits in map units, one per key building in KbConfigs order; the
		/// entry at the first unbuilt building's index caps scrolling, and the last one applies
		/// once all six are built.
		/// </summary>
		private static readonly float[] scrollThresholds = new float[] { 8000f, 11700f, 15000f, 19000f, 21800f, 27500f };

		public static readonly SoConfig[] SoConfigs = new SoConfig[6]
		{
			new SoConfig
			{
				Title = "[20817]HalloweenCandyFactory SO1 Title",
				Description = "[20818]HalloweenCandyFactory SO1 Desc",
				Character = "Jack",
				CardName = "[20819]HalloweenCandyFactory SO1 Card",
				CardImage = "3",
				GoalText = "[20820]HalloweenCandyFactory: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[20821]HalloweenCandyFactory SO2 Title",
				Description = "[20822]HalloweenCandyFactory SO2 Desc",
				Character = "Mummy",
				CardName = "[20823]HalloweenCandyFactory SO2 Card",
				CardImage = "15",
				GoalText = "[20824]HalloweenCandyFactory: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[20825]HalloweenCandyFactory SO3 Title",
				Description = "[20826]HalloweenCandyFactory SO3 Desc",
				Character = "Werewolf",
				CardName = "[20827]HalloweenCandyFactory SO3 Card",
				CardImage = "27",
				GoalText = "[20828]HalloweenCandyFactory: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[20829]HalloweenCandyFactory SO4 Title",
				Description = "[20830]HalloweenCandyFactory SO4 Desc",
				Character = "Witch",
				CardName = "[20831]HalloweenCandyFactory SO4 Card",
				CardImage = "33",
				GoalText = "[20832]HalloweenCandyFactory: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[20833]HalloweenCandyFactory SO5 Title",
				Description = "[20834]HalloweenCandyFactory SO5 Desc",
				Character = "Salamander",
				CardName = "[20835]HalloweenCandyFactory SO5 Card",
				CardImage = "45",
				GoalText = "[20836]HalloweenCandyFactory: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[20837]HalloweenCandyFactory SO6 Title",
				Description = "[20838]HalloweenCandyFactory SO6 Desc",
				Character = "Vampire",
				CardName = "[20839]HalloweenCandyFactory SO6 Card",
				CardImage = "55",
				GoalText = "[20840]HalloweenCandyFactory: Drop {0} SO6"
			}
		};

		/// <summary>
		/// Order matches scrollThresholds and the zero-based buildingId handled in
		/// AnimateMapAfterKeyBuildingBuilt.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[6]
		{
			new KeyBuildingConfig
			{
				Name = "[20799]HalloweenCandyFactory: Candy Apple department",
				Description = "[20800]HalloweenCandyFactory: Candy Apple department Description",
				HelperMessage = "[20801]HalloweenCandyFactory: You can't unlock new levels until you've built the Candy Apple department",
				Image = "Game/Levels/HalloweenCandyFactory/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[20802]HalloweenCandyFactory: Marshmallow department",
				Description = "[20803]HalloweenCandyFactory: Marshmallow department Description",
				HelperMessage = "[20804]HalloweenCandyFactory: You can't unlock new levels until you've built the Marshmallow department",
				Image = "Game/Levels/HalloweenCandyFactory/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[20805]HalloweenCandyFactory: Candy Corn department",
				Description = "[20806]HalloweenCandyFactory: Candy Corn department Description",
				HelperMessage = "[20807]HalloweenCandyFactory: You can't unlock new levels until you've built the Candy Corn department",
				Image = "Game/Levels/HalloweenCandyFactory/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[20808]HalloweenCandyFactory: Soda department",
				Description = "[20809]HalloweenCandyFactory: Soda department Description",
				HelperMessage = "[20810]HalloweenCandyFactory: You can't unlock new levels until you've built the Soda department",
				Image = "Game/Levels/HalloweenCandyFactory/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig
			{
				Name = "[20811]HalloweenCandyFactory: Cookie department",
				Description = "[20812]HalloweenCandyFactory: Cookie department Description",
				HelperMessage = "[20813]HalloweenCandyFactory: You can't unlock new levels until you've built the Cookie department",
				Image = "Game/Levels/HalloweenCandyFactory/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig
			{
				Name = "[20814]HalloweenCandyFactory: The office of the Director",
				Description = "[20815]HalloweenCandyFactory: The office of the Director Description",
				HelperMessage = "[20816]HalloweenCandyFactory: You can't unlock new levels until you've built the The office of the Director",
				Image = "Game/Levels/HalloweenCandyFactory/Data/KeyBuildings/KB_06"
			}
		};

		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;

		/// <summary>
		/// Margin trimmed from both ends of the horizontal scroll range: 200 while kbBuildAnims is
		/// zero or less, 0 while it is positive.
		/// </summary>
		public override float MaxScrollOffset => ((kbBuildAnims <= 0) ? 200 : 0);

		public override float MapScaleMin
		{
			get
			{
				// Below a 1.7 aspect ratio the minimum scale is 3.2 in landscape and 2.5 in
				// portrait; otherwise 2.7 and 1.7.
				if (The.Application.LandscapeAspectRatio < 1.7f)
				{
					if (!The.Application.IsPortraitOrientation)
					{
						return 3.2f;
					}
					return 2.5f;
				}
				if (!The.Application.IsPortraitOrientation)
				{
					return 2.7f;
				}
				return 1.7f;
			}
		}

		public override bool HTLSmallBubble => false;

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point gets a fixed position; the end point keeps its incoming
			// position and just has its tangent angle zeroed.
			startPoint.Position = new Vector2(-3.5f, -1.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		protected override void CreateCollectibles()
		{
			// No reference is kept to these objects, so everything each one sets up, such as the
			// sugar bag's intro task, happens in its constructor.
			new HalloweenCandyFactoryBagOfSugar(this);
			new HalloweenCandyFactoryCookbook(this);
			new HalloweenCandyFactoryCoal(this);
			new HalloweenCandyFactoryDrinkingStraw(this);
			new HalloweenCandyFactoryScepter(this);
			new HalloweenCandyFactoryScissors(this);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"), null);
			if (Root.TryFind<Widget>(ArrivalAnimationName) is Widget arrivalAnimation)
			{
				// The handler removes itself first, so another click while CloseBubble plays does
				// nothing.
				arrivalAnimation["BubbleXRed"].Clicked = delegate
				{
					arrivalAnimation["BubbleXRed"].Clicked = null;
					arrivalAnimation.RunAnimation("CloseBubble");
				};
			}
		}

		private IEnumerator<object> ParallaxUpdateTask(string name)
		{
			Widget widget = Root[name];
			double minTime = widget.DefaultAnimation.Markers["Start"].Time;
			double maxTime = widget.DefaultAnimation.Markers["End"].Time;
			widget["FrontLine"].RunAnimation("Idle");
			while (!IsClosed)
			{
				// Camera X as a fraction of map width picks the time between the Start and End
				// markers; ViewPos.X 5000 on a 20000-wide map gives 0.25, a quarter of the way
				// from Start to End.
				float ratio = base.Camera.ViewPos.X / map.Width;
				widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * ratio;
				yield return null;
			}
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;
			// Limit kept when every building is built: the last threshold, 27500.
			float maxX = Toolbox.Last(scrollThresholds);
			List<bool> keyBuildings = cityData.KeyBuildings;
			for (int i = 0; i < scrollThresholds.Length; i++)
			{
				if (keyBuildings.Count < i)
				{
					break;
				}
				// The first index that is unbuilt, or equals the list's length, picks the limit;
				// KeyBuildings [true, true, false] stops at 2 with maxX 15000, and an empty list
				// gives 8000.
				if (i == keyBuildings.Count || !keyBuildings[i])
				{
					maxX = scrollThresholds[i];
					break;
				}
			}
			if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation)
			{
				maxX += 1300f;
			}
			// Unless the threshold equals the base maximum, half the view width comes off; with a
			// 2000-wide view 15000 becomes 14000, then 13800 after the offset below.
			if (maxX != max.X)
			{
				maxX -= viewSize.X / 2f;
			}
			// The clamp keeps max at least 5 past min and at most 10 past the base maximum, so a
			// low threshold cannot invert the range.
			max.X = Mathf.Clamp(maxX - MaxScrollOffset, min.X + 5f, max.X + 10f);
		}

		public override void OnLevelCompleted(LevelTrackerPayload payload)
		{
			base.OnLevelCompleted(payload);
			Button bullet = null;
			// With progressAdvancedBranch set, the bullet for the payload's level and sublevel is
			// used, otherwise the current one; with no bullet the camera stays put.
			bullet = ((progressAdvancedBranch != -1) ? GetBullet(payload.Level, payload.SubLevel) : CurrentBulletButton);
			if (bullet != null)
			{
				// Divisor for the upward shift of the focus point: 1.1 on 4:3 windows in either
				// orientation, else 1.5 in portrait and 1.1 in landscape.
				float scaleOffset = (The.Application.IsWindowSize4x3 ? 1.1f : (The.Application.IsPortraitOrientation ? 1.5f : 1.1f));
				// Scale is reset on the live camera, its target and the saved city data together
				// so the stored view matches the shown one.
				Camera.ViewScale = (Camera.TargetViewScale = (cityData.MapViewScale = MapScaleMin));
				Camera.ViewPos = cityData.MapViewPos = GetViewPosForPosition(bullet.CalcPositionInSpaceOf(map) - new Vector2(0f, RealRootSize().Y / scaleOffset));
			}
		}

		protected override IEnumerator<object> AnimateMapAfterKeyBuildingBuilt(int buildingId, Widget cityblockAnimation, Widget common, string animName)
		{
			// Widget names are one-based while buildingId is zero-based, so building 0 looks for
			// Building_1Ani; without that target the fly-to is skipped.
			if (Root.TryFind<Widget>($"Building_{buildingId + 1}Ani/AfterBuildCameraTarget") is Widget target)
			{
				FlyTo(target.CalcPositionInSpaceOf(map), 50f);
				yield return 1;
			}
			if (cityblockAnimation != null)
			{
				cityblockAnimation.RunAnimation("Ani");
				yield return cityblockAnimation;
			}
			// Runs after the city block animation has finished, and only when the map uses map
			// progress in place of city blocks.
			if (usingMapProgressInsteadOfCityBlocks)
			{
				common.RunAnimation(animName);
				yield return common;
			}
		}
	}
}
