/*
 * Defines the Singapore city map. It is built the same way as Athens but with its own data. The
 * arrival spline starts at (-0.5, 6). The same ten-slot collectible sequence is used: one
 * introduction-driven collectible, then nine tied to key building ids 0, 1, 2, 4, 5, 6, 8, 9 and
 * 10. The map supplies only data and ordering through overrides, while the base Map and
 * collectible classes decide when each override is used. Its Events class registers offers at
 * levels 24 and 96 and spots at 47 and 88.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Singapore : Map
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start point sits at x -0.5, left of the origin; as in Athens, a zero tangent
			// weight gives it no pull, and the end point keeps its given position.
			startPoint.Position = new Vector2(-0.5f, 6);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The order of construction follows the key building ids, from the introductory
		/// collectible through id 10, so it lines up with the level numbers in the widget names.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SingaporeSurveillanceCameras(this);
			new SingaporeAirConditioners(this);
			new SingaporeOnBoardLunches(this);
			new SingaporeRoundStones(this);
			new SingaporeProhibitingPosters(this);
			new SingaporeElectronicKeys(this);
			new SingaporeMoviesToAmuse(this);
			new SingaporeBambooSeedlings(this);
			new SingaporeMasksForSleeping(this);
			new SingaporeSanitaryTools(this);
		}


		/// <summary>
		/// This is the only collectible in the city whose base receives a bool rather than a
		/// building id, and the only one that queues a task.
		/// </summary>
		class SingaporeSurveillanceCameras : ExtendedCollectible
		{
			/// <summary>
			/// Separate from the Athens flag, because each nested class declares its own static;
			/// introducing one city's character does not mark the other's as done.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() { return "Level01-PolicemanSurveillanceCameras"; }

			protected override string GetInitialString()
			{
				return "[5985]Singapore: Policeman asks for Surveillance Cameras at level 1";
			}

			protected override string GetGoalString()
			{
				return "[5966]Singapore: collect all surveillance cameras";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("4GG");
			}

			/// <summary>
			/// The flag is evaluated when the object is built, so an introduction that finishes
			/// afterwards affects only instances created later.
			/// </summary>
			public SingaporeSurveillanceCameras(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.Initial)
				{
					// Adding the enumerator does not run it; no code in IntroduceTask executes
					// until the map's task list first steps it.
					m.tasks.Add(IntroduceTask());
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// m.camera being non-null keeps the task waiting even while the map is on top, so
				// the introduction never starts mid-camera movement.
				do yield return 1.0f;
				while (!m.IsTopDialog() || m.camera != null);
				// A closing map ends the coroutine without calling IntroduceCharacter, which
				// leaves status handling to the next construction.
				if (!m.closing) 
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}


		class SingaporeAirConditioners : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 0 is the first key building, so this collectible is the earliest of the
			/// building-gated ones.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() { return "Level11-HostessAirConditioners"; }

			protected override string GetInitialString()
			{
				return "[5984]Singapore: Hostess asks for Air Conditioner at level 11";
			}

			protected override string GetGoalString()
			{
				return "[5967]Singapore: collect all air conditioners";
			}

			protected override Resources GetRewardResources()
			{
				// Like every reward here, this string is handed to Resources.Parse as written; its
				// suffix letter selects how Parse reads it, not this class.
				return Resources.Parse("75000D");
			}

			public SingaporeAirConditioners(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeOnBoardLunches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			/// <summary>
			/// The widget name contains an extra hyphen inside the item part, and it must match the
			/// scene's node name exactly, since it is returned verbatim.
			/// </summary>
			protected override string GetCharacterRootWidgetName() { return "Level21-StewardessOn-BoardLunches"; }

			protected override string GetInitialString()
			{
				return "[5983]Singapore: Stewardess asks for On-Board Lunches al level 21";
			}

			protected override string GetGoalString()
			{
				return "[5968]Singapore: collect all on-board lunches";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("100000D");
			}

			public SingaporeOnBoardLunches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeRoundStones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() { return "Level31-FengShuiMasterRoundStones"; }

			protected override string GetInitialString()
			{
				return "[5982]Singapore: Feng Shui Master asks for Round Stones at level 31";
			}

			protected override string GetGoalString()
			{
				return "[5969]Singapore: collect all round stones";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("13GG");
			}

			public SingaporeRoundStones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeProhibitingPosters : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 3 is skipped between this and the previous collectible, just as in Athens.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() { return "Level51-PolicemanProhibitingPosters"; }

			protected override string GetInitialString()
			{
				return "[5981]Singapore: Policeman asks for Prohibiting Posters at level 51";
			}

			protected override string GetGoalString()
			{
				return "[5970]Singapore: collect all prohibiting posters";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("185000D");
			}

			public SingaporeProhibitingPosters(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeElectronicKeys : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() { return "Level61-HostessElectronicKeys"; }

			protected override string GetInitialString()
			{
				return "[5980]Singapore: Hostess asks for Electronic Keys at level 61";
			}

			protected override string GetGoalString()
			{
				return "[5971]Singapore: collect all electronic keys";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("100000D");
			}

			public SingaporeElectronicKeys(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeMoviesToAmuse : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() { return "Level71-StewardessMoviesToAmuse"; }

			protected override string GetInitialString()
			{
				return "[5979]Singapore: Stewardess asks for Movies To Amuse at level 71";
			}

			protected override string GetGoalString()
			{
				return "[5972]Singapore: collect all movies to amuse";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("100000D");
			}

			public SingaporeMoviesToAmuse(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeBambooSeedlings : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 7 is likewise skipped before this one.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() { return "Level91-FengShuiMasterBambooSeedlings"; }

			protected override string GetInitialString()
			{
				return "[5978]Singapore: Feng Shui Master asks for Bamboo Seedlings at level 91";
			}

			protected override string GetGoalString()
			{
				return "[5973]Singapore: collect all bamboo seedlings";
			}

			protected override Resources GetRewardResources()
			{
				// This is the only reward in either city that ends in C.
				return Resources.Parse("350C");
			}

			public SingaporeBambooSeedlings(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeMasksForSleeping : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() { return "Level101-StewardessMasksForSleeping"; }

			protected override string GetInitialString()
			{
				return "[5977]Singapore: Stewardess asks for Masks For Sleeping at level 101";
			}

			protected override string GetGoalString()
			{
				return "[5974]Singapore: collect all masks for sleeping";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("100000D");
			}

			public SingaporeMasksForSleeping(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SingaporeSanitaryTools : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest in use; this collectible appears last among the ten.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() { return "Level111-HostessSanitaryTools"; }

			protected override string GetInitialString()
			{
				return "[5976]Singapore: Hostess asks for Sanitary Tools at level 111";
			}

			protected override string GetGoalString()
			{
				return "[5975]Singapore: collect all sanitary tools";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("4GG");
			}

			public SingaporeSanitaryTools(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Uses the same CityEvents helpers as Athens, so only the level numbers, names and
		/// resource lists differ.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				AddOffer(24, "Level24Offer", "150000H", "160C");
				// The first resource argument may list several entries separated by a comma; here
				// it has two.
				AddOffer(96, "Level96Offer", "200000H,4GG", "300C");
				// The animation name is its own argument and does not have to match the spot's
				// level number.
				AddSpot(47, "Level47-Spot", "Level46_PlaneAni", "150000H,1GG");
				AddSpot(88, "Level88Spot", "Level84_ChopperAni", "200000H,2GG");
			}
		}
	}
}
