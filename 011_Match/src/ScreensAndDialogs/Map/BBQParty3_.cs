/*
 * Configures one event city map. It sets the start of the arrival path and halves the maximum zoom
 * on wide landscape screens. It also narrows horizontal scrolling so the camera stops at the first
 * unbuilt of the first three key buildings. After the base control setup, it starts a cloud
 * animation and a per-frame task that ties the parallax animation's time to the camera's
 * horizontal position. CreateCollectibles builds four nested collectibles: one introduced through
 * a delayed intro task, and three tied to key-building indices 0, 1 and 2. Static SoConfigs and
 * KbConfigs hold four text and image entries each.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class BBQParty3_ : EventCityMap
	{
		/// <summary>
		/// Only the start point is moved; the end point keeps its position, and both tangents get
		/// angle 0, the start with weight 0 too.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-6.6f, 0.6f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Half the base maximum only in landscape with an aspect ratio above 1.7: a 16:9 screen
		/// (about 1.78) is halved, while 4:3 (about 1.33) or any portrait screen keeps the base
		/// value.
		/// </summary>
		public override float MapScaleMax
		{
			get
			{
				float result;
				if (!The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 1.7f)
				{
					result = base.MapScaleMax * 0.5f;
				}
				else
				{
					result = base.MapScaleMax;
				}
				return result;
			}
		}

		protected override Match.Camera.ScrollMode DefaultScrollingMode
		{
			get
			{
				return Match.Camera.ScrollMode.HorizontalMixed;
			}
		}

		public override float MaxScrollOffset
		{
			get
			{
				return 200f;
			}
		}

		public override string ArrivalAnimationName
		{
			get
			{
				return "MapParallax/ArrivalAni";
			}
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += this.MaxScrollOffset;
			max.X -= this.MaxScrollOffset;
			float maxX = max.X;
			List<bool> keyBuildings = this.cityData.KeyBuildings;
			// Checks run from index 2 down to 0 and each match overwrites maxX, so the lowest
			// unbuilt index sets the cap: flags [true, false, false] give 9306, then 6774, and
			// index 0 leaves 6774. Empty or all-true flags leave maxX equal to max.X.
			if (keyBuildings.Count > 2 && !keyBuildings[2])
			{
				maxX = 9306f;
			}
			if (keyBuildings.Count > 1 && !keyBuildings[1])
			{
				maxX = 6774f;
			}
			if (keyBuildings.Count > 0 && !keyBuildings[0])
			{
				maxX = 4962f;
			}
			// Only a capped edge is pulled back by half the view width; a 1000-wide view turns
			// 6774 into 6274.
			if (maxX != max.X)
			{
				maxX -= viewSize.X / 2f;
			}
			// The clamp keeps the right edge at least 5 past the left one, so the range cannot
			// invert, and at most 10 past the inset base edge; in the example 6274 - 200 = 6074 is
			// tested against those bounds.
			max.X = Mathf.Clamp(maxX - this.MaxScrollOffset, min.X + 5f, max.X + 10f);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Yielding the base enumerator lets the base setup finish before the MapParallax
			// widgets are looked up below.
			yield return base.SetupControlsAsync();
			((Widget)this.Root["MapParallax/CloudsGroup"]).RunAnimation("Start", null);
			this.Root.Tasks.Add(this.ParallaxUpdateTask("MapParallax"), null);
			yield break;
		}

		protected override void CreateCollectibles()
		{
			new BBQParty3_.BBQParty3_Fribees(this);
			new BBQParty3_.BBQParty3_EarsOfCorn(this);
			new BBQParty3_.BBQParty3_Hamburgers(this);
			new BBQParty3_.BBQParty3_Cups(this);
		}

		/// <summary>
		/// Scrubs the parallax animation rather than playing it: each frame the time is set between
		/// the Start and End markers in proportion to camera X over map width, so X 2500 on a
		/// 10000-wide map puts it a quarter of the way. Runs until the map closes, one update per
		/// yielded frame.
		/// </summary>
		private IEnumerator<object> ParallaxUpdateTask(string name)
		{
			Widget widget = this.Root[name];
			double minTime = widget.DefaultAnimation.Markers["Start"].Time;
			double maxTime = widget.DefaultAnimation.Markers["End"].Time;
			while (!this.IsClosed)
			{
				float frac = this.Camera.ViewPos.X / (float)this.map.Width;
				widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * (double)frac;
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// Four entries; each GoalText keeps a {0} placeholder for a number supplied when the text
		/// is formatted.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				Title = "[14218]BBQParty3_ SO1 Title",
				Description = "[14222]BBQParty3_ SO1 Desc",
				Character = "BBQParty3_ADadAndHisSon",
				CardName = "[14214]BBQParty3_ SO1 Card",
				CardImage = "9",
				GoalText = "[14226]BBQParty3_: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[14219]BBQParty3_ SO2 Title",
				Description = "[14223]BBQParty3_ SO2 Desc",
				Character = "BBQParty3_AKidWithADog",
				CardName = "[14215]BBQParty3_ SO2 Card",
				CardImage = "16",
				GoalText = "[14227]BBQParty3_: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[14220]BBQParty3_ SO3 Title",
				Description = "[14224]BBQParty3_ SO3 Desc",
				Character = "BBQParty3_YoungCouple",
				CardName = "[14216]BBQParty3_ SO3 Card",
				CardImage = "28",
				GoalText = "[14228]BBQParty3_: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[14221]BBQParty3_ SO4 Title",
				Description = "[14225]BBQParty3_ SO4 Desc",
				Character = "BBQParty3_OlderManBarbecuing",
				CardName = "[14217]BBQParty3_ SO4 Card",
				CardImage = "34",
				GoalText = "[14229]BBQParty3_: Drop {0} SO4"
			}
		};

		/// <summary>
		/// Four key-building entries; CalcScrollMinMax reads the city's KeyBuildings flags at
		/// indices 0 to 2, not this array.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig
			{
				Name = "[14206]BBQParty3_: Barbecue pit",
				Description = "[14210]BBQParty3_: Barbecue pit Description",
				HelperMessage = "[14183]BBQParty3_: You can't unlock new levels until you've built the Barbecue pit",
				Image = "Game/Levels/BBQParty3_/Data/KeyBuildings/Barbecue_Pit"
			},
			new KeyBuildingConfig
			{
				Name = "[14207]BBQParty3_: Picnic Table",
				Description = "[14211]BBQParty3_: Picnic Table Description",
				HelperMessage = "[14184]BBQParty3_: You can't unlock new levels until you've built the Picnic Table",
				Image = "Game/Levels/BBQParty3_/Data/KeyBuildings/Picnic_Table"
			},
			new KeyBuildingConfig
			{
				Name = "[14208]BBQParty3_: Sand Castle",
				Description = "[14212]BBQParty3_: Sand Castle Description",
				HelperMessage = "[14185]BBQParty3_: You can't unlock new levels until you've built the Sand Castle",
				Image = "Game/Levels/BBQParty3_/Data/KeyBuildings/Sand_Castle"
			},
			new KeyBuildingConfig
			{
				Name = "[14209]BBQParty3_: Playground with swing sets",
				Description = "[14213]BBQParty3_: Playground with swing sets Description",
				HelperMessage = "[14186]BBQParty3_: You can't unlock new levels until you've built the Playground with swing sets",
				Image = "Game/Levels/BBQParty3_/Data/KeyBuildings/Playground"
			}
		};

		/// <summary>
		/// Not tied to a key building; it is introduced once through IntroduceTask instead.
		/// </summary>
		private class BBQParty3_Fribees : Match.ScreensAndDialogs.Map.Map.ExtendedCollectible
		{
			/// <summary>
			/// The base flag is true when the city has any level entry or an intro has already run
			/// in this process, since characterIntroduced is static. Only a Pending collectible
			/// schedules the intro.
			/// </summary>
			public BBQParty3_Fribees(Match.ScreensAndDialogs.Map.Map owner) : base(owner, owner.cityData.Levels.Count > 0 || BBQParty3_.BBQParty3_Fribees.characterIntroduced, 0, null, null, null, 10, false, null)
			{
				if (this.status == Match.ScreensAndDialogs.Map.Map.BasicCollectible.Status.Pending)
				{
					this.m.Root.Tasks.Add(new Func<IEnumerator<object>>(this.IntroduceTask), null);
				}
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQParty3_Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/BBQParty3_/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[14193]BBQParty3_: A kid with a dog asks for Fribees at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14194]BBQParty3_: Collect all Fribees";
			}

			/// <summary>
			/// The do-while yields 1f at least once and keeps waiting while the map is not the top
			/// dialog or the camera has a target widget.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!this.m.IsTopDialog() || this.m.Camera.CameraTargetWidget != null);
				// A closing map skips the intro and leaves the flag false, so a later instance can
				// schedule it again.
				if (!this.m.closing)
				{
					BBQParty3_.BBQParty3_Fribees.characterIntroduced = true;
					this.IntroduceCharacter();
				}
				yield break;
			}

			private static bool characterIntroduced;
		}

		/// <summary>
		/// Waits on key building 0; Hamburgers and Cups use 1 and 2, each passed to the base the
		/// same way.
		/// </summary>
		private class BBQParty3_EarsOfCorn : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public BBQParty3_EarsOfCorn(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 0, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQParty3_Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/BBQParty3_/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[14195]BBQParty3_: Young Couple asks for Ears of Corn at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14196]BBQParty3_: Collect all Ears of Corn";
			}
		}

		private class BBQParty3_Hamburgers : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			public BBQParty3_Hamburgers(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 1, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQParty3_Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/BBQParty3_/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[14197]BBQParty3_: Older Man Barbecuing asks for Hamburgers at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14198]BBQParty3_: Collect all Hamburgers";
			}
		}

		private class BBQParty3_Cups : Match.ScreensAndDialogs.Map.Map.AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			public BBQParty3_Cups(Match.ScreensAndDialogs.Map.Map owner) : base(owner, 2, null, null, null, 10, false, null)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQParty3_Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/BBQParty3_/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[14199]BBQParty3_: Dad and His Son asks for Cups at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14200]BBQParty3_: Collect all Cups";
			}
		}
	}
}
