/*
 * Sets up the Venice city map: its offers and spots, the start of the arrival spline, and ten
 * collectible characters. The first, VeniceRedRoses, introduces itself through a queued task once
 * its dialog is on top and no camera move runs. The other nine use the shared key-building
 * collectible base, each with the id from its constant. Unlike Moscow, Venice adds no book
 * sequence, wall or tip of its own.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.DailyRewards;
using Sam;

namespace Match.ScreensAndDialogs.Map
{
	public class Venice : Map
	{
		public class Events : CityEvents
		{
			/// <summary>
			/// Venice overrides only the generic offers and spots; CreateEvents is not overridden,
			/// so no city-specific events are added.
			/// </summary>
			protected override void CreateGenericEvents()
			{
				this.AddOffer(12, "Level12Offer", "150000H", "160C");
				this.AddOffer(112, "Level112Offer", "200000H,4GG", "300C");
				this.AddSpot(42, "Level42-Spot", "Level46_PlaneAni", "150000H,1GG");
				this.AddSpot(88, "Level88Spot", "Level84_ChopperAni", "200000H,2GG");
			}
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The arrival starts from a fixed point with zero tangent angle and weight; only the
			// end point's tangent angle is zeroed.
			startPoint.Position = new Vector2(-5f, 5);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// The instances are not stored here.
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

		class VeniceRedRoses : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every VeniceRedRoses instance and keeps its value for
			/// later Venice maps in the same process; once set, the base gets true even with no
			/// levels recorded.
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

			public VeniceRedRoses(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Only an unread status queues the introduction.
				if (status == Status.Unread)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Polls once a second until this is the top dialog and no camera move is running.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the introduction is skipped and characterIntroduced stays
				// unchanged.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Venice declares no nested AfterBuildingCollectible, so this resolves to
		/// Map.AfterBuildingCollectible and keeps its completion sequence.
		/// </summary>
		class VenicePerfumedHandkerchiefs : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building ids passed to the base across the nine classes here are 0, 1, 2, 4, 5,
			/// 6, 8, 9 and 10, the same set Moscow uses.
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
			{ }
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
			{ }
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
			{ }
		}

		class VeniceCrystals : AfterBuildingCollectible
		{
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
			{ }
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
			{ }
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
			{ }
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
			{ }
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
			{ }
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
			{ }
		}
	}
}
