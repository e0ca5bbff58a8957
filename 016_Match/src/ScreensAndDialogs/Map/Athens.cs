/*
 * Defines the Athens city map: it places the arrival spline's start point, builds ten
 * collectibles, and declares the city's level offers and spots. Each collectible is a nested class
 * that supplies only data: a character widget name, two bracket-prefixed strings, and a reward
 * string for Resources.Parse. The first collectible waits for its character introduction through a
 * queued coroutine. The other nine are tied to a key building id. The nested Events class
 * registers two offers and two spots, each keyed by a level number.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Athens : Map
	{
		/// <summary>
		/// Only the start point is moved; the end point keeps the position it arrives with and gets
		/// just its tangent angle overridden.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// With TangentWeight 0 the start tangent has no pull, so the path leaves (3.5, 2)
			// without an initial curve from that end.
			startPoint.Position = new Vector2(3.5f, 2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Ten collectibles are created in sequence and no reference is kept here; each one is
		/// handed only this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new AthensBikeHelmets(this);
			new AthensBriefcases(this);
			new AthensEvilEye(this);
			new AthensSetsOfRope(this);
			new AthensBikeGloves(this);
			new AthensBlazers(this);
			new AthensMaps(this);
			new AthensHelmets(this);
			new AthensBackpacks(this);
			new AthensCups(this);
		}


		/// <summary>
		/// Unlike its siblings, this collectible takes no key building id; instead its character
		/// introduction is driven by a coroutine queued on the map's task list.
		/// </summary>
		class AthensBikeHelmets : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every instance shares it for the life of the process; once set, later
			/// instances pass true to the base even when the city has no levels yet.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() { return "Level01-BicyclistHelmets"; }

			protected override string GetInitialString()
			{
				return "[5261]Athens: Greek Bicyclist asks for Helmets at level 1";
			}

			protected override string GetGoalString()
			{
				return "[5242]Athens: collect all bike helmets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			/// <summary>
			/// The base flag is true when the city already has any level recorded or the
			/// introduction has run; for a fresh city (Levels.Count 0, flag false) it is false.
			/// </summary>
			public AthensBikeHelmets(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The intro task is queued only while the status is Initial; in any other status
				// nothing is scheduled.
				if (status == Status.Initial)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Runs as a coroutine on m.tasks; each yielded 1.0f hands control back before the
			/// condition is checked again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// The do-while always yields once before the first check, then keeps waiting until
				// the map is the top dialog and m.camera is null.
				do yield return 1.0f;
				while (!m.IsTopDialog() || m.camera != null);
				// If the map starts closing while waiting, the flag stays false and no
				// introduction happens, so a later instance in Initial status will queue the task
				// again.
				if (!m.closing) 
				{
					// The flag is set before IntroduceCharacter is called, so any instance built
					// after this point passes true to the base constructor.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}


		/// <summary>
		/// Each AfterBuildingCollectible subclass here differs only in its constants and strings;
		/// its placement comes from the key building id passed to the base.
		/// </summary>
		class AthensBriefcases : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids used in this file are 0, 1, 2, 4, 5, 6, 8, 9 and 10; ids 3 and 7 are not given
			/// to any collectible.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() { return "Level11-PoliticianBriefcases"; }

			protected override string GetInitialString()
			{
				return "[5260]Athens: Female Politician asks for Briefcases at level 11";
			}

			protected override string GetGoalString()
			{
				return "[5243]Athens: collect all briefcases";
			}

			protected override Resources GetRewardResources()
			{
				// The reward string is passed to Resources.Parse unchanged on every call, so a
				// malformed value surfaces only when the reward is requested.
				return Resources.Parse("30GG");
			}

			public AthensBriefcases(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensEvilEye : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() { return "Level21-TouristEye"; }

			protected override string GetInitialString()
			{
				return "[5259]Athens: Turkish Tourist asks for Evil Eye at level 21";
			}

			protected override string GetGoalString()
			{
				return "[5244]Athens: collect all evil eyes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000H");
			}

			public AthensEvilEye(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensSetsOfRope : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() { return "Level31-SpelunkerRopes"; }

			protected override string GetInitialString()
			{
				return "[5258]Athens: Spelunker asks for Sets of Rope at level 31";
			}

			protected override string GetGoalString()
			{
				return "[5245]Athens: collect all sets of ropes";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}

			public AthensSetsOfRope(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensBikeGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() { return "Level51-BicyclistGloves"; }

			protected override string GetInitialString()
			{
				return "[5257]Athens: Greek Bicyclist asks for Gloves at level 51";
			}

			protected override string GetGoalString()
			{
				return "[5246]Athens: collect all bike gloves";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}

			public AthensBikeGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensBlazers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() { return "Level61-PoliticianBlazers"; }

			protected override string GetInitialString()
			{
				return "[5256]Athens: Female Politician asks for Blazers at level 61";
			}

			protected override string GetGoalString()
			{
				return "[5247]Athens: collect all blazers";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public AthensBlazers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensMaps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() { return "Level71-TouristMaps"; }

			protected override string GetInitialString()
			{
				return "[5255]Athens: Turkish Tourist asks for Maps at level 71";
			}

			protected override string GetGoalString()
			{
				return "[5248]Athens: collect all maps";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("30GG");
			}

			public AthensMaps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensHelmets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() { return "Level91-SpelunkerHelmets"; }

			protected override string GetInitialString()
			{
				return "[5254]Athens: Spelunker asks for Helmets at level 91";
			}

			protected override string GetGoalString()
			{
				return "[5249]Athens: collect all helmets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public AthensHelmets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensBackpacks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() { return "Level101-BicyclistBackpacks"; }

			protected override string GetInitialString()
			{
				return "[5253]Athens: Greek Bicyclist asks for Backpacks at level 101";
			}

			protected override string GetGoalString()
			{
				return "[5250]Athens: collect all backpacks";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}

			public AthensBackpacks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class AthensCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() { return "Level111-TouristCups"; }

			protected override string GetInitialString()
			{
				return "[5252]Athens: Turkish Tourist asks for Cups at level 111";
			}

			protected override string GetGoalString()
			{
				return "[5251]Athens: collect all cups";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("55GG");
			}

			public AthensCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Lists the city's level-bound events; the offers and spots are registered in the order
		/// written.
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The level number given first matches the one in the widget name; the two
				// resource strings are comma-separated lists in the same format that
				// Resources.Parse takes.
				AddOffer(22, "Level22Offer", "1600000B,2000000D", "1500000H");
				AddOffer(115, "Level115Offer", "2500000H", "25GG");
				// A spot also names the animation to play, here the plane animation for level 46.
				AddSpot(46, "Level46-Spot", "Level46_PlaneAni", "1800000H,1600000D");
				AddSpot(89, "Level89Spot", "Level89_ChopperAni", "2300000B,30GG");
			}
		}
	}
}
