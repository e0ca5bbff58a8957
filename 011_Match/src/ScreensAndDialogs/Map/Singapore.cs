/*
 * Sets up the Singapore map: its generic city events, the arrival path start, and ten collectible
 * quests. The nested Events class registers two offers and two spots, each by level number, widget
 * name and resource strings. CreateCollectibles first builds an ExtendedCollectible whose
 * character introduction waits in a polling task, then nine AfterBuildingCollectible subclasses
 * tied to key building ids. Unlike the quests in the other maps, each quest here also returns a
 * reward parsed from a resource string. None of them overrides GetDialogMarkerName, so the base
 * version applies.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Singapore : Map
	{
		public class Events : CityEvents
		{
			/// <summary>
			/// The first argument matches the number in each widget name, for example 24 with
			/// Level24-Offer. Each spot's cutscene path is a CutScene child under its own widget. A
			/// resource string with a comma, such as "200000H,4GG", carries two entries.
			/// </summary>
			protected override void CreateGenericEvents ()
			{
				AddOffer (24, "Level24-Offer", "150000H", "160C");
				AddOffer (96, "Level96-Offer", "200000H,4GG", "300C");
				AddSpot (47, "Level47-Spot", "Level47-Spot/CutScene", "150000H,1GG");
				AddSpot (88, "Level88-Spot", "Level88-Spot/CutScene", "200000H,2GG");
			}
		}

		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			// Only the start point is positioned, at (-0.5, 6), with tangent angle and weight set
			// to zero. The end point keeps its position and weight and only has its tangent angle
			// zeroed.
			startPoint.Position = new Vector2 (-0.5f, 6);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles ()
		{
			// Nothing here holds on to the created objects. They are listed by ascending key
			// building id.
			new SingaporeSurveillanceCameras (this);
			new SingaporeAirConditioners (this);
			new SingaporeOnBoardLunches (this);
			new SingaporeRoundStones (this);
			new SingaporeProhibitingPosters (this);
			new SingaporeElectronicKeys (this);
			new SingaporeMoviesToAmuse (this);
			new SingaporeBambooSeedlings (this);
			new SingaporeMasksForSleeping (this);
			new SingaporeSanitaryTools (this);
		}

		class SingaporeSurveillanceCameras : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared across instances for the process lifetime. It is set only
			/// when IntroduceTask actually reaches the introduction.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level01-PolicemanSurveillanceCameras";
			}

			protected override string GetInitialString ()
			{
				return "[5985]Singapore: Policeman asks for Surveillance Cameras at level 1";
			}

			protected override string GetGoalString ()
			{
				return "[5966]Singapore: collect all surveillance cameras";
			}

			/// <summary>
			/// The reward string is parsed again on every call instead of being held in a field.
			/// </summary>
			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("4GG");
			}

			/// <summary>
			/// The second base argument is true as soon as the city has any level data, or once an
			/// earlier introduction ran. Zero levels and no earlier introduction give false.
			/// IntroduceTask is added to m.Root.Tasks only when status ends up as Neighbors.
			/// </summary>
			public SingaporeSurveillanceCameras (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Neighbors) {
					m.Root.Tasks.Add (IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1f per check for as long as m is not the top dialog or m.Camera still has a
			/// target widget, and always waits at least once. If m.closing is true when the loop
			/// ends, the flag stays false, so a later construction queues the task again.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		class SingaporeAirConditioners : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 pairs with the Level11 widget; each id step adds ten to the level in the widget
			/// name.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level11-HostessAirConditioners";
			}

			protected override string GetInitialString ()
			{
				return "[5984]Singapore: Hostess asks for Air Conditioner at level 11";
			}

			protected override string GetGoalString ()
			{
				return "[5967]Singapore: collect all air conditioners";
			}

			/// <summary>
			/// The rewards vary by quest. This one parses "75000D", while the Level01 and Level111
			/// quests both parse "4GG".
			/// </summary>
			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("75000D");
			}

			public SingaporeAirConditioners (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeOnBoardLunches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level21-StewardessOn-BoardLunches";
			}

			protected override string GetInitialString ()
			{
				return "[5983]Singapore: Stewardess asks for On-Board Lunches al level 21";
			}

			protected override string GetGoalString ()
			{
				return "[5968]Singapore: collect all on-board lunches";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("100000D");
			}

			/// <summary>
			/// Id 1 gives Level21 = 1 × 10 + 11.
			/// </summary>
			public SingaporeOnBoardLunches (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeRoundStones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level31-FengShuiMasterRoundStones";
			}

			protected override string GetInitialString ()
			{
				return "[5982]Singapore: Feng Shui Master asks for Round Stones at level 31";
			}

			protected override string GetGoalString ()
			{
				return "[5969]Singapore: collect all round stones";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("13GG");
			}

			public SingaporeRoundStones (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeProhibitingPosters : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids in this file skip 3, so id 4 sits with Level51.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level51-PolicemanProhibitingPosters";
			}

			protected override string GetInitialString ()
			{
				return "[5981]Singapore: Policeman asks for Prohibiting Posters at level 51";
			}

			protected override string GetGoalString ()
			{
				return "[5970]Singapore: collect all prohibiting posters";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("185000D");
			}

			public SingaporeProhibitingPosters (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeElectronicKeys : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level61-HostessElectronicKeys";
			}

			protected override string GetInitialString ()
			{
				return "[5980]Singapore: Hostess asks for Electronic Keys at level 61";
			}

			protected override string GetGoalString ()
			{
				return "[5971]Singapore: collect all electronic keys";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("100000D");
			}

			public SingaporeElectronicKeys (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeMoviesToAmuse : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level71-StewardessMoviesToAmuse";
			}

			protected override string GetInitialString ()
			{
				return "[5979]Singapore: Stewardess asks for Movies To Amuse at level 71";
			}

			protected override string GetGoalString ()
			{
				return "[5972]Singapore: collect all movies to amuse";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("100000D");
			}

			public SingaporeMoviesToAmuse (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeBambooSeedlings : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 sits with Level91, because 7 is skipped as well.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level91-FengShuiMasterBambooSeedlings";
			}

			protected override string GetInitialString ()
			{
				return "[5978]Singapore: Feng Shui Master asks for Bamboo Seedlings at level 91";
			}

			protected override string GetGoalString ()
			{
				return "[5973]Singapore: collect all bamboo seedlings";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("350C");
			}

			public SingaporeBambooSeedlings (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeMasksForSleeping : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level101-StewardessMasksForSleeping";
			}

			protected override string GetInitialString ()
			{
				return "[5977]Singapore: Stewardess asks for Masks For Sleeping at level 101";
			}

			protected override string GetGoalString ()
			{
				return "[5974]Singapore: collect all masks for sleeping";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("100000D");
			}

			public SingaporeMasksForSleeping (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeSanitaryTools : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id here, 10, pairs with Level111. Its reward string, "4GG", matches the
			/// first quest's.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level111-HostessSanitaryTools";
			}

			protected override string GetInitialString ()
			{
				return "[5976]Singapore: Hostess asks for Sanitary Tools at level 111";
			}

			protected override string GetGoalString ()
			{
				return "[5975]Singapore: collect all sanitary tools";
			}

			protected override Resources GetRewardResources ()
			{
				return Resources.Parse ("4GG");
			}

			public SingaporeSanitaryTools (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

	}
}
