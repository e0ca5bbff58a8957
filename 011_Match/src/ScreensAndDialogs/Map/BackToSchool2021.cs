/*
 * Runs the back-to-school event map. It caps horizontal scrolling at the first key building not
 * yet built, using the scrollThresholds table and the MaxScrollOffset margin. It creates one
 * introduction collectible and five collectibles bound to key buildings 0 to 4. CityCompletionTask
 * plays the finale under a locking frame, then opens the reward dialog, moves to the next town and
 * fires the end event, in that order.
 */
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{
	public partial class BackToSchool2021 : EventCityMap
	{
		protected override Camera.ScrollMode DefaultScrollingMode => Camera.ScrollMode.HorizontalMixed;
		/// <summary>
		/// The 200-unit margin trims both ends of the scroll range. It drops to 0 during key
		/// building animations, the first-time key building animation, camera flights or a tutorial
		/// scene, so those get the full range.
		/// </summary>
		public override float MaxScrollOffset => (kbBuildAnims > 0 || showingFirstTimeSeeKBAnimation || IsCameraFlyingToViewTarget || TutorialScene.Instance != null) ? 0 : 200;

		protected override bool ShouldCreateUnlockedGrid() => true;

		public override bool HTLSmallBubble => false;

		/// <summary>
		/// Screens with a landscape aspect ratio under 1.7 get a larger minimum scale: 2 in
		/// portrait and 2.7 in landscape, against 1.5 and 2 otherwise.
		/// </summary>
		public override float MapScaleMin {
			get {
				if (The.Application.LandscapeAspectRatio < 1.7f) {
					return The.Application.IsPortraitOrientation ? 2f : 2.7f;
				}
				return The.Application.IsPortraitOrientation ? 1.5f : 2f;
			}
		}

		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			// The margin is applied before the progress limit is worked out, so max.X below is
			// already trimmed.
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;
			// The last threshold is kept only when at least six key buildings exist and the first
			// six are all built.
			var val = scrollThresholds.Last();
			var buildings = cityData.KeyBuildings;
			for (int i = 0; i < scrollThresholds.Length; i++) {
				if (buildings.Count < i)
					break;
				// Takes the threshold at the first unbuilt index, or the index one past the end of
				// the list. For example, [true, true, false] and [true, true] both stop at i = 2
				// and give 15000, and an empty list gives 8000.
				if (i == buildings.Count || !buildings[i]) {
					val = scrollThresholds[i];
					break;
				}
			}
			if (The.Application.IsWindowExtraWide && !The.Application.IsPortraitOrientation) {
				val += 1300;
			}
			// Unless the limit equals the base maximum, it is pulled back by half the view width:
			// 15000 with a 2000-wide view becomes 14000.
			if (val != max.X) {
				val -= viewSize.X / 2f;
			}
			// The margin is then subtracted (14000 - 200 = 13800), and the result is clamped
			// between 5 above the minimum and 10 past the trimmed maximum.
			max.X = Mathf.Clamp(val - MaxScrollOffset, min.X + 5f, max.X + 10f);
		}

		/// <summary>
		/// One limit in map units per key building index. Index i applies while key building i is
		/// the first one left unbuilt.
		/// </summary>
		static readonly float[] scrollThresholds = {
			8000,
			11700,
			15000,
			18300,
			21500,
			27500,
		};

		/// <summary>
		/// Its base flag is true once the city has any levels or the character was already
		/// introduced. The flag is static, so it outlives this map instance.
		/// </summary>
		class BackToSchool2021Whistle : ExtendedCollectible
		{
			static bool characterIntroduced = false;

			public BackToSchool2021Whistle(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced,
					0,
					null,
					null,
					GetCollectibleMetadataConfigs(owner.City)["BackToSchool2021Whistle"])
			{
				// InProgress queues the introduction task. Reward attaches an animation blender to
				// Char if that widget exists. Done jumps the character straight to ShownDone.
				if (status == Status.InProgress) {
					m.Root.Tasks.Add(IntroduceTask());
				} else if (status == Status.Reward) {
					Widget bubble;
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				} else if (status == Status.Done) {
					var bubble = characterRoot["GemShardsCharacter"]["Char"];
					bubble.TryRunAnimation("ShownDone");
				}
			}

			/// <summary>
			/// Checks about once a second and goes on only when the map is the top dialog and the
			/// camera has no target widget. If the map has started closing by then, the
			/// introduction is skipped.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Bound to key building 0. The next four classes repeat this Reward and Done handling for
		/// key buildings 1 to 4.
		/// </summary>
		class BackToSchool2021BowTie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public BackToSchool2021BowTie(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BackToSchool2021BowTie"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				} else if (status == Status.Done) {
					var character = characterRoot["GemShardsCharacter"]["Char"];
					character.TryRunAnimation("ShownDone");
				}
			}
		}

		class BackToSchool2021Glasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public BackToSchool2021Glasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BackToSchool2021Glasses"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				} else if (status == Status.Done) {
					var character = characterRoot["GemShardsCharacter"]["Char"];
					character.TryRunAnimation("ShownDone");
				}
			}
		}

		class BackToSchool2021NurseHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public BackToSchool2021NurseHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BackToSchool2021NurseHat"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				} else if (status == Status.Done) {
					var character = characterRoot["GemShardsCharacter"]["Char"];
					character.TryRunAnimation("ShownDone");
				}
			}
		}

		class BackToSchool2021Spatula : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;

			public BackToSchool2021Spatula(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BackToSchool2021Spatula"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				} else if (status == Status.Done) {
					var character = characterRoot["GemShardsCharacter"]["Char"];
					character.TryRunAnimation("ShownDone");
				}
			}
		}

		class BackToSchool2021Ruler : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public BackToSchool2021Ruler(Map owner)
				: base(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BackToSchool2021Ruler"])
			{
				Widget bubble;
				if (status == Status.Reward) {
					if (Root.TryFind("Char", out bubble)) {
						Toolbox.AttachSimpleAnimationBlender(bubble, 7);
					}
				} else if (status == Status.Done) {
					var character = characterRoot["GemShardsCharacter"]["Char"];
					character.TryRunAnimation("ShownDone");
				}
			}
		}

		protected override void CreateCollectibles()
		{
			new BackToSchool2021Whistle(this);
			new BackToSchool2021BowTie(this);
			new BackToSchool2021Glasses(this);
			new BackToSchool2021NurseHat(this);
			new BackToSchool2021Spatula(this);
			new BackToSchool2021Ruler(this);
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			// The lock covers only the camera flight and the finale. It is released before the
			// reward dialog opens.
			using (new LockingFrame(Root, RootLayer, nameof(CityCompletionTask))) {
				var common = map["Common"];
				var cameraTarget = common["CameraTarget"];
				// Zoom is the mean of the target's X and Y scale, so (1.2, 1.4) gives 1.3.
				var zoom_factor = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;
				ZoomAndFlyTo(cameraTarget, zoom_factor);
				// The camera is pinned to the target only after the flight ends and the view scale
				// is within 0.000001 of the target scale.
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget || 
				Mathf.Abs(Camera.TargetViewScale - Camera.ViewScale) > 0.000001f);
				Camera.CameraTargetWidget = cameraTarget;
				// Bullets and the three widgets are removed when Common's default animation hits
				// the HideWidgets marker, not before the finale starts.
				common.DefaultAnimation.Markers["HideWidgets"].CustomAction = () => 		
				{
					BulletsController.HideAllBullets();
					map["Level1-Collectible"].Unlink();
					map["SecondGoal_5"].Unlink();
					map["SecondGoal_18"].Unlink();
				};
				common.RunAnimation("Finale");
				yield return common;
			}
			yield return RewardCompletionTask(
				"[22933]Thanks for helping the teachers get ready for the school year! Tap the gift to see your reward!",
				GiftBoxType.Tier0
			);
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}

		protected override bool SetupArrival()
		{
			if (base.SetupArrival()) {
				var arrival = Root.TryFind<Widget>(ArrivalAnimationName);
				if (arrival != null) {
					// The handler clears itself first, so repeated taps start CloseBubble only
					// once.
					arrival["BubbleXRed"].Clicked = () =>									
					{
						arrival["BubbleXRed"].Clicked = null;
						arrival.RunAnimation("CloseBubble");
					};
				}
				return true;
			}
			return false;
		}

		protected override Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime, bool freeKBWithGift)
		{
			// Hides the label and particle emitter that sit beside the base build button in its
			// parent.
			var w = base.SetupKeyBuilding_CreateBuildButton(id, buildAnim, position, seeFirstTime, freeKBWithGift);
			w.ParentWidget["RichText"].Visible = false;
			w.ParentWidget["ParticleEmitter7"].Visible = false;
			return w;
		}

		protected override void Update(float delta)
		{
			base.Update(delta);
			// Switches the key building text off on every frame another dialog is on top. Nothing
			// here switches it back on.
			if (!IsTopDialog()) {
				shouldShowKBText = false;
			}
		}
	}
}
