/*
 * Configures an event-city map mostly through its camera. It halves the maximum map scale on wide
 * landscape screens and scrolls in HorizontalMixed mode. It narrows the horizontal scroll range by
 * a fixed offset and caps it further while any of the first three key buildings is unbuilt. After
 * the base control setup, it starts the clouds animation and runs a task that drives the parallax
 * animation's time from the camera's horizontal position. Four collectibles are built: one
 * introduced by a polling task and three gated on key-building ids 0, 1 and 2.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;

namespace Match.ScreensAndDialogs.Map
{
	public class BBQParty : EventCityMap
	{
		public override float MapScaleMax
		{
			get
			{
				// Example: in landscape with an aspect ratio of 1.78, which is above 1.7, a base
				// maximum of 2 becomes 1. In portrait, or at a ratio of 1.7 or below, the base
				// value is returned unchanged.
				if (!The.Application.IsPortraitOrientation && The.Application.LandscapeAspectRatio > 1.7f) {
					return base.MapScaleMax * 0.5f;
				}
				return base.MapScaleMax;
			}
		}

		protected override Camera.ScrollMode DefaultScrollingMode
		{
			get
			{
				return Camera.ScrollMode.HorizontalMixed;
			}
		}

		/// <summary>
		/// Used twice in CalcScrollMinMax: once when narrowing min and max, and again when
		/// subtracting from the capped maximum.
		/// </summary>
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
			// min.X rises by 200, and max.X falls by 200 before the cap is computed.
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X -= MaxScrollOffset;

			float maxScrollX = max.X;

			var keyBuildings = cityData.KeyBuildings;
			// The checks run from index 2 down to 0, so when several buildings are unbuilt, the
			// lowest index wins. For example, with 0 and 2 both unbuilt, the cap ends at 4962. The
			// Count guards prevent indexing past a shorter list.
			if (keyBuildings.Count > 2 && !keyBuildings[2]) {
				maxScrollX = 9306f;
			}
			if (keyBuildings.Count > 1 && !keyBuildings[1]) {
				maxScrollX = 6774f;
			}
			if (keyBuildings.Count > 0 && !keyBuildings[0]) {
				maxScrollX = 4962f;
			}
			// Half the view width is subtracted only from a capped value. For example, with
			// building 0 unbuilt and viewSize.X of 1000: 4962 − 500 = 4462, then 4462 − 200 = 4262
			// before clamping.
			if (maxScrollX != max.X) {
				maxScrollX -= viewSize.X / 2;
			}
			// With no cap, the result is the base max minus 400, because the offset is taken off
			// twice. The lower bound, min.X + 5, keeps the range from inverting. The upper bound
			// is 10 above the already-narrowed max.X.
			max.X = Mathf.Clamp(maxScrollX - MaxScrollOffset, min.X + 5, max.X + 10);
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-7f, 0.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The base setup is awaited first; only afterwards are the clouds group and the parallax
		/// widget looked up under Root.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			Root["MapParallax/CloudsGroup"].RunAnimation("Start");
			Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
		}

		/// <summary>
		/// Follows the same introduction pattern as other ExtendedCollectible subclasses. Its
		/// static flag belongs to this class alone.
		/// </summary>
		class BBQPartyFribees : ExtendedCollectible
		{
			static bool characterIntroduced;

			public BBQPartyFribees(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false)
			{
				if (status == CollectibleStatus.Absent) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQPartyCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[14193]BBQParty: A kid with a dog asks for Fribees at level 1";
			}

			protected override string GetGoalString()
			{
				return "[14194]BBQParty: Collect all Fribees";
			}
		}

		class BBQPartyEarsOfCorn : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			public BBQPartyEarsOfCorn(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQPartyCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[14195]BBQParty: Young Couple asks for Ears of Corn at level 11";
			}

			protected override string GetGoalString()
			{
				return "[14196]BBQParty: Collect all Ears of Corn";
			}
		}

		class BBQPartyHamburgers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public BBQPartyHamburgers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQPartyCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[14197]BBQParty: Older Man Barbecuing asks for Hamburgers at level 21";
			}

			protected override string GetGoalString()
			{
				return "[14198]BBQParty: Collect all Hamburgers";
			}
		}

		class BBQPartyCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public BBQPartyCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BBQPartyCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[14199]BBQParty: Dad and His Son asks for Cups at level 31";
			}

			protected override string GetGoalString()
			{
				return "[14200]BBQParty: Collect all Cups";
			}
		}

		/// <summary>
		/// Maps the ratio ViewPos.X / map.Width linearly between the times of the Start and End
		/// markers. For example, with markers at 0 and 10, ViewPos.X of 2500 and a width of 10000,
		/// the progress is 0.25 and the time is 2.5.
		/// </summary>
		IEnumerator<object> ParallaxUpdateTask(string name)
		{
			var widget = Root[name];
			double minTime = widget.DefaultAnimation.Markers["Start"].Time;
			double maxTime = widget.DefaultAnimation.Markers["End"].Time;
			// Runs once per update until IsClosed. Progress is not clamped, so a ViewPos.X outside
			// the range 0 to Width gives a time outside the two markers.
			while (!IsClosed) {
				var progress = Camera.ViewPos.X / map.Width;
				widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * progress;
				yield return null;
			}
		}

		/// <summary>
		/// The objects are not kept here. Only BBQPartyFribees can queue an introduction task.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BBQPartyFribees(this);
			new BBQPartyEarsOfCorn(this);
			new BBQPartyHamburgers(this);
			new BBQPartyCups(this);
		}
	}
}
