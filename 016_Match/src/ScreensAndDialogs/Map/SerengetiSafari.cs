/*
 * Sets up the Serengeti Safari event map with a zoom cap of 2, a fixed arrival spline start and
 * four collectibles. The first collectible is started through a delayed character introduction
 * that waits until the map is the top dialog and has no camera. The other three appear after key
 * buildings 0, 1 and 2.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class SerengetiSafari : EventCityMap
	{
		/// <summary>
		/// Caps map zoom at a scale of 2 for this event map.
		/// </summary>
		public override float MapScaleMax => 2;

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival spline starts at (-7, -1) with a flat tangent. Only the end point's
			// tangent angle is changed.
			startPoint.Position = new Vector2(-7, -1);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new SerengetiSafariMicrophones(this);
			new SerengetiSafariCorkHats(this);
			new SerengetiSafariSausages(this);
			new SerengetiSafariBirthdayInvations(this);
		}

		class SerengetiSafariMicrophones : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared across all instances, so a completed introduction makes later maps
			/// pass true to the base even with no recorded levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "SerengetiSafariCollectible1";
			protected override string GetInitialString() => "[13523]SerengetiSafari: Hyena asks for microphones at level 1";
			protected override string GetGoalString() => "[13524]SerengetiSafari: Collect all microphones";

			/// <summary>
			/// The base receives true when levels already exist or the introduction has already
			/// run.
			/// </summary>
			public SerengetiSafariMicrophones(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.NotStarted)
					m.tasks.Add(IntroduceTask());
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Rechecks every second, after an initial one-second wait, until the map is the
				// top dialog and its camera is null.
				do yield return 1f; while (!m.IsTopDialog() || m.camera != null);
				// When the map is closing, the flag is left unset so the introduction is retried
				// on the next map.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class SerengetiSafariCorkHats : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "SerengetiSafariCollectible2";
			protected override string GetInitialString() => "[13525]SerengetiSafari: Rhinoceros asks for Cork hats at level 11";
			protected override string GetGoalString() => "[13526]SerengetiSafari: Collect all Cork hats";

			/// <summary>
			/// Key building id passed to the base; this collectible is tied to building 0.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public SerengetiSafariCorkHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SerengetiSafariSausages : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "SerengetiSafariCollectible3";
			protected override string GetInitialString() => "[13527]SerengetiSafari: Leopard asks for sausages at level 21";
			protected override string GetGoalString() => "[13528]SerengetiSafari: Collect all sausages";

			private const int AppearsAfterKeyBuildingId = 1;

			public SerengetiSafariSausages(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SerengetiSafariBirthdayInvations : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "SerengetiSafariCollectible4";
			protected override string GetInitialString() => "[13529]SerengetiSafari: Giraffe asks for birthday invations at level 31";
			protected override string GetGoalString() => "[13530]SerengetiSafari: Collect all birthday invations";

			private const int AppearsAfterKeyBuildingId = 2;

			public SerengetiSafariBirthdayInvations(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
