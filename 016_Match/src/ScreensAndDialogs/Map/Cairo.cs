/*
 * Configures the Cairo city map: the arrival spline endpoints, the ten collectibles built when the
 * map sets them up, and the city's offers and spots. CreateCollectibles constructs one instance of
 * each nested collectible class, passing the map as owner. CairoPen derives from
 * ExtendedCollectible and handles its own readiness: it can queue a coroutine on the map's task
 * list that waits until the map is the top dialog and has no camera, then introduces its
 * character. The other nine derive from AfterBuildingCollectible and differ only in widget name,
 * text keys, reward and the key-building index passed to the base constructor.
 */
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class Cairo : Map
	{
		/// <summary>
		/// Only the start point's position is replaced; the end point keeps the position it arrives
		/// with and only gets a tangent angle of 100.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			startPoint.Position = new Lime.Vector2(2f, -2f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 100f;
		}

		/// <summary>
		/// Instances are created in this order and no reference is kept here, so construction is
		/// the only step this method takes with them. Adding a collectible means adding its nested
		/// class and one line here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CairoPen(this);
			new CairoBag(this);
			new CairoBatteries(this);
			new CairoMicrophone(this);
			new CairoCosmetics(this);
			new CairoBucket(this);
			new CairoLights(this);
			new CairoBracelets(this);
			new CairoHat(this);
			new CairoCoffee(this);
		}

		/// <summary>
		/// Level-1 collectible that decides its own readiness instead of passing a key-building
		/// index like the nine classes below it.
		/// </summary>
		class CairoPen : ExtendedCollectible
		{
			/// <summary>
			/// Static, so every CairoPen instance shares it for the life of the process. Once
			/// IntroduceTask sets it, later CairoPen constructions pass true to the base even when
			/// the city has no levels recorded.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level01-PopstarPens";
			}

			/// <summary>
			/// Returned verbatim, bracketed numeric prefix included; every collectible in this file
			/// returns its text keys in this shape.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[4294]Cairo: Collectible at level 1 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4276]Cairo: collect all pens";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			/// <summary>
			/// The base flag is true when cityData.Levels has at least one entry or the character
			/// was already introduced. For example, with Levels.Count == 0 and the static flag
			/// still false, it passes false; if the base then leaves status as NotReady, the intro
			/// coroutine is queued on the map's tasks.
			/// </summary>
			public CairoPen(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.NotReady) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Yields 1f to the map's task runner on each pass and stops only when m.IsTopDialog()
			/// is true and m.camera is null at the same time. If the map is closing by then, the
			/// static flag stays false, so a later CairoPen built while Levels is empty passes
			/// false to the base again.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while(!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class CairoBag : AfterBuildingCollectible
		{
			/// <summary>
			/// Index handed to AfterBuildingCollectible. Across the nine classes the values are 0,
			/// 1, 2, 4, 5, 6, 8, 9 and 10, and each widget name's level equals 10 × index + 11 (0 →
			/// Level11, 4 → Level51, 10 → Level111).
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-FashionistaBags";
			}

			protected override string GetInitialString()
			{
				return "[4293]Cairo: Collectible at level 11 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4277]Cairo: collect all bags";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("2000000H");
			}

			/// <summary>
			/// Passes only the map and the fixed index; no intro coroutine is queued here, unlike
			/// CairoPen.
			/// </summary>
			public CairoBag(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoBatteries : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-EgyptologistBatteries";
			}

			protected override string GetInitialString()
			{
				return "[4292]Cairo: Collectible at level 21 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4278]Cairo: collect all batteries";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000B");
			}

			public CairoBatteries(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoMicrophone : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-PopStarMicrophones";
			}

			protected override string GetInitialString()
			{
				return "[4291]Cairo: Collectible at level 31 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4279]Cairo: collect all microphones";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public CairoMicrophone(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoCosmetics : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-FashionistaCosmetic";
			}

			protected override string GetInitialString()
			{
				return "[4290]Cairo: Collectible at level 51 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4280]Cairo: collect all cosmetic tools";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("45GG");
			}

			public CairoCosmetics(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}
		
		class CairoBucket : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-BedouinBucket";
			}

			protected override string GetInitialString()
			{
				return "[4289]Cairo: Collectible at level 61 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4281]Cairo: collect all buckets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000D");
			}

			public CairoBucket(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoLights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-PopstarLights";
			}

			protected override string GetInitialString()
			{
				return "[4288]Cairo: Collectible at level 71 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4282]Cairo: collect all lights";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public CairoLights(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoBracelets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-FashionistaBracelets";
			}

			protected override string GetInitialString()
			{
				return "[4287]Cairo: Collectible at level 91 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4283]Cairo: collect all bracelets";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("50GG");
			}

			public CairoBracelets(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-EgyptologistBatteries";
			}

			protected override string GetInitialString()
			{
				return "[4286]Cairo: Collectible at level 101 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4284]Cairo: collect all hats";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("3000000H");
			}

			public CairoHat(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class CairoCoffee : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-BedouinCoffee";
			}

			protected override string GetInitialString()
			{
				return "[4369]Cairo: Collectible at level 111 bubble text";
			}

			protected override string GetGoalString()
			{
				return "[4285]Cairo: collect all portions of coffee";
			}

			protected override Resources GetRewardResources()
			{
				return Resources.Parse("40GG");
			}

			public CairoCoffee(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		/// <summary>
		/// Registers four city events: two offers and two spots. The first argument of each call
		/// matches the number inside its name string (26, 92, 43, 89).
		/// </summary>
		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The last two arguments are comma-separated strings in the same textual form as
				// the Resources.Parse strings above.
				AddOffer(26, "Level26Offer", "1700000H,1600000D", "2000000B");
				AddOffer(92, "Level92Offer", "1800000B,2500000D", "20GG");
				// Spots take an animation name as their third argument and a single
				// comma-separated string as their fourth.
				AddSpot(43, "Level43Spot", "Level43_ChopperAni", "2500000H,1700000D");
				AddSpot(89, "Level89-Spot", "Level89_PlaneAni", "1800000H,1600000D");
			}
		}
	}
}
