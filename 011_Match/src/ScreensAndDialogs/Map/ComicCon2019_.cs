/*
 * Sets up a two-character event map: text and image settings for its story characters and key
 * buildings, a fixed arrival path, two collectibles, and custom zoom and scroll limits. The scroll
 * limits apply a fixed 32-unit border. SetupControlsAsync runs the base setup first and then zooms
 * the camera target to MapScaleMax. CalcScrollMinMax narrows the horizontal range by that border
 * plus MaxScrollOffset. While the first key-building entry tests false, it also caps the right
 * edge near a fixed x position. Each collectible registers itself with this map when constructed
 * in CreateCollectibles.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class ComicCon2019_ : EventCityMap
	{
		public static readonly SoConfig[] SoConfigs = new[]
			{
				new SoConfig
				{
					Title = "[14743]ComicCon SO1 Title",
					Description = "[14744]ComicCon SO1 Desc",
					Character = "Fathercomicfans",
					CardName = "[14745]ComicCon SO1 Card",
					CardImage = "1"
				},
				new SoConfig
				{
					Title = "[14746]ComicCon SO2 Title",
					Description = "[14747]ComicCon SO2 Desc",
					Character = "Familyofcomicfans",
					CardName = "[14748]ComicCon SO2 Card",
					CardImage = "2"
				}
			};

		public static readonly KeyBuildingConfig[] KbConfigs = new[]
			{
				new KeyBuildingConfig
				{
					Name = "[14730]ComicCon: Gummy Drop Photo Booth",
					Description = "[14731]ComicCon: Gummy Drop Photo Booth Description",
					HelperMessage = "[14732]ComicCon: You can't unlock new levels until you've built the Gummy Drop Photo Booth",
					Image = "Game/Levels/ComicCon2019_/Data/KeyBuildings/KB_01"
				},
				new KeyBuildingConfig
				{
					Name = "[14733]ComicCon: Gummy Drop Statue (3D model of Globe)",
					Description = "[14734]ComicCon: Gummy Drop Statue (3D model of Globe) Description",
					HelperMessage = "[14735]ComicCon: You can't unlock new levels until you've built the Gummy Drop Statue (3D model of Globe)",
					Image = "Game/Levels/ComicCon2019_/Data/KeyBuildings/KB_02"
				}
			};

		/// <summary>
		/// Border in map units, trimmed from the map's height in MapScaleMax and from each
		/// horizontal scroll edge in CalcScrollMinMax.
		/// </summary>
		private int borderSize = 32;

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival path starts at (-5, 0) with zero tangent weight, so it leaves with no
			// directional pull.
			startPoint.Position = new Vector2(-5.0f, 0.0f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		protected override void CreateCollectibles()
		{
			new ComicCon2019_Badges(this);
			new ComicCon2019_Pages(this);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base coroutine finishes before the zoom below is applied.
			yield return base.SetupControlsAsync();
			if (Camera.CameraTargetWidget != null) {
				Camera.CameraTargetWidget.Scale = new Vector2(MapScaleMax, MapScaleMax);
			}
		}

		public override float MapScaleMax
		{
			// Divides the map height less both borders by the root height. For example, a height
			// of 1088 and a root height of 768 give 1024 / 768 ≈ 1.33.
			get { return (map.Height - borderSize * 2) / RealRootSize().Y; }
		}

		public override float MapScaleMin
		{
			get
			{
				// Tall portrait screens whose landscape aspect ratio is above 2.0 get 0.8. All
				// other screens get 1.5.
				if (The.Application.IsPortraitOrientation &&
				    The.Application.LandscapeAspectRatio > 2.0f) {
					return 0.8f;
				}
				return 1.5f;
			}
		}

		protected override Match.Camera.ScrollMode DefaultScrollingMode
		{
			get { return Match.Camera.ScrollMode.HorizontalMixed; }
		}

		public override float MaxScrollOffset
		{
			get
			{
				return 50f;
			}
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			// Makes the base class compute vertical limits as if the view were 64 units taller.
			viewSize.Y += borderSize * 2;
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			// Each side loses 50 + 32 = 82 units of horizontal scroll.
			min.X += MaxScrollOffset + borderSize;
			max.X -= MaxScrollOffset + borderSize;
			var max2x = max.X;
			var bs = cityData.KeyBuildings;
			// Only while the first key-building entry tests false, the right limit is moved to a
			// fixed x position. For example, with 4962 and a view 1024 wide, 4962 - 512 - 50 =
			// 4400.
			if (bs.Count > 0 && !bs[0]) {
				max2x = 4962;
				if (max2x != max.X) {
					max2x -= viewSize.X / 2;
				}
				// The clamp keeps the result between 5 above the left limit and 10 past the
				// already-trimmed right limit.
				max.X = Mathf.Clamp(max2x - MaxScrollOffset, min.X + 5, max.X + 10);
			}
		}

		private class ComicCon2019_Badges : ExtendedCollectible
		{
			/// <summary>
			/// Static, so the flag outlives this instance and is shared by every map built from
			/// this class in the same run.
			/// </summary>
			static private bool characterIntroduced; 

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "ComicCon2019_Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/ComicCon2019_/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[14739]ComicCon2019_: Son and Mother comic fans asks for Badges at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14740]ComicCon2019_: Collect all Badges";
			}

			/// <summary>
			/// The second base argument is true once the city has any level data or the character
			/// has already been introduced.
			/// </summary>
			public ComicCon2019_Badges(Map owner) :
				base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0, null, null, null, 10, false)
			{
				// A fresh collectible schedules its introduction on the map's task list. A
				// finished one plays the character's ShownDone animation instead.
				if (status == Status.NotStarted) {
					m.Root.Tasks.Add(IntroduceTask);
				} else if (status == Status.Done) {
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Polls once per 1f yield until this map is the top dialog and no camera target
				// widget is set.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map started closing while waiting, the character is not introduced and
				// the flag stays unset.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class ComicCon2019_Pages : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index 0 is the one this collectible waits on.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "ComicCon2019_Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/ComicCon2019_/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[14741]ComicCon2019_: Comic Artist asks for Pages at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14742]ComicCon2019_: Collect all Pages";
			}

			public ComicCon2019_Pages(Map owner) :
				base(owner, AppearsAfterKeyBuildingId,
					null, null, null, 10)
			{
				// Only the finished state needs handling here; visibility before then is left to
				// the base class with key building 0.
				if (status == Status.Done) {
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}
		}
	}
}
