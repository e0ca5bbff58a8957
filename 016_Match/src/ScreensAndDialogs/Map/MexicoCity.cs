/*
 * Configures the Mexico City map. Events registers two offers and two spots whose resources are
 * given as strings, a voice-over from the "Mexico/Welcome" folder is played on greeting, the
 * arrival start point is placed, and ten collectibles are built. These collectibles override only
 * the character widget name, the two strings and a reward from Resources.Parse, inheriting
 * everything else from ExtendedCollectible or AfterBuildingCollectible. The coral-piece character
 * is introduced by the same polling coroutine as London's first collectible, and each other
 * collectible passes its key building id to its base.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class MexicoCity : Map
	{
		public class Events : CityEvents
		{
			/// <summary>
			/// Unlike London, the amounts are written as strings; a spot takes one string that can
			/// list two amounts separated by a comma.
			/// </summary>
			protected override void CreateGenericEvents()
			{
				AddOffer(5, "Level5-3Offer", "500000D", "15GG");
				AddOffer(116, "Level116-5Offer", "1850000D", "1000000H");

				AddSpot(46, "Level46-Spot", "1500000H, 25GG");
				AddSpot(84, "Level84-Spot", "2500000D, 55GG");
			}
		}

		public MexicoCity() {}

		/// <summary>
		/// London does not override this; the returned Sound is whatever
		/// Toolbox.PlayRandomVOFromFolder gives for the folder path.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("Mexico/Welcome");
		}

		/// <summary>
		/// Same tangent angle and weight as London's start point, but at (-1, 0) instead of (5, 2);
		/// endPoint is left unchanged.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1.0f, 0.0f);
			startPoint.TangentAngle = 85.106750f;
			startPoint.TangentWeight = 0.7264150f;
		}

		/// <summary>
		/// Nine of the ten derive from AfterBuildingCollectible, with ids 0, 1, 2, 4, 5, 6, 8, 9
		/// and 10, so no collectible here uses ids 3 or 7.
		/// </summary>
		protected override void CreateCollectibles() {
			new MexicoCityCoralPieces(this);
			new MexicoCityWoodPieces(this);
			new MexicoCityMayanCalendars(this);
			new MexicoCityMarionetas(this);
			new MexicoCityPanamaHats(this);
			new MexicoCityGuitarStrings(this);
			new MexicoCityChocolatePieces(this);
			new MexicoCitySilverBlocks(this);
			new MexicoCityBowls(this);
			new MexicoCityBelts(this);
		}

		/// <summary>
		/// The only ExtendedCollectible here; it is not tied to a key building and is introduced by
		/// IntroduceTask.
		/// </summary>
		class MexicoCityCoralPieces : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared across instances. Once any instance has introduced the dancer,
			/// later ones pass true to the base even with no levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() { return "Level01-Dancer"; }
			protected override string GetInitialString() { return "[3383]Mexico City collectible 1 placeholder (coral pieces)"; }
			protected override string GetGoalString() { return "[3364]Mexico City: collect all pieces of coral"; }

			protected override Resources GetRewardResources() { return Resources.Parse("50GG"); }

			/// <summary>
			/// The second base argument is true when the city has levels or the dancer was
			/// introduced before; the coroutine is queued only if status is still Hidden.
			/// </summary>
			public MexicoCityCoralPieces(Map owner)
			 : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0) {
				if (status == Status.Hidden) {
					m.tasks.Add(IntroduceTask());
				}
			 }

			 /// <summary>
			 /// Polls with yield return 1f, at least once, until m.IsTopDialog() is true and
			 /// m.camera is null. If m.closing is set at that point, the flag stays false so a
			 /// later construction tries again.
			 /// </summary>
			 IEnumerator<object> IntroduceTask() {
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			 }
		}

		/// <summary>
		/// Each AfterBuildingCollectible subclass passes the base the same number as its
		/// AppearsAfterKeyBuildingId constant, here 0.
		/// </summary>
		class MexicoCityWoodPieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() { return "Level11-YoungGirl"; }
			protected override string GetInitialString() { return "[3382]Mexico City collectible 2 placeholder (pieces of wood)"; }
			protected override string GetGoalString() { return "[3365]Mexico City: collect all pieces of wood"; }

			protected override Resources GetRewardResources() { return Resources.Parse("2500000D"); }

			public MexicoCityWoodPieces(Map owner)
			 : base(owner, 0) {}
		}

		class MexicoCityMayanCalendars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() { return "Level21-OlderGentleman"; }
			protected override string GetInitialString() { return "[3381]Mexico City collectible 3 placeholder (mayan calendars)"; }
			protected override string GetGoalString() { return "[3366]Mexico City: collect all mayan calendars"; }

			protected override Resources GetRewardResources() { return Resources.Parse("2000000H"); }

			/// <summary>
			/// Id 1 has a collectible here, while London has none for it.
			/// </summary>
			public MexicoCityMayanCalendars(Map owner)
			 : base(owner, 1) {}
		}

		class MexicoCityMarionetas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() { return "Level31-YoungGirl"; }
			protected override string GetInitialString() { return "[3380]Mexico City collectible 4 placeholder (marionetas)"; }
			protected override string GetGoalString() { return "[3367]Mexico City: collect all marionetas"; }

			protected override Resources GetRewardResources() { return Resources.Parse("60GG"); }

			public MexicoCityMarionetas(Map owner)
			 : base(owner, 2) {}
		}

		class MexicoCityPanamaHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() { return "Level51-Businesswoman"; }
			protected override string GetInitialString() { return "[3379]Mexico City collectible 5 placeholder (panama hats)"; }
			protected override string GetGoalString() { return "[3368]Mexico City: collect all panama hats"; }

			protected override Resources GetRewardResources() { return Resources.Parse("45GG"); }

			/// <summary>
			/// Id 4, the first after the skipped id 3.
			/// </summary>
			public MexicoCityPanamaHats(Map owner)
			 : base(owner, 4) {}
		}

		class MexicoCityGuitarStrings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() { return "Level61-OlderGentleman"; }
			protected override string GetInitialString() { return "[3378]Mexico City collectible 6 placeholder (guitar strings)"; }
			protected override string GetGoalString() { return "[3369]Mexico City: collect all guitar strings"; }

			protected override Resources GetRewardResources() { return Resources.Parse("600C"); }

			public MexicoCityGuitarStrings(Map owner)
			 : base(owner, 5) {}
		}

		class MexicoCityChocolatePieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() { return "Level71-Dancer"; }
			protected override string GetInitialString() { return "[3377]Mexico City collectible 7 placeholder (chocolate pieces)"; }
			protected override string GetGoalString() { return "[3370]Mexico City: collect all pieces of chocolate"; }

			protected override Resources GetRewardResources() { return Resources.Parse("3000000D"); }

			/// <summary>
			/// Id 6; the next class jumps to 8, skipping 7.
			/// </summary>
			public MexicoCityChocolatePieces(Map owner)
			 : base(owner, 6) {}
		}

		class MexicoCitySilverBlocks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() { return "Level91-Businesswoman"; }
			protected override string GetInitialString() { return "[3376]Mexico City collectible 8 placeholder (silver blocks)"; }
			protected override string GetGoalString() { return "[3371]Mexico City: collect all silver blocks"; }

			protected override Resources GetRewardResources() { return Resources.Parse("65GG"); }

			public MexicoCitySilverBlocks(Map owner)
			 : base(owner, 8) {}
		}

		class MexicoCityBowls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() { return "Level101-YoungGirl"; }
			protected override string GetInitialString() { return "[3375]Mexico City collectible 9 placeholder (painted wooden bowls)"; }
			protected override string GetGoalString() { return "[3372]Mexico City: collect all painted wooden bowls"; }

			protected override Resources GetRewardResources() { return Resources.Parse("3500000B"); }

			public MexicoCityBowls(Map owner)
			 : base(owner, 9) {}
		}

		class MexicoCityBelts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() { return "Level111-Businesswoman"; }
			protected override string GetInitialString() { return "[3374]Mexico City collectible 10 placeholder (leather belts)"; }
			protected override string GetGoalString() { return "[3373]Mexico City: collect all leather belts"; }

			protected override Resources GetRewardResources() { return Resources.Parse("2000000H"); }

			/// <summary>
			/// Id 10, the highest key building id used in this map.
			/// </summary>
			public MexicoCityBelts(Map owner)
			 : base(owner, 10) {}
		}
	}
}
