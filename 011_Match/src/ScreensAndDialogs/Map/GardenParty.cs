/*
 * Configures the Garden Party event map. It fixes where the arrival spline starts and starts a
 * carousel animation when the base reports key building id 3. It also creates four collectibles
 * when the base asks for them. The first collectible has no key-building gate and can queue a
 * character introduction on the map root. The other three are tied to key buildings 0, 1 and 2.
 * When one of those three gives its reward, it queues a task that locks camera dragging, flies the
 * camera to that building's upgrade widget and plays Show. When the reward was already collected,
 * the constructor plays Shown instead.
 */
using Lime;
using System.Collections.Generic;
using Yuzu;
using Match;

namespace Match.ScreensAndDialogs.Map
{
	public class GardenParty : EventCityMap
	{
		/// <summary>
		/// Only the start point is moved; the end point keeps the position it was given and only
		/// its tangent angle is set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-3.0f, 4.5f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		protected override void CreateCollectibles()
		{
			// The objects are not stored here; each is handed this map as its owner.
			new GardenPartyTeaCakes(this);
			new GardenPartyBows(this);
			new GardenPartyPartyGoer(this);
			new GardenPartyStringsOfLights(this);
		}

		protected override void HandleBuiltKBInitialization(int id, Widget widget)
		{
			// Base handling runs first for every id, and only id 3 also starts the carousel.
			base.HandleBuiltKBInitialization(id, widget);
			if (id == 3)
				widget["CarouselAni"].RunAnimation("Start");
		}

		#region Garden Party Collectibles

		class GardenPartyTeaCakes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one flag is shared by every instance of this class and stays set when the
			/// map is closed and opened again in the same process.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "GardenPartyCollectible1";

			protected override string GetInitialString() => "[13848]GardenParty: Young woman asks for tea cakes at level 1";

			protected override string GetGoalString() => "[13849]GardenParty: Collect all tea cakes";

			/// <summary>
			/// The base receives true when the city has any level data or the character was
			/// introduced earlier; e.g. Levels.Count 0 with the flag false passes false.
			/// </summary>
			public GardenPartyTeaCakes(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.CanIntroduce)
					m.Root.Tasks.Add(IntroduceTask());
			}

			IEnumerator<object> IntroduceTask()
			{
				// Polls with a 1.0f yield until this map is the top dialog and the camera has no
				// target widget, so the introduction waits out other dialogs and camera moves.
				do
					yield return 1.0f;
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map started closing during the wait, the flag stays false and the
				// introduction is left for a later visit.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class GardenPartyBows : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "GardenPartyCollectible2";

			protected override string GetInitialString() => "[13850]GardenParty: Kid asks for bows at level 11";

			protected override string GetGoalString() => "[13851]GardenParty: Collect all bows";

			public GardenPartyBows(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				// With the reward already collected, the upgrade widget jumps straight to its
				// Shown state instead of replaying Show.
				if(IsRewardCollected())
					map["KB_1_Upgrade"].RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				// The sequence runs as a root task, so GiveReward returns at once.
				m.Root.Tasks.Add(StartUpgrade());
			}

			IEnumerator<object> StartUpgrade()
			{
				// The finally block unlocks dragging even if the iterator throws or is disposed
				// mid-way, so the camera cannot stay locked.
				m.Camera.LockDragging();
				try {
					yield return 2;
					var ani = map["KB_1_Upgrade"];
					m.ZoomAndFlyTo(ani);
					// Show starts only after the camera has stopped flying to its view target.
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally {
					m.Camera.UnlockDragging();
				}
			}
		}

		class GardenPartyPartyGoer : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "GardenPartyCollectible3";

			protected override string GetInitialString() => "[13852]GardenParty: Older woman asks for party goer at level 21";

			protected override string GetGoalString() => "[13853]GardenParty: Collect all party goer";

			public GardenPartyPartyGoer(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				// Same pattern as the bows, with key building 1 driving KB_2_Upgrade.
				if(IsRewardCollected())
					map["KB_2_Upgrade"].RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade());
			}

			IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try {
					yield return 2;
					var ani = map["KB_2_Upgrade"];
					m.ZoomAndFlyTo(ani);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally {
					m.Camera.UnlockDragging();
				}
			}
		}

		class GardenPartyStringsOfLights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "GardenPartyCollectible4";

			protected override string GetInitialString() => "[13854]GardenParty: Young man asks for strings of lights at level 31";

			protected override string GetGoalString() => "[13855]GardenParty: Collect all strings of lights";

			public GardenPartyStringsOfLights(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
				// Widget numbers run one above the key building id, so id 2 uses KB_3_Upgrade.
				if(IsRewardCollected())
					map["KB_3_Upgrade"].RunAnimation("Shown");
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.Root.Tasks.Add(StartUpgrade());
			}

			IEnumerator<object> StartUpgrade()
			{
				m.Camera.LockDragging();
				try {
					yield return 2;
					var ani = map["KB_3_Upgrade"];
					m.ZoomAndFlyTo(ani);
					while (m.IsCameraFlyingToViewTarget)
						yield return 0;
					ani.RunAnimation("Show");
				}
				finally {
					m.Camera.UnlockDragging();
				}
			}
		}

		#endregion
	}
}
