/*
 * Sets up an event city map with a fixed camera zoom and a limited horizontal scroll range. Static
 * tables hold the text keys and images for special offers and key buildings. CreateCollectibles
 * builds two collectibles, each bound to this map through its constructor. After base control
 * setup, both the sync and async paths set the camera scale to MapScaleMax. CalcScrollMinMax
 * widens the view by the border, trims both X limits, and caps the right limit until the first key
 * building is built.
 */
using Lime;
using Match.ScreensAndDialogs.GameplayState;
using System;
using System.Collections.Generic;
using Match.Widgets;
using Match.Sound;

namespace Match.ScreensAndDialogs.Map
{
	public class ComicCon : EventCityMap
	{
		public const string BuildingInfoTitle = "[14725]ComicCon Building Info Title";

		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig { Title = "[14743]ComicCon SO1 Title", Description = "[14744]ComicCon SO1 Desc", Character = "Fathercomicfans", CardName = "[14745]ComicCon SO1 Card", CardImage = "1" },
			new SoConfig { Title = "[14746]ComicCon SO2 Title", Description = "[14747]ComicCon SO2 Desc", Character = "Familyofcomicfans", CardName = "[14748]ComicCon SO2 Card", CardImage = "2" }
		};

		public static readonly KeyBuildingConfig[] KbConfigs = new[]
		{
			new KeyBuildingConfig {
				Name = 			"[14730]ComicCon: Gummy Drop Photo Booth",
				Description = 	"[14731]ComicCon: Gummy Drop Photo Booth Description",
				HelperMessage = "[14732]ComicCon: You can't unlock new levels until you've built the Gummy Drop Photo Booth",
				Image = 		"Game/Levels/ComicCon/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = 			"[14733]ComicCon: Gummy Drop Statue (3D model of Globe)",
				Description = 	"[14734]ComicCon: Gummy Drop Statue (3D model of Globe) Description",
				HelperMessage = "[14735]ComicCon: You can't unlock new levels until you've built the Gummy Drop Statue (3D model of Globe)",
				Image = 		"Game/Levels/ComicCon/Data/KeyBuildings/KB_02"
			}
		};

		/// <summary>
		/// Margin in map units applied on each side, so every use doubles it: twice in MapScaleMax
		/// and once more when enlarging viewSize.Y.
		/// </summary>
		int borderSize = 32;

		protected override bool EnableMasks()
		{
			return false;
		}
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point gets a position, with zero tangent weight; the end point keeps
			// its position and only its tangent angle is set to zero.
			startPoint.Position = new Vector2(-5, 0);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;

			endPoint.TangentAngle = 0;
		}

		// Special Offers -----------------------------------------

		#region Collectibles

		class ComicConBadges : ExtendedCollectible {
			/// <summary>
			/// Static, so the flag persists across map instances for the life of the process and
			/// feeds the base constructor's visibility argument on later maps.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "ComicConCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/ComicCon/Data/StoryAni/SO1";
			}
			protected override string GetInitialString()
			{
				return "[14739]ComicCon: Son and Mother comic fans asks for Badges at level 1";
			}
			protected override string GetGoalString()
			{
				return "[14740]ComicCon: Collect all Badges";
			}

			/// <summary>
			/// The second base argument is true once the city has any level data or this character
			/// was introduced earlier in the process.
			/// </summary>
			public ComicConBadges(Map owner) : base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.Hidden) {
					m.tasks.Add(IntroduceTask());
				} else if (status == Status.Done) {
					// A finished collectible immediately plays the "ShownDone" animation on the
					// nested character widget.
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}

			IEnumerator<object> IntroduceTask() {
				do {
					// Polls once per yielded 1f until the map is the top dialog and no camera
					// exists, so the introduction never interrupts another dialog or a camera.
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map began closing while waiting, the flag stays false and the intro is
				// skipped, so it can run again on a later map.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class ComicConPages : AfterBuildingCollectible {
			/// <summary>
			/// Index into the key building list passed to the base, here the first key building.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			public override string GetDialogMarkerName() {
				return "ComicConCollectible2";
			}
			public override string GetIconTexturePath()
			{
				return "Game/Levels/ComicCon/Data/StoryAni/SO2";
			}
			protected override string GetInitialString()
			{
				return "[14741]ComicCon: Comic Artist asks for Pages at level 11";
			}
			protected override string GetGoalString()
			{
				return "[14742]ComicCon: Collect all Pages";
			}

			public ComicConPages(Map owner) : base (owner, AppearsAfterKeyBuildingId)
			{
				if (status == Status.Done) {
					characterRoot["GemShardsCharacter"]["Char"].TryRunAnimation("ShownDone");
				}
			}
		}

		protected override void CreateCollectibles()
		{
			new ComicConBadges(this);
			new ComicConPages(this);
		}

		#endregion

		protected override void SetupControls()
		{
			base.SetupControls();
			if(camera != null) {
				camera.Scale = new Vector2(MapScaleMax, MapScaleMax);
			}
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base coroutine must finish first, because the camera is only checked and scaled
			// afterwards.
			yield return base.SetupControlsAsync();
            if (camera != null) {
                camera.Scale = new Vector2(MapScaleMax, MapScaleMax);
            }
        }

		public override float MapScaleMax {
			get {
				// Fits the map height minus both borders to the root height, e.g. Height 1024 and
				// root Y 480 give (1024 - 64) / 480 = 2.0.
				return (map.Height - borderSize * 2) / RealRootSize().Y;
			}
		}

		public override float MapScaleMin
		{
			get
			{
				// Portrait screens whose landscape aspect ratio exceeds 2 allow zooming out to
				// 0.8; all others stop at 1.5.
				if(The.Application.IsPortraitOrientation && The.Application.GetLandscapeAspectRatio() > 2f) {
					return 0.8f;
				}
				return 1.5f;
			}
		}

		protected override ScrollMode ScrollingMode
		{
			get { return ScrollMode.HorizontalMixed; }
		}

		protected override float MaxScrollOffset { get { return 50; } }

		protected override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			viewSize.Y += (borderSize * 2);
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);

			// Each X limit moves inward by MaxScrollOffset + borderSize = 82, e.g. min 0 and max
			// 6000 become 82 and 5918.
			min.X += MaxScrollOffset + borderSize;
			max.X -= MaxScrollOffset + borderSize;

			// Avoid seeing the area in front of the new road.
			float fixedMaxX = max.X;
			var keyBuildings = cityData.KeyBuildings;
            // Only while key building 0 is still unbuilt does the right limit get capped.
            if (keyBuildings.Count > 0 && !keyBuildings[0]) {
				fixedMaxX = 4962;
                if (fixedMaxX != max.X) {
                    // Half the view width is removed so the right screen edge, not the view
                    // centre, stops near the fixed coordinate.
                    fixedMaxX -= viewSize.X / 2;
                }
                // Example: view width 1000 and max.X 5918 give 4962 - 500 - 50 = 4412, which lies
                // in [min.X + 5, 5928] and is kept.
                max.X = Mathf.Clamp(fixedMaxX - MaxScrollOffset, min.X + 5, max.X + 10);
			}
		}
	}
}
