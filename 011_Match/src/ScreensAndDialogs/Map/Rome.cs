/*
 * Sets up the Rome city map: its own music track, the start point of the arrival spline, ten
 * collectible characters, and level-bound offers and spots in the nested Events class. Every
 * collectible derives from BasicCollectible and overrides GiveReward to queue a task. That task
 * plays "Done", waits on the character widget, and only then sets the Rome progress flag, grants
 * the base reward and plays "Hide". CatullusStrings introduces itself from a polling task. The
 * other nine subscribe to OnAfterKeyBuildingContructed and introduce themselves when their own key
 * building is finished. Three of them also manage a separate pigeons widget on the map.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Rome : Map
	{
		public Rome() : base() { }

		/// <summary>
		/// Rome overrides the city music with the "Rome/MapRome" track, routed through
		/// PlayMusicSafe; London leaves this to the base class.
		/// </summary>
		public override void PlayCityMusic()
		{
			PlayMusicSafe("Rome/MapRome");
		}

		/// <summary>
		/// As in London, only the start point is set, with the same tangent angle and weight; here
		/// the position is (4, -1).
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4, -1);
			startPoint.TangentAngle = 85.10675f;
			startPoint.TangentWeight = 0.7264150f;
		}

		/// <summary>
		/// The construction order here differs from the key-building order (0, 2, 4, 5, 6, 7, 8, 9,
		/// 10) used by the classes below. The instances are not kept, and each constructor wires
		/// itself to the map it receives.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CollectibleCatullusStrings(this);
			new CollectibleCatullusBirds(this);
			new CollectibleCatulusKisses(this);
			new CollectibleSoldierBoards(this);
			new CollectibleVirgilLeaves(this);
			new CollectibleVirgilOars(this);
			new CollectibleWarriorCopies(this);
			new CollectibleWomanBottles(this);
			new CollectibleWomanCalls(this);
			new CollectibleWomanRings(this);
		}

		/// <summary>
		/// The only Rome collectible not tied to a key building. It uses baseLevel 0 and appears
		/// once the city has levels or the character was introduced earlier.
		/// </summary>
		private class CollectibleCatullusStrings : BasicCollectible
		{
			/// <summary>
			/// Static, so one value is shared across every instance of this class. Once set by
			/// IntroduceTask, it makes a later construction with no levels pass
			/// characterAlreadyIntroduced = true.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Unlike London, this reads only the saved Rome flag and does not fall back to the
			/// base class check.
			/// </summary>
			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeCatullusStringsRewardCollected;
			}

			/// <summary>
			/// The reward is deferred to a task on the map root, so the caller returns before the
			/// reward is granted or recorded.
			/// </summary>
			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeCatullusStringsRewardGems * Resources.GreenGemUnit;
			}

			/// <summary>
			/// Yields the character widget before anything is recorded, so the progress flag and
			/// base.GiveReward run only after the task resumes past the "Done" animation. The flag
			/// is set before base.GiveReward, so it is already true while the base reward is being
			/// given. "Hide" runs last.
			/// </summary>
			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeCatullusStringsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// Starts the pigeon animation next to Catullus. showBubble is left untouched, so the
			/// base class's choice about the bubble stands.
			/// </summary>
			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				map["Level01-Catullus-Pigeons"].RunAnimation("Start");
			}

			public CollectibleCatullusStrings(Map owner) : base(
				owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				baseLevel: 0,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleCatullusStrings"])
			{
				// On the first visit, the introduction is queued as a task and the pigeons widget
				// stays, so OnCharacterAppearFirstTime can animate it. In every other status, the
				// pigeons widget is unlinked from the map at once.
				if (status == Status.FirstTime)
					m.Root.Tasks.Add(IntroduceTask);
				else
					map["Level01-Catullus-Pigeons"].Unlink();

				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}

			/// <summary>
			/// Same polling as London's PunkPin: it yields at least once, waits until the map is
			/// the top dialog with no camera target, and skips the introduction if the map is
			/// closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while(!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears after key building 0. Its reward, recorded by GiveRewardTask, is paid in gold
		/// units.
		/// </summary>
		private class CollectibleWomanBottles : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWomanBottlesRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWomanBottlesRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeWomanBottlesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// characterAlreadyIntroduced is true as soon as key building 0 is constructed, so
			/// reopening the map after that building exists does not wait for the event below. In
			/// every key-building collectible here, baseLevel equals (AppearsAfterKeyBuildingId +
			/// 1) * 10; for building 0 that is 10.
			/// </summary>
			public CollectibleWomanBottles(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 10,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleWomanBottles"])
			{
				// The handler stays attached and checks both the building id and the current
				// status on every call. Finishing any other building, or finishing building 0 once
				// the status is no longer FirstTime, returns false and does nothing. Only the
				// matching FirstTime case introduces the character and returns true.
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				// The blender goes on the "Char" child only when the status is Reward; other
				// statuses, or a missing "Char" widget, leave it untouched.
				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}
		}

		private class CollectibleSoldierBoards : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeSoldierBoardsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeSoldierBoardsRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeSoldierBoardsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			/// <summary>
			/// baseLevel follows (2 + 1) * 10 = 30 for key building 2.
			/// </summary>
			public CollectibleSoldierBoards(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 30,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleSoldierBoards"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}
		}

		private class CollectibleVirgilLeaves : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeVirgilLeavesRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeVirgilLeavesRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeVirgilLeavesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleVirgilLeaves(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 50,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleVirgilLeaves"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}
		}

		private class CollectibleCatullusBirds : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeCatullusBirdsRewardCollected;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			protected override Resources GetRewardResources()
			{
				// Catullus Birds is the only Rome collectible that pays in art units.
				return The.Config.RomeCatullusBirdsRewardArt * Resources.ArtUnit;
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeCatullusBirdsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleCatullusBirds(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 60,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleCatullusBirds"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}
		}

		private class CollectibleWomanRings : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWomanRingsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWomanRingsRewardGold * Resources.GoldUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeWomanRingsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleWomanRings(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 70,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleWomanRings"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				// The local named character is the pigeons widget, not the "Char" child handled
				// below under the name characterWidget.
				Widget character = map["Level71-RomanWoman-Pigeons"];

				// During FirstTime, the pigeons get a view culler with argument 700 and stay until
				// OnCharacterAppearFirstTime starts them. In any other status, they are unlinked
				// immediately.
				if (status == Status.FirstTime)
					MapViewCullerHelper.AttachViewCuller(character, 700);
				else
					character.Unlink();

				if (status == Status.Reward && Root.TryFind("Char", out Widget characterWidget))
					Toolbox.AttachSimpleAnimationBlender(characterWidget, 7);
			}

			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				// Starts the pigeons that the constructor kept only for the FirstTime status.
				map["Level71-RomanWoman-Pigeons"].RunAnimation("Start");
			}
		}

		private class CollectibleWarriorCopies : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 7;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWarriorCopiesRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				// Warrior Copies is the only Rome collectible that pays in science units.
				return The.Config.RomeWarriorCopiesRewardSci * Resources.ScienceUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeWarriorCopiesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleWarriorCopies(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 80,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleWarriorCopies"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}
		}

		private class CollectibleVirgilOars : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeVirgilOarsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeVirgilOarsRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeVirgilOarsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleVirgilOars(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 90,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleVirgilOars"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				// Same pigeons handling as WomanRings, using this collectible's own widget
				// "Level91-Virgil-Pigeons".
				Widget character = map["Level91-Virgil-Pigeons"];

				if (status == Status.FirstTime)
					MapViewCullerHelper.AttachViewCuller(character, 700);
				else
					character.Unlink();

				if (status == Status.Reward && Root.TryFind("Char", out Widget characterWidget))
					Toolbox.AttachSimpleAnimationBlender(characterWidget, 7);
			}

			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				map["Level91-Virgil-Pigeons"].RunAnimation("Start");
			}
		}

		private class CollectibleCatulusKisses : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeCatulusKissesRewardCollected;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeCatulusKissesRewardGold * Resources.GoldUnit;
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeCatulusKissesRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleCatulusKisses(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 100,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleCatulusKisses"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				if (status == Status.Reward && Root.TryFind("Char", out Widget character))
					Toolbox.AttachSimpleAnimationBlender(character, 7);
			}
		}

		private class CollectibleWomanCalls : BasicCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override bool IsRewardCollected()
			{
				return The.Progress.RomeWomanCallsRewardCollected;
			}

			protected override Resources GetRewardResources()
			{
				return The.Config.RomeWomanCallsRewardGems * Resources.GreenGemUnit;
			}

			protected override void GiveReward()
			{
				m.Root.Tasks.Add(GiveRewardTask);
			}

			private IEnumerator<object> GiveRewardTask()
			{
				characterRoot.RunAnimation("Done");
				yield return characterRoot;

				The.Progress.RomeWomanCallsRewardCollected = true;
				base.GiveReward();
				characterRoot.RunAnimation("Hide");
			}

			public CollectibleWomanCalls(Map owner) : base(
				owner,
				characterAlreadyIntroduced: owner.cityData.IsKeyBuildingConstructed(AppearsAfterKeyBuildingId),
				baseLevel: 110,
				metadata: GetCollectibleMetadataConfigs(owner.City)["CollectibleWomanCalls"])
			{
				m.OnAfterKeyBuildingContructed += buildingId => {
					if (buildingId == AppearsAfterKeyBuildingId && status == Status.FirstTime) {
						IntroduceCharacter();
						return true;
					}

					return false;
				};

				// Same pigeons handling as WomanRings, using the widget
				// "Level111-RomanWoman-Pigeons".
				Widget character = map["Level111-RomanWoman-Pigeons"];

				if (status == Status.FirstTime)
					MapViewCullerHelper.AttachViewCuller(character, 700);
				else
					character.Unlink();

				if (status == Status.Reward && Root.TryFind("Char", out Widget characterWidget))
					Toolbox.AttachSimpleAnimationBlender(characterWidget, 7);
			}

			protected override void OnCharacterAppearFirstTime(ref bool showBubble)
			{
				map["Level111-RomanWoman-Pigeons"].RunAnimation("Start");
			}
		}

		public class Events : CityEvents
		{
			protected override void CreateGenericEvents()
			{
				// The Rome offers are listed from the highest level down: 115, 92, 57, 27, 17.
				// This first offer is the only one whose second Resources value is an initializer
				// (GreenGem 5, Tech 500000) rather than a gold amount.
				AddOffer(115, "Level115-Offer", new Resources { GreenGem = 0, Tech = 0, Science = 0, Art = 1400000, Gold = 300 }, new Resources { GreenGem = 5, Tech = 500000 });
				AddOffer(92 , "Level92-Offer", new Resources { GreenGem = 0, Tech = 1500000, Science = 0, Art = 1000000 }, 400 * Resources.GoldUnit);
				AddOffer(57 , "Level57-Offer", new Resources { GreenGem = 0, Tech = 1000000, Science = 1000000, Art = 1000000 }, 600 * Resources.GoldUnit);
				AddOffer(27 , "Level27-Offer", new Resources { GreenGem = 10, Tech = 1400000, Science = 0, Art = 0 }, 300 * Resources.GoldUnit);
				AddOffer(17 , "Level17-Offer", new Resources { GreenGem = 10, Tech = 700000, Science = 0, Art = 0 }, 600 * Resources.GoldUnit);

				// Rome's only spot, at level 5, pays 650000 tech units.
				AddSpot(5 , "Level5-Spot", "Level5-Spot/CutScene", 650000 * Resources.TechUnit);
			}
		}
	}
}
