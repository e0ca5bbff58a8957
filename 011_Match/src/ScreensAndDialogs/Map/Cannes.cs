/*
 * Defines the Cannes map: ten nested collectible types and a CreateCollectibles step that builds
 * one of each with this map as owner. Each type supplies a character widget name, a dialog marker
 * name and two text strings. The first type derives from ExtendedCollectible and can schedule an
 * introduction task on the map's root. The other nine derive from AfterBuildingCollectible and
 * differ only in their strings and the key building id they pass to the base.
 * SetupArrivalSplinePoints fixes the start of the arrival spline and the end tangent.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Cannes : Map
	{
		/// <summary>
		/// First collectible of the city, and the only one here that is built on
		/// ExtendedCollectible and schedules its own introduction.
		/// </summary>
		class CannesMegaphones : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every instance of this class shares one flag, and nothing here resets it.
			/// After the first introduction, later constructions pass true to the base even when
			/// the city has no level data yet.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[10657]Cannes: Director asks for megaphones at level 1";
			}

			protected override string GetGoalString()
			{
				return "[10658]Cannes: Collect all megaphones";
			}

			/// <summary>
			/// The second base argument is true when the city already has at least one level entry
			/// or the character was introduced earlier. For example, a fresh city with Levels.Count
			/// == 0 and no prior introduction passes false.
			/// </summary>
			public CannesMegaphones(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null)
			{
				// Status is read after the base constructor has run, and only a New collectible
				// queues the introduction task.
				if (status == CollectibleStatus.New) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1.0f on each pass while another dialog is on top or the camera still has a
			/// target widget, so the introduction waits for both to clear.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || (m.Camera.CameraTargetWidget != null));
				// If the map is closing, IntroduceCharacter is skipped and characterIntroduced
				// stays false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears after key building 0. The siblings below use ids 1, 2, 4, 5, 6, 8, 9 and 10, so
		/// ids 3 and 7 belong to no collectible in this city.
		/// </summary>
		class CannesPens : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[10659]Cannes: Actor asks for pens at level 11";
			}

			protected override string GetGoalString()
			{
				return "[10660]Cannes: Collect all pens";
			}

			public CannesPens(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesCards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[10661]Cannes: Hollywood agent asks for cards at level 21";
			}

			protected override string GetGoalString()
			{
				return "[10662]Cannes: Collect all cards";
			}

			public CannesCards(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesPressPasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[10663]Cannes: journalist asks for press passes at level 31";
			}

			protected override string GetGoalString()
			{
				return "[10664]Cannes: Collect all press passes";
			}

			public CannesPressPasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesSheets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[10665]Cannes: Director asks for sheets at level 51";
			}

			protected override string GetGoalString()
			{
				return "[10666]Cannes: Collect all sheets";
			}

			public CannesSheets(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesCufflinks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[10667]Cannes: Actor asks for cufflinks at level 61";
			}

			protected override string GetGoalString()
			{
				return "[10668]Cannes: Collect all cufflinks";
			}

			public CannesCufflinks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesBatteries : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[10669]Cannes: journalist asks for batteries at level 71";
			}

			protected override string GetGoalString()
			{
				return "[10670]Cannes: Collect all batteries";
			}

			public CannesBatteries(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesBowties : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[10671]Cannes: Actor asks for bowties at level 91";
			}

			protected override string GetGoalString()
			{
				return "[10672]Cannes: Collect all bowties";
			}

			public CannesBowties(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesNotebooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[10673]Cannes: journalist asks for notebooks at level 101";
			}

			protected override string GetGoalString()
			{
				return "[10674]Cannes: Collect all notebooks";
			}

			public CannesNotebooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class CannesPhotos : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "CannesCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[10675]Cannes: Hollywood agent asks for photos at level 111";
			}

			protected override string GetGoalString()
			{
				return "[10676]Cannes: Collect all photos";
			}

			public CannesPhotos(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Puts the start at (0, 6.5) with tangent angle 0 and zero tangent weight. The end point
		/// gets only a tangent angle of 0, and its position is left as passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0, 6.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Instances are not stored here; each is only handed this map as owner. They run in marker
		/// order 1 to 10, so the megaphones' introduction task is queued before any other
		/// collectible is built.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CannesMegaphones(this);
			new CannesPens(this);
			new CannesCards(this);
			new CannesPressPasses(this);
			new CannesSheets(this);
			new CannesCufflinks(this);
			new CannesBatteries(this);
			new CannesBowties(this);
			new CannesNotebooks(this);
			new CannesPhotos(this);
		}
	}
}
