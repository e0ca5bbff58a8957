/*
 * Sets up the ComicCon event map with two key-building entries, two story-objective entries and
 * two collectibles. It also overrides camera settings so the map fills the view's height and
 * horizontal scrolling stays within limits. MapScaleMax and CalcScrollMinMax both account for a
 * 32-unit border on each edge. SetupControlsAsync applies MapScaleMax to the camera target after
 * the base setup finishes. While the first key building is unbuilt, CalcScrollMinMax pulls in the
 * right scroll limit.
 */
#nullable enable
using Lime;
using static Match.Camera;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class ComicCon : EventCityMap
	{

		public static readonly KeyBuildingConfig[] KbConfigs = [
			new () {
				Name = "[14730]ComicCon: Gummy Drop Photo Booth",
				Description = "[14731]ComicCon: Gummy Drop Photo Booth Description",
				HelperMessage = "[14732]ComicCon: You can't unlock new levels until you've built the Gummy Drop Photo Booth",
				Image = "Game/Levels/ComicCon/Data/KeyBuildings/KB_01"
			},
			new () {
				Name = "[14733]ComicCon: Gummy Drop Statue (3D model of Globe)",
				Description = "[14734]ComicCon: Gummy Drop Statue (3D model of Globe) Description",
				HelperMessage = "[14735]ComicCon: You can't unlock new levels until you've built the Gummy Drop Statue (3D model of Globe)",
				Image = "Game/Levels/ComicCon/Data/KeyBuildings/KB_02"
			}
		];

		public static readonly SoConfig[] SoConfigs = [
			new () {
				Title = "[14743]ComicCon SO1 Title",
				Description = "[14744]ComicCon SO1 Desc",
				Character = CollectibleCharactersNames.Fathercomicfans,
				CardName = "[14745]ComicCon SO1 Card",
				CardImage = "1"
			},
			new () {
				Title = "[14746]ComicCon SO2 Title",
				Description = "[14747]ComicCon SO2 Desc",
				Character = CollectibleCharactersNames.Familyofcomicfans,
				CardName = "[14748]ComicCon SO2 Card",
				CardImage = "2"
			}
		];
		/// <summary>
		/// The border is applied to both edges. MapScaleMax removes 64 from the map height, and
		/// CalcScrollMinMax adds 64 to the view height.
		/// </summary>
		private int borderSize = 32;
		
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2 (-5f, 0f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		protected override void CreateCollectibles ()
		{
			new ComicConBadges (this);
			new ComicConPages (this);
		}
		
		protected override IEnumerator<object> SetupControlsAsync ()
		{
			// The base setup runs first, so the scale set here replaces whatever it left. If there
			// is no target widget, the scale is not touched.
			yield return base.SetupControlsAsync ();

			if (Camera.CameraTargetWidget != null) {
				Camera.CameraTargetWidget.Scale = new Vector2 (MapScaleMax, MapScaleMax);
			}
		}

		/// <summary>
		/// Fits the map height, minus both borders, to the root height. For example, with
		/// map.Height 1600 and a root Y of 768, (1600 - 64) / 768 = 2.0.
		/// </summary>
		public override float MapScaleMax => (map.Height - borderSize * 2) / RealRootSize ().Y;

		/// <summary>
		/// Returns 0.8 only when the app is in portrait orientation and LandscapeAspectRatio
		/// exceeds 2; otherwise it returns 1.5.
		/// </summary>
		public override float MapScaleMin => The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 2 ? 0.8f : 1.5f;

		protected override Camera.ScrollMode DefaultScrollingMode => ScrollMode.HorizontalMixed;		

		public override float MaxScrollOffset => 50;

		/// <summary>
		/// The base limits are computed for a view 64 units taller. Both X limits are then pulled
		/// in by 82, which is MaxScrollOffset 50 plus the 32 border. viewSize is passed by value,
		/// so the height change stays local to this method.
		/// </summary>
		public override void CalcScrollMinMax (Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			viewSize.Y += borderSize * 2;
			base.CalcScrollMinMax (viewSize, out min, out max, addScrollArea);

			min.X += MaxScrollOffset + borderSize;
			max.X -= MaxScrollOffset + borderSize;
			float candidateX = max.X;
			List<bool> kbs = cityData.KeyBuildings;
			// This applies only when at least one key building exists and the first is unbuilt; an
			// empty list leaves max.X as set above. For a 1024-wide view: 4962 - 512 = 4450, then
			// 4450 - 50 = 4400, clamped between min.X + 5 and max.X + 10.
			if (kbs.Count > 0 && !kbs [0]) {
				candidateX = 4962;
				// Half the view width is subtracted only when 4962 differs from the current max.X.
				// If they are equal, the candidate stays at 4962.
				if (candidateX != max.X) {
					candidateX -= viewSize.X / 2;
				}
				max.X = Mathf.Clamp (candidateX - MaxScrollOffset, min.X + 5, max.X + 10);
			}
		}

		/// <summary>
		/// The second base argument is true when the city already has levels or the character was
		/// introduced earlier. The static flag here is separate from any same-named flag in another
		/// class.
		/// </summary>
		private class ComicConBadges : ExtendedCollectible
		{
			private static bool characterIntroduced = false;

			public ComicConBadges (Map owner) : base (
				owner: owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				0,
				default,
				default,
				metadata: default,
				itemsCount: 10,
				default,
				default)
			{
				if (status == Status.NotStarted) {
					m.Root.Tasks.Add (IntroduceTask);
				} else if (status == Status.Done) {
					// A finished quest gets no introduction. Instead it runs ShownDone on the Char
					// child of characterRoot's GemShardsCharacter widget.
					characterRoot ["GemShardsCharacter"] ["Char"].TryRunAnimation ("ShownDone");
				}
			}

			protected override string GetCharacterRootWidgetName () => "Level1-Collectible";

			public override string GetDialogMarkerName () => "ComicConCollectible1";

			public override string GetIconTexturePath () => "Game/Levels/ComicCon/Data/StoryAni/SO1";

			protected override string GetInitialString () => "[14739]ComicCon: Son and Mother comic fans asks for Badges at level 1";

			protected override string GetGoalString () => "[14740]ComicCon: Collect all Badges";
				
			/// <summary>
			/// The task yields 1f per check until the map is the top dialog and the camera has no
			/// target. If the map is closing by then, the flag stays false and no introduction is
			/// shown.
			/// </summary>
			private IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);

				if (!m.closing) {
					ComicCon.ComicConBadges.characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		/// <summary>
		/// Gated on key-building index 0 with 10 items. Unlike ComicConBadges, it queues no
		/// introduction task and reacts only to the Done status.
		/// </summary>
		private class ComicConPages : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			public ComicConPages (Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, default, 10, default, default)
			{
				if (status == Status.Done) {
					characterRoot ["GemShardsCharacter"] ["Char"].TryRunAnimation ("ShownDone");
				}
			}

			protected override string GetCharacterRootWidgetName () => "Level11-Collectible";

			public override string GetDialogMarkerName () => "ComicConCollectible2";

			public override string GetIconTexturePath () => "Game/Levels/ComicCon/Data/StoryAni/SO2";

			protected override string GetInitialString () => "[14741]ComicCon: Comic Artist asks for Pages at level 11";

			protected override string GetGoalString () => "[14742]ComicCon: Collect all Pages";
		}
	}
}
