/*
 * Sets up the Venice city map: where the arrival path starts, which ten collectibles it creates,
 * and which offers and spots its events register. CreateCollectibles builds one object of each
 * nested collectible type in a fixed order and hands each one this map. The first collectible
 * decides for itself whether its character still needs introducing. If so, it queues a task on the
 * map root that waits until the map is the top dialog with no camera target before introducing the
 * character. The other nine only supply widget names, text and the key building id they follow.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The map-specific behaviour is limited to the arrival spline, the collectible set and the
	/// nested Events class.
	/// </summary>
	public class Venice  : Map
	{
		/// <summary>
		/// Only the start point's position and the tangents are overridden. The end point's
		/// position stays as the caller supplied it. Zero weight on the start tangent and zero
		/// angles on both ends set how the arrival curve leaves and enters.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-5f, 5f); 
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		
		/// <summary>
		/// The created objects are not stored here, so each collectible gets its link to the map
		/// only through the owner passed to its constructor. The order of the calls is the order of
		/// construction.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new VeniceRedRoses(this);
			new VenicePerfumedHandkerchiefs(this);
			new VeniceAprons(this);
			new VeniceRedBands(this);
			new VeniceCrystals(this);
			new VeniceSegmentsOfFan(this);
			new VenicePotsOfColour(this);
			new VeniceRedNeckHandkerchiefs(this);
			new VeniceEggs(this);
			new VeniceLuteStrings(this);
		}
		
		#region Collectible Items

		/// <summary>
		/// Unlike the others, this collectible is available from the start rather than after a key
		/// building, and it owns the character-introduction step.
		/// </summary>
		class VeniceRedRoses : ExtendedCollectible
		{
			/// <summary>
			/// The field is static, so its value outlives any one Venice instance for the rest of
			/// the run. After one successful introduction, later constructions of this map pass
			/// true to the base even if no level has been recorded.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-OperaSingerRoses";
			}

			protected override string GetInitialString()
			{
				return "[6530]Venice: Opera Singer asks for Roses at level 1";
			}

			protected override string GetGoalString()
			{
				return "[6531]Venice: collect all red roses";
			}

			/// <summary>
			/// Example: on a first visit, Levels.Count is 0 and the flag is false, so false goes to
			/// the base. If the status it leaves is NotIntroduced, IntroduceTask is queued. Once
			/// any level exists or the flag is set, true is passed instead.
			/// </summary>
			public VeniceRedRoses(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == Status.NotIntroduced) {
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// The do-while yields 1f before the first check, so the introduction never happens
			/// during construction. Each later pass re-checks that the map is the top dialog and
			/// that the camera has no target widget.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map started closing while the task waited, nothing is introduced and the
				// flag stays false, so the next construction queues the task again.
				if (m.closing == false) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each AfterBuildingCollectible here differs only in its strings and in the key building
		/// id passed to the base constructor.
		/// </summary>
		class VenicePerfumedHandkerchiefs : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building id 0 is the earliest one that any collectible in this map follows.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-DamaHandkerchiefs";
			}

			protected override string GetInitialString()
			{
				return "[6532]Venice: Dama asks for Handkerchiefs at level 11";
			}

			protected override string GetGoalString()
			{
				return "[6533]Venice: collect all Perfumed Handkerchiefs";
			}

			public VenicePerfumedHandkerchiefs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceAprons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-PainterAprons";
			}

			protected override string GetInitialString()
			{
				return "[6534]Venice: Painter asks for Aprons at level 21";
			}

			protected override string GetGoalString()
			{
				return "[6535]Venice: collect all Aprons";
			}

			public VeniceAprons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceRedBands : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-GondolierBands";
			}

			protected override string GetInitialString()
			{
				return "[6536]Venice: Gondolier asks for Bands at level 31";
			}

			protected override string GetGoalString()
			{
				return "[6537]Venice: collect all Red Bands";
			}

			public VeniceRedBands(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceCrystals : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids here go 0, 1, 2, 4, with no collectible tied to id 3. The next gap is at 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-OperaSingerCrystals";
			}

			protected override string GetInitialString()
			{
				return "[6538]Venice: Opera Singer asks for Crystals at level 51";
			}

			protected override string GetGoalString()
			{
				return "[6539]Venice: collect all crystals";
			}

			public VeniceCrystals(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceSegmentsOfFan : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-DamaFan";
			}

			protected override string GetInitialString()
			{
				return "[6540]Venice: Dama asks for segments of Fan at level 61";
			}

			protected override string GetGoalString()
			{
				return "[6541]Venice: collect all Segments Of Fan";
			}

			public VeniceSegmentsOfFan(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VenicePotsOfColour : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-PainterPots";
			}

			protected override string GetInitialString()
			{
				return "[6542]Venice: Painter asks for Pots at level 71";
			}

			protected override string GetGoalString()
			{
				return "[6543]Venice: collect all Pots Of Colour";
			}

			public VenicePotsOfColour(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceRedNeckHandkerchiefs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-GondolierNeckHandkerchiefs";
			}

			protected override string GetInitialString()
			{
				return "[6544]Venice: Gondolier asks for Neck Handkerchiefs at level 91";
			}

			protected override string GetGoalString()
			{
				return "[6545]Venice: collect all Red Neck Handkerchiefs";
			}

			public VeniceRedNeckHandkerchiefs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceEggs : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-OperaSingerEggs";
			}

			protected override string GetInitialString()
			{
				return "[6546]Venice: Opera Singer asks for Eggs at level 101";
			}

			protected override string GetGoalString()
			{
				return "[6547]Venice: collect all eggs";
			}

			public VeniceEggs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}

		class VeniceLuteStrings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-GondolierStrings";
			}

			protected override string GetInitialString()
			{
				return "[6548]Venice: Gondolier asks for Strings at level 111";
			}

			protected override string GetGoalString()
			{
				return "[6549]Venice: collect all LuteStrings";
			}

			public VeniceLuteStrings(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}	
		}
		#endregion
		
		/// <summary>
		/// The event set is defined by level numbers rather than by collectibles. The widget names
		/// embed the same number, for example 12 with "Level12-Offer".
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				#region Offers
				// Each offer takes a level, a widget name and two encoded strings that are passed
				// through unchanged.
				AddOffer(12, "Level12-Offer", "150000H", "160C");
				AddOffer(112, "Level112-Offer", "200000H,4GG", "300C");
				#endregion
				
				#region Spots
				// A spot also names a cut-scene widget path under its own root widget, for example
				// "Level42-Spot/CutScene".
				AddSpot(42, "Level42-Spot", "Level42-Spot/CutScene", "150000H,1GG");
				AddSpot(88, "Level88-Spot", "Level88-Spot/CutScene", "200000H,2GG");
				#endregion
			}
		}
	}
}
