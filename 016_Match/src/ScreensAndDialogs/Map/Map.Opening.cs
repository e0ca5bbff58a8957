/*
 * Part of the Map screen that holds debug cheats for rewriting city progress, the scroll-bound
 * math, border tiling, resource fly-to-counter animations, the level start flow, map snapshots and
 * the tutorial coroutine that runs on entering the map. The cheats all edit the shared
 * cityData.Levels list, which holds one LevelStats per trunk level in order, and the branches
 * dictionary, which maps a trunk index to its branch count. AddCheatWithReopen and
 * AddCheatWithConditionalReopen turn cheats into menu items that rebuild the map afterwards. A
 * bullet click flows through BulletClicked into a NormalLevelTracker, then TrackerPlay, the
 * start-level dialog, a crossfade, Close and tracker.Play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Controls;
using Match.Gizmos;
using Match.Retention.DailyWheel;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>
		/// Sets the count of every booster type and every power-up type to 100.
		/// </summary>
		private void GetManyBoostsAndPowerUpsCheat()
		{
			foreach (var booster in Toolbox.GetEnumValues<BoosterType>())
			{
				Boosters.SetCount(booster, 100, null);
			}
			foreach (var powerUp in Toolbox.GetEnumValues<PowerUpType>())
			{
				PowerUps.SetCount(powerUp, 100, null);
			}
		}

		/// <summary>
		/// Queues the lottery coroutine in tasks rather than running it inline.
		/// </summary>
		private void CheatGenerateLottery()
		{
			tasks.Add(ShowLotteryTask());
		}

		/// <summary>
		/// Clears the daily event in every available city, then raises each unplayed level here
		/// (rating 0) to rating 1 and pads the trunk with 1-star entries before asking cityData to
		/// generate an event. The result goes back to AddCheatWithConditionalReopen, so the map is
		/// only rebuilt when an event was actually created.
		/// </summary>
		bool CheatGenerateDailyEvent()
		{
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				The.Progress.GetCityData(city).DailyEvent = null;
			}
			var levelsNotPlayed = cityData.Levels.Where(level => level.rating == 0);
					
			foreach(var level in levelsNotPlayed)
			{
				level.rating = 1;
			}
					
			// Padded entries get rating 1 and score 0; entries already present keep the ratings
			// set just above.
			AddMissingTrunkLevels(1);
					
			var dailyEventGenerated = cityData.GenerateDailyEvent(levels);
			if(dailyEventGenerated)
			{
				The.Progress.HasNewDailyEvent = true;
				cityData.HasNewGoals = true;
				Logger.Write("Started daily event \"{0}\" in {1}", cityData.DailyEvent.Word, city.Id());
			}
			return dailyEventGenerated;
		}

		/// <summary>
		/// Appending one entry marks the next trunk level as won, e.g. with 12 of 40 entries the
		/// 13th level gets 1 star and counts as a successful attempt. At the last level nothing is
		/// added and false is returned, so no reopen follows.
		/// </summary>
		bool CheatWinCurrentLevel()
		{
			if(cityData.Levels.Count < levels.Count)
			{
				var stats = new LevelStats {rating = 1, topScore = 0};
				cityData.Levels.Add(stats);
				The.Progress.LevelAttemptsStatistics.OnLevelPlayed(true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Like CheatWinCurrentLevel but with 3 stars, and it doesn't record an attempt in the
		/// statistics.
		/// </summary>
		bool CheatWinAllTiersCurrentLevel()
		{
			if (cityData.Levels.Count < levels.Count)
			{
				var stats = new LevelStats { rating = 3 };
				cityData.Levels.Add(stats);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Skipped in Las Vegas. Moves the chest regeneration time to the current server time,
		/// calls UpdateChest, then binds the chest to this map's city.
		/// </summary>
		private void CheatGenerateChest()
		{
			if (this.city != City.LasVegas) {
				The.Progress.ChestData.RegenerationTime = TimeServer.GetTime(false);
				The.Progress.UpdateChest();
				The.Progress.ChestData.City = (int) this.city;
			}
		}

		/// <summary>
		/// Adds up to ten 1-star wins and stops early at the end of the trunk, e.g. with 35 of 40
		/// done only 5 are added.
		/// </summary>
		void CheatWinTenLevels()
		{
			for (var i = 0; i < 10 && cityData.Levels.Count < levels.Count; i++) 
			{
				var stats = new LevelStats {rating = 1, topScore = 0};
				cityData.Levels.Add(stats);
				The.Progress.LevelAttemptsStatistics.OnLevelPlayed(true);
			}
		}

		/// <summary>
		/// Same bounds as CheatWinTenLevels, but with 3-star entries and no attempt statistics.
		/// </summary>
		void CheatWinAllTiersTenLevels()
		{
			for (var i = 0; i < 10 && cityData.Levels.Count < levels.Count; i++) 
			{
				var stats = new LevelStats {rating = 3};
				cityData.Levels.Add(stats);
			}
		}

		/// <summary>
		/// Pads the trunk to levels.Count - 1 entries, leaving the final level unplayed, e.g. 40
		/// levels with 10 done adds 29 entries. It syncs the building rush last level to the new
		/// count while the rush is active, then builds every key building but the last.
		/// </summary>
		void CheatWinAllLevelsExceptLast()
		{
			for (var i = 0; i < levels.Count - 1 && cityData.Levels.Count < levels.Count - 1; i++)
			{
				var stats = new LevelStats {rating = 1};
				cityData.Levels.Add(stats);
			}
			if (BuildingRush.IsActiveTimeSafe(The.Progress, city))
			{
				BuildingRush.SetLastLevel(The.Progress, city, cityData.Levels.Count);
			}
			CheatBuildAllKeyBuildings(true);
		}

		/// <summary>
		/// Pads the trunk with rating-0 entries and every branch with default stats. It also stops
		/// the key-building tutorials from showing.
		/// </summary>
		void CheatUnlockAllLevelsAndBranches()
		{
			AddMissingTrunkLevels();
			AddMissingBranchLevels();
			dontShowKeyBuildingTutorials = true;
		}

		void CheatUnlockAllTrunkLevels()
		{
			AddMissingTrunkLevels();
			dontShowKeyBuildingTutorials = true;
		}

		/// <summary>
		/// Raises each rating by one, capped at 3, so 2 becomes 3 and 3 stays 3.
		/// </summary>
		void CheatProgressAllOneTier()
		{
			ChangeAllProgress(stats => stats.rating = Math.Min(stats.rating + 1, 3));
		}

		/// <summary>
		/// Lowers each rating by one, floored at 0.
		/// </summary>
		void CheatRegressAllOneTier()
		{
			ChangeAllProgress(stats => stats.rating = Math.Max(stats.rating - 1, 0));
		}

		/// <summary>
		/// Applies action to every trunk entry and then every branch entry, after padding both to
		/// full length. The trunk must be padded first, because branch lookups index
		/// cityData.Levels by the branch key.
		/// </summary>
		void ChangeAllProgress(System.Action<LevelStats> action)
		{
			AddMissingTrunkLevels();
			foreach (var level in cityData.Levels)
			{
				action(level);
			}
			AddMissingBranchLevels();
			// branches maps a trunk index (Key) to its branch count (Value). The branch stats live
			// in that trunk entry's BranchLevels.
			foreach (var level in branches.SelectMany(branch => cityData.Levels[branch.Key].BranchLevels))
			{
				action(level);
			}
			dontShowKeyBuildingTutorials = true;
		}

		/// <summary>
		/// Appends entries until the trunk matches levels.Count. Existing entries are left
		/// untouched, and nothing happens if the trunk is already that long.
		/// </summary>
		private void AddMissingTrunkLevels(int rating = 0, int score = 0)
		{
			while(cityData.Levels.Count < levels.Count) 
			{
				var stats = new LevelStats {rating = rating, topScore = score};
				cityData.Levels.Add(stats);
			}
		}

		/// <summary>
		/// Creates each missing BranchLevels list and pads it to branch.Value default entries. The
		/// trunk must already hold an entry at every branch key, or the indexer fails.
		/// </summary>
		private void AddMissingBranchLevels()
		{
			foreach (var branch in branches)
			{
				if (cityData.Levels[branch.Key].BranchLevels == null)
				{
					cityData.Levels[branch.Key].BranchLevels = new List<LevelStats>();
				}
				var branchStats = cityData.Levels[branch.Key].BranchLevels;
				while (branchStats.Count < branch.Value)
				{
					branchStats.Add(new LevelStats());
				}
			}
		}
		
		/// <summary>
		/// Registers a menu item that runs the cheat and then always rebuilds the map, passing
		/// progressAdvanceBranch (default -2) through to Reopen.
		/// </summary>
		void AddCheatWithReopen(RainbowDash.Section section, string name, System.Action action, int progressAdvanceBranch = -2)
		{
			section.Item(name, () => {
				action();
				Reopen(progressAdvanceBranch, false);
			}, null, false);
		}

		/// <summary>
		/// Rebuilds the map only when the cheat reports a change.
		/// </summary>
		void AddCheatWithConditionalReopen(RainbowDash.Section section, string name, Func<bool> action, int progressAdvanceBranch = -2)
		{
			section.Item(name, () => {
				if (action())
				{
					Reopen(progressAdvanceBranch, false);
				}
			}, null, false);
		}

		/// <summary>
		/// Marks the key buildings as built; with exceptLast the final one is left as is, e.g. for
		/// 5 buildings only indices 0–3. It also flags the city-specific building rewards as
		/// collected in San Francisco and New York.
		/// </summary>
		void CheatBuildAllKeyBuildings(bool exceptLast)
		{
			if (exceptLast)
			{
				for(var i = 0; i < cityData.KeyBuildings.Count - 1; i++)
				{
					cityData.KeyBuildings[i] = true;
				}
			}
			else
			{
				for(var i = 0; i < cityData.KeyBuildings.Count; i++)
				{
					cityData.KeyBuildings[i] = true;
				}
			}
			if (city == City.SanFrancisco)
			{
				The.Progress.SanFranciscoPaintBuildingRewardCollected = true;
				The.Progress.SanFranciscoPipesRewardCollected = true;
			}
			if (city == City.NewYork)
			{
				The.Progress.NewYorkPlantsRewardCollected = true;
				The.Progress.NewYorkTaxiCashRewardCollected = true;
			}
		}

		/// <summary>
		/// Gives every trunk level 3 stars. Levels that have branches get a fresh BranchLevels list
		/// of branchCount 3-star entries, which replaces any earlier branch stats.
		/// </summary>
		private void CheatWinAllLevels()
		{
			for(var level = 0; level < levels.Count; level++)
			{
				if (level >= cityData.Levels.Count)
				{
					cityData.Levels.Add(new LevelStats());
				}
				var levelStats = cityData.Levels[level];
				// Levels with no branch entry get 0 here and skip the branch step.
				var branchCount = branches.GetValueOrDefault(level);
				if (branchCount > 0)
				{
					levelStats.BranchLevels = new List<LevelStats>();
					foreach (var branch in levelStats.BranchLevels)
					{
						branch.rating = 3;
					}
					for (var k = 0; k < branchCount; k ++)
					{
						levelStats.BranchLevels.Add(new LevelStats {rating = 3});
					}
				}
				levelStats.rating = 3;
			}
			// Also sets to 3 any trunk entries beyond levels.Count, which the loop above never
			// visits.
			foreach (var level in cityData.Levels)
			{
				level.rating = 3;
			}
			while (cityData.Levels.Count < levels.Count)
			{
				cityData.Levels.Add(new LevelStats {rating = 3});
			}
			dontShowKeyBuildingTutorials = true;
		}

		private void CheatCompleteResourcePort()
		{
			cityData.ResourcePortConstructed = true;
			cityData.ResourcePortLevel = 5;
		}

		/// <summary>
		/// Walks the configured resource buildings by index, so cityData.ResourceBuildings must
		/// have at least as many entries. A building with a configured SpecificType only gets that
		/// type and keeps its level. Any other building becomes Industrial at level 2.
		/// </summary>
		private void CheatCompleteResourceBuildings()
		{
			for (var i = 0; i < cityConfig.ResourceBuildings.Count; ++i) {
				var resourceBuilding = cityData.ResourceBuildings [i];
				var descr = cityConfig.ResourceBuildings [i];
				if (descr.SpecificType != ResourceBuildingType.None) {
					resourceBuilding.Type = descr.SpecificType;
					continue;
				}
				resourceBuilding.Type = ResourceBuildingType.Industrial;
				resourceBuilding.Level = 2;
			}
		}

		private void CheatCompleteAllSecondaryObjectives()
		{
			foreach(var objective in cityData.SecondaryLevels)
			{
				objective.Status = SecondaryLevelStatus.Activated;
			}
		}

		/// <summary>
		/// Reef cities delegate to CityTools.CheatComplete. Other cities chain the individual
		/// cheats, this time building every key building including the last.
		/// </summary>
		private void CheatFullCompletion()
		{
			if (city.IsReef())
			{
				CityTools.CheatComplete(city, The.Progress);
			}
			else
			{
				CheatWinAllLevels();
				CheatCompleteAllSecondaryObjectives();
				CheatCompleteResourceBuildings();
				CheatCompleteResourcePort();
				CheatBuildAllKeyBuildings (false);
			}
		}


		/// <summary>
		/// Computes the allowed range for the view centre in map coordinates, based on
		/// ScrollingMode. The centre is normally kept half a view from each edge. In Horizontal
		/// mode X runs from half the view width to the map width minus that, and collapses to the
		/// minimum when the map is narrower than the view (e.g. view 1000 and map 3000 gives
		/// 500–2500, while map 800 gives 500–500). Y is pinned at half the view height.
		/// </summary>
		protected virtual void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, float viewScale, bool addScrollArea = true)
		{
			if (ScrollingMode == ScrollMode.Horizontal)
			{
				float minScrollOffsetX = viewSize.X / 2, maxScrollOffsetX = map.Width - minScrollOffsetX;
				if (maxScrollOffsetX < minScrollOffsetX)
				{
					maxScrollOffsetX = minScrollOffsetX;
				}
				float minScrollOffsetY = viewSize.Y / 2, maxScrollOffsetY = minScrollOffsetY;
				// When Toolbox.IsIPhoneX() is true, both bounds of one axis shift by 60 units. It
				// is X in landscape and Y in portrait, so the range moves without shrinking.
				// BalloonRace uses the unscaled 60; other cities scale it by viewScale.
				if (Toolbox.IsIPhoneX())
				{
					float offsetByNotch = 60 * (city == City.BalloonRace ? 1 : viewScale);
					if (!The.Application.IsPortraitOrientation)
					{
						minScrollOffsetX += offsetByNotch;
						maxScrollOffsetX += offsetByNotch;
					}
					else
					{
						minScrollOffsetY += offsetByNotch;
						maxScrollOffsetY += offsetByNotch;
					}
				}
				min = new Vector2(minScrollOffsetX, minScrollOffsetY);
				max = new Vector2(maxScrollOffsetX, maxScrollOffsetY);
			}
			else if (ScrollingMode == ScrollMode.HorizontalMixed)
			{
				// In HorizontalMixed both axes scroll within the map. On IsIPhoneX devices the
				// minimum rises by 60·viewScale on X (landscape) or Y (portrait), and the Y
				// maximum drops by 40·viewScale. The clamps below run after these insets, so a max
				// below its min collapses onto the min.
				float minScrollOffsetX = viewSize.X / 2, maxScrollOffsetX = map.Width - minScrollOffsetX;
				float minScrollOffsetY = viewSize.Y / 2, maxScrollOffsetY = map.Height - minScrollOffsetY;
				if (Toolbox.IsIPhoneX())
				{
					float offsetByLeftNotch = 60 * viewScale;
					float offsetByTopBottomNotch = 40 * viewScale;
					if (!The.Application.IsPortraitOrientation)
					{
						minScrollOffsetX += offsetByLeftNotch;
					}
					else
					{
						minScrollOffsetY += offsetByLeftNotch;
					}
					maxScrollOffsetY -= offsetByTopBottomNotch;
				}
				if(maxScrollOffsetX < minScrollOffsetX)
				{
					maxScrollOffsetX = minScrollOffsetX;
				}
				if(maxScrollOffsetY < minScrollOffsetY)
				{
					maxScrollOffsetY = minScrollOffsetY;
				}
				min = new Vector2(minScrollOffsetX, minScrollOffsetY);
				max = new Vector2(maxScrollOffsetX, maxScrollOffsetY);
			}
			else if (ScrollingMode == ScrollMode.Captured)
			{
				// Captured mode pulls both bounds inward on each axis by MaxScrollOffset, plus the
				// same device insets as HorizontalMixed. Unlike the two modes above, max isn't
				// clamped to min here.
				min = viewSize / 2;
				max = map.Size - viewSize / 2;
				min.Y = 0 + viewSize.Y / 2 + MaxScrollOffset;
				min.X = 0 + viewSize.X / 2 + MaxScrollOffset;
				max.Y = map.Height - viewSize.Y / 2 - MaxScrollOffset;
				max.X = map.Width - viewSize.X / 2 - MaxScrollOffset;
				if (Toolbox.IsIPhoneX()) 
				{
					if (Application.Instance.IsPortraitOrientation) 
					{
						min.Y += 60 * viewScale;
					}
					else 
					{
						min.X += 60 * viewScale;
					}
					max.Y -= 40 * viewScale;
				}
			} 
			else
			{
				// Default mode uses the plain half-view inset. With addScrollArea, both ends are
				// widened by the vector AddScrollArea() returns.
				min = viewSize / 2;
				max = map.Size - viewSize / 2;
				if (addScrollArea)
				{
					min = min - AddScrollArea();
					max = max + AddScrollArea();
				}
			}
		}

		/// <summary>
		/// Calculates the scroll minimum and maximum.
		/// </summary>
		/// <param name="min">Min.</param>
		/// <param name="max">Max.</param>
		protected virtual void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			// Forwards to the full overload using the current viewScale field.
			CalcScrollMinMax(viewSize, out min, out max, viewScale, addScrollArea);
		}

		/// <summary>
		/// Draws borders of the generated map.
		/// </summary>
		private void DrawBorder()
		{
			// Tiles a border texture behind the map when the view can reach past the map edge. No
			// tiles are drawn for MutableCity with tile drawing off, either BigBarrierReef city,
			// or BBQParty.
			if (city == City.MutableCity && !MutableCity.Config.DrawTiles)
			{
				return;
			}
			if (city == City.BigBarrierReef || city == City.BigBarrierReef2)
			{
				return;
			}
			if (city == City.BBQParty)
			{
				return;
			}
			// The scale is raised to at least MapScaleMin before the visible area is computed.
			float viewScale = this.viewScale;
			if (viewScale < MapScaleMin)
			{
				viewScale = MapScaleMin;
			}
			var childSize = RealRootSize() * AdjustViewScale(viewScale);
			if (Toolbox.IsIPhoneX())
			{
				childSize += new Vector2(120, 120) * viewScale;
			}
			Vector2 min;
			Vector2 max;
			// Reuses the scroll bounds without the extra scroll area. If viewPos lies inside them
			// the view stays within the map and the border is skipped, except in the Sweetheart
			// Island cities and Las Vegas, where it is always drawn.
			CalcScrollMinMax(childSize, out min, out max, viewScale, false);
			var localViewPos = viewPos;
			bool gainAdditionalDecoration = localViewPos.X >= min.X && localViewPos.Y >= min.Y
				&& localViewPos.X <= max.X && localViewPos.Y <= max.Y;
			bool isNecessaryToDraw = city == City.SweetheartIsland
			                         || city == City.LasVegas
			                         || city == City.SweetheartIsland2
			                         || !gainAdditionalDecoration;
			if (isNecessaryToDraw)
			{
				// Covers the visible rectangle with cells aligned to multiples of the texture
				// size. Floor keeps negative coordinates in the right cell, e.g. with 256-unit
				// tiles, X from -300 to 700 gives cells -2 to 2, five columns.
				var worldPos1 = localViewPos - childSize / 2;
				var worldPos2 = localViewPos + childSize / 2;
				Vector2 borderTextureSize = new Vector2(borderTexture.ImageSize.Width, borderTexture.ImageSize.Height);
				int firstCellX = (int)Math.Floor(worldPos1.X / borderTextureSize.X);
				int firstCellY = (int)Math.Floor(worldPos1.Y / borderTextureSize.Y);
				int lastCellX = (int)Math.Floor(worldPos2.X / borderTextureSize.X);
				int lastCellY = (int)Math.Floor(worldPos2.Y / borderTextureSize.Y);
				Renderer.Blending = Blending.Alpha;
				Renderer.Shader = ShaderId.Diffuse;
				for (int x = firstCellX; x <= lastCellX; x++)
				{
					for (int y = firstCellY; y <= lastCellY; y++)
					{
						var pos = new Vector2(borderTextureSize.X * x, borderTextureSize.Y * y);
						Renderer.DrawSprite(borderTexture, Color4.White, pos, borderTextureSize, Vector2.Zero, Vector2.One);
					}
				}
			}
		}

		/// <summary>
		/// Returns the widget a flying resource lands on and whose "Collected" animation plays.
		/// Tournament uses the tournament badge's CollectFx node, and an unhandled type throws.
		/// </summary>
		Widget GetCollectFXGroup(FlyResourceType resType)
		{
			switch (resType)
			{
				case FlyResourceType.Tech:
					return Root["ResBar/TechIcon"];
				case FlyResourceType.Art:
					return Root["ResBar/ArtIcon"];
				case FlyResourceType.Science:
					return Root["ResBar/ScienceIcon"];
				case FlyResourceType.GreenGem:
					return Root["ResBar/GemsIcon"];
				case FlyResourceType.Gold:
					return Root["ResBar/CoinsIcon"];
				case FlyResourceType.Tournament:
					return ((Match.Tournament.IMapInternalsForTournament)this).TournamentBadge["CollectFx"];
				default:
					throw new Lime.Exception("No collect fx group for " + resType);
			}
		}

		/// <summary>
		/// Looks up the landing widget before cloning, so an unsupported type throws before any
		/// node is added. Any type not matched below, Gold included, clones the gold prototype.
		/// </summary>
		protected void FlyResource(Vector2 pos, Vector2 scale, FlyResourceType type, System.Action onFinish = null)
		{
			Widget anim;
			Widget stopFx = GetCollectFXGroup(type);
			if (type == FlyResourceType.Tech) {
				anim = flyingTechProto.DeepCloneFast() as Widget;
			} else if (type == FlyResourceType.Art) {
				anim = flyingArtProto.DeepCloneFast() as Widget;
			} else if (type == FlyResourceType.Science) {
				anim = flyingSciProto.DeepCloneFast() as Widget;
			} else if (type == FlyResourceType.GreenGem) {
				anim = flyingGemProto.DeepCloneFast() as Widget;
			} else if (type == FlyResourceType.Tournament) {
				anim = flyingTournamentScoreProto.DeepCloneFast() as Widget;
			} else {
				anim = flyingGoldProto.DeepCloneFast() as Widget;
			}
			flyingResourcesContainer.AddNode(anim);
			Widget root = anim["Spline"];
			// Spline points are stored relative to the spline widget's size, so both positions are
			// divided by root.Size. The end point is the centre of the landing widget, converted
			// into flyingResourcesContainer space.
			root.Find<SplinePoint>("Start").Position = pos / root.Size;
			root.Find<SplinePoint>("End").Position = stopFx.CalcTransitionToSpaceOf(flyingResourcesContainer) * (stopFx.Size * 0.5f) / root.Size;
			anim["MarbleGroup"].Scale *= scale;
			// Update(0) applies the new spline positions before the start animation runs.
			anim.Update(0);
			anim.RunAnimation("Start");
			// On arrival the clone is removed and counters for this type are refreshed.
			// "Collected" plays only if the landing widget isn't already animating, so icons
			// arriving together don't restart it.
			anim.AnimationStopped += () => {
				anim.Unlink();
				RefreshMoneyAndResources(type, false);
				if (stopFx.IsStopped)
				{
					stopFx.RunAnimation("Collected");
				}
				onFinish.SafeInvoke();
			};
			// A random speed between 0.8 and 1.2 keeps several icons launched together from moving
			// in lockstep.
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
		}

		/// <summary>
		/// Forwards the lives-purchase analytics event unchanged, adding "map" as the optional
		/// placement string.
		/// </summary>
		void BuyLivesKontagentEventHandler(string name, int valie, int tier, string details1, string details2, string details3)
		{
			Kontagent.FireEvent(name, valie, tier, details1, details2, details3, new Optional<string>("map"), null, false);
		}

		/// <summary>
		/// Ignores clicks while closing, when CheckVacationIsOver(false) is true, or while a child
		/// dialog is open.
		/// </summary>
		protected virtual void BulletClicked(int level, int subLevel)
		{
			if (closing || CheckVacationIsOver(false) || childDialog != null)
			{
				return;
			}
			// Out of lives outside Las Vegas and without infinite lives, the NeedLives dialog
			// opens instead. Its callback checks whether lives are now above zero; if so it
			// refreshes the lives and gold display and re-enters BulletClicked with the same
			// level, so the start flow resumes.
			if (The.Progress.Lives == 0 && city != City.LasVegas && !The.Progress.InfiniteLives()) {
				childDialog = NeedLives.Show (city, () => {
					if (The.Progress.Lives > 0) {
						LivesChanged ();
						RefreshMoneyAndResources (false, RefreshFlags.Gold);
						BulletClicked (level, subLevel);
					}
				}, BuyLivesKontagentEventHandler);
				return;
			}
			var collectibles = basicCollectibles;
			// Yields the dialog marker name and icon path of the first basic collectible that has
			// an item on the given level, or null when none does.
			Func<int, Tuple<string, string>> getActivatingMarker = levelIndex => collectibles
				.Where(collectible => collectible.HasItemOnLevel(levelIndex))
				.Select(collectible => new Tuple<string, string>(collectible.GetDialogMarkerName(), collectible.GetIconTexturePath()))
				.FirstOrDefault();
			// A negative subLevel means the trunk level; otherwise it indexes that level's
			// branches. Stars stay 0 for unplayed levels or missing branch entries, e.g. level 5
			// with subLevel 1 reads the second branch's rating.
			int stars = 0;
			if (level < cityData.Levels.Count)
			{
				var levelData = cityData.Levels[level];
				if (subLevel < 0)
				{
					stars = levelData.rating;
				}
				else if (levelData.BranchLevels != null && subLevel < levelData.BranchLevels.Count)
				{
					stars = levelData.BranchLevels[subLevel].rating;
				}
			}
			var tracker = new NormalLevelTracker(city, levels, level, subLevel, stars, haveDailyEvent, getActivatingMarker);
			TrackerPlay(tracker);
		}

		/// <summary>
		/// Shows the tracker's start-level dialog with callbacks. updateUI refreshes gold and
		/// onNeedReopen sets a flag; reopen rebuilds the map only if that flag was set earlier.
		/// </summary>
		public void TrackerPlay(NormalLevelTracker tracker, System.Action onPlay = null)
		{
			bool needReopen = false;
			Action updateUI = new Action(() =>
			{
				RefreshMoneyAndResources(false, RefreshFlags.Gold);
			});
			Action reopen = new Action(() =>
			{
				if (needReopen)
				{
					Reopen();
				}
			});
			Action onNeedReopen = new Action(() =>
			{
				needReopen = true;
			});
			Dialog startLevelDialog = null;
			// Declared separately first so the closure below can reference the dialog it is
			// assigned from.
			startLevelDialog = childDialog = tracker.ShowStartLevelDialog(new Action(() =>
			{
				onPlay.SafeInvoke();
				// Both paths hide Root, call OnClosing, block menu clicks and pause social updates
				// before the crossfade. When it completes they close the map and start the level.
				// With the flag set, the start dialog stays up and is closed at that point.
				if (TransitionFromStartLevelDialogEnabled)
				{
					Root.Visible = false;
					OnClosing();
					inGameMenuControl.DisableClicks = true;
					Match.Social.SocialActionsManager.PauseUpdate = true;
					new ScreenCrossfadeScene(city.CrossfadeToGameScenePath(), () =>
					{
						if (startLevelDialog != null)
						{
							startLevelDialog.Close();
						}
						Close();
						tracker.Play();
					});
				}
				else
				{
					// Without the flag, a snapshot of the map is pushed into the world before Root
					// is hidden, so the map stays visible during the crossfade. The snapshot is
					// disposed once the crossfade ends.
					Image placeholder = RenderMapToTexture();
					The.World.PushNode(placeholder);
					Root.Visible = false;
					OnClosing();
					inGameMenuControl.DisableClicks = true;
					Match.Social.SocialActionsManager.PauseUpdate = true;
					new ScreenCrossfadeScene(city.CrossfadeToGameScenePath(), () =>
					{
						placeholder.UnlinkAndDispose();
						Close();
						tracker.Play();
					});
				}
			}), updateUI, reopen, onNeedReopen, !TransitionFromStartLevelDialogEnabled);
		}

		/// <summary>
		/// Renders Root's children into a square texture 1.5 times the larger world dimension, e.g.
		/// a 1024×768 world gives 1536×1536. If Root has no positive size, the texture is returned
		/// without being drawn into.
		/// </summary>
		private RenderTexture RenderMapToRenderTextureSpecial()
		{
			int textureSize = (int)(Math.Max(The.World.Width, The.World.Height) * 1.5);
			RenderTexture renderTexture = new RenderTexture(textureSize, textureSize, RenderTextureFormat.Rgba8888);
			var chain = new RenderChain();
			
			if (Root.Width > 0 && Root.Height > 0)
			{
				var widgetsToHide = new[]
				{
					Root["CommonEasy"],
					Root["CommonHard"],
					Root["UI"],
					Root["HardWayGroup"],
					Root["EasyWayGroup"],
					Root["TopContainer"],
					Root["ChestEpicGroup"]
				};
				// The listed UI widgets are hidden for the capture, and their previous visibility
				// is recorded so it can be restored afterwards.
				var visibilityState = new bool[widgetsToHide.Length];
				for (int i = 0; i < widgetsToHide.Length; i++)
				{
					visibilityState[i] = widgetsToHide[i].Visible;
					widgetsToHide[i].Visible = false;
				}
				// Scissor testing, render target, viewport and projection are all switched for the
				// capture and restored afterwards in reverse.
				bool scissorState = Renderer.ScissorTestEnabled;
				if (scissorState)
				{
					Renderer.ScissorTestEnabled = false;
				}
				renderTexture.SetAsRenderTarget();
				var oldViewport = Renderer.Viewport;
				Renderer.Viewport = new WindowRect { X = 0, Y = 0, Width = textureSize, Height = textureSize };
				Renderer.ClearRenderTarget(0, 0, 0, 0);
				Renderer.PushProjectionMatrix();
				var halfTextureSize = textureSize / 2;
				// Centres the projection on Root's centre, e.g. texture 1536 and Root width 2000
				// give left = -768 + 1000 = 232 and right = 1768.
				var left = -halfTextureSize + Root.Width / 2;
				var bottom = -halfTextureSize + Root.Height / 2;
				var right = left + textureSize;
				var top = bottom + textureSize;
				Renderer.SetOrthogonalProjection(left, bottom, right, top);
				// Only Root's children are added to the chain, not Root itself.
				for (var node = Root.Nodes.FirstOrNull(); node != null; node = node.NextSibling)
				{
					node.AddToRenderChain(chain);
				}
				chain.RenderAndClear();
				renderTexture.RestoreRenderTarget();
				Renderer.Viewport = oldViewport;
				Renderer.PopProjectionMatrix();
				if (scissorState)
				{
					Renderer.ScissorTestEnabled = true;
				}

				for (int i = 0; i < widgetsToHide.Length; i++)
				{
					widgetsToHide[i].Visible = visibilityState[i];
				}
			}

			return renderTexture;
		}

		/// <summary>
		/// Keeps one cached render texture, disposing and recreating it only when the world size
		/// differs from its size.
		/// </summary>
		private Image RenderMapToTexture()
		{
			var width = (int)The.World.Size.X;
			var height = (int)The.World.Size.Y;
			if (mapRenderTexture == null ||
				mapRenderTexture.ImageSize.Width != width ||
				mapRenderTexture.ImageSize.Height != height) {
				if (mapRenderTexture != null) {
					mapRenderTexture.Dispose();
					mapRenderTexture = null;
				}
				mapRenderTexture = new RenderTexture(width, height, RenderTextureFormat.Rgba8888);
			}
			Root.RenderToTexture(mapRenderTexture, new RenderChain(), true);
			return new Image(mapRenderTexture);
		}

		/// <summary>
		/// Coroutine that runs the map's on-entry tutorials. After a short initial wait it needs
		/// three consecutive idle frames: any open dialog, tutorial, camera move, drag lock,
		/// worker, fly-to, running animation or disabled menu button resets the count. Each later
		/// step checks closing and stops the coroutine if the map is closing.
		/// </summary>
		private IEnumerator<object> ShowOnEnterMapTutorials()
		{
			var btnMenu = Root.Button("BtnMenu");
			yield return 0.1f;
			var frames = 0;
			while (true) {
				if (!IsTopDialog() || TutorialDialog.Instance != null || camera != null || lockDragging || handlingRunningWorker || flyingToViewTarget || !Root.IsStopped || !btnMenu.Enabled) {
					frames = 0;
				} else if (++frames == 3) {
					break;
				}
				yield return 0;
			}
			if (closing)
			{
				yield break;
			}

			// Stores the current app version as seen when none is stored yet.
			if (string.IsNullOrEmpty(The.Progress.WhatsNewSeenVersion)) {
				The.Progress.WhatsNewSeenVersion = The.Application.GetVersion();
				The.ApplicationData.Save();
			}
			// Обучение(подсветка) на карте в Сиднее при merge ресурсных зданий
			if (The.Progress.SydneyResBuildingMergingTutorialShown == false)
			{
				The.Progress.SydneyResBuildingMergingTutorialShown = true;
				The.ApplicationData.Save();
				// Finds the first resource building that is already built but has no type, and
				// targets the plate widget named after its configured Levels.
				var rbNumber = -1;
				for (int i = 0; i < cityData.ResourceBuildings.Count; i ++)
				{
					var resBuilidng = cityData.ResourceBuildings[i];
					if (resBuilidng.AlreadyBuilt && resBuilidng.Type == ResourceBuildingType.None)
					{
						rbNumber = i;
						break;
					}
				}
				var tutorialTarget = rbNumber >= 0 ? Root.TryFind<Widget>($"ExtendedBuildPlate{cityConfig.ResourceBuildings[rbNumber].Levels}") : null;
				if (tutorialTarget != null)
				{
					ZoomAndFlyTo(tutorialTarget);
					// Waits for the fly-to to finish before showing the tutorial.
					while(flyingToViewTarget)
					{
						yield return 0;
					}
					yield return ShowMapTutorialTask("[11923]Sydney RB merging tutorial", tutorialTarget);
				}
			}
			if (The.Progress.Lives < The.Progress.GetMaxLives()
				&& !TutorialType.MapViewLoseLife.IsShown()
			)
			{
				// Each one-time tutorial is marked shown before it is displayed.
				TutorialType.MapViewLoseLife.SetAsShown();
				yield return ShowMapTutorialTask("[427]THIS INDICATES AMOUNT OF LIVES YOUR HAVE", Root["Lives"]);
			}
			if (closing)
			{
				yield break;
			}
			// Uses the highest attempt count among level entries or TopLevelAttempts, e.g.
			// attempts {1, 3, 2} with TopLevelAttempts 2 gives 3, which passes the > 1 check.
			var localUserLevelAttempts = cityData.Levels.Count > 0 ?
				Mathf.Max(cityData.Levels.Max(ld => ld.attempts), cityData.TopLevelAttempts) : cityData.TopLevelAttempts;
			if(localUserLevelAttempts > 1 && !TutorialType.MapViewTwoAttempts.IsShown())
			{
				TutorialType.MapViewTwoAttempts.SetAsShown();
				yield return ShowMapTutorialTask("[429]IF YOU NEED ANYTHING IN YOUR JOURNEY, VISIT OUR SHOP", Root["StoreGroup"]);
			}
			if(closing)
			{
				yield break;
			}
			if (!TutorialType.MapSeparateResourceBanks.IsShown() && city != City.MutableCity && city != City.LasVegas && !city.IsEventCity())
			{
				TutorialType.MapSeparateResourceBanks.SetAsShown();
				yield return ShowSeparateResourceBanksTutorialTask();
			}
			if (closing)
			{
				yield break;
			}
			if (!TutorialType.Passport.IsShown() &&
				Toolbox.IsPassportAvailable() &&
				!city.IsEverest() &&
				city != City.LasVegas &&
				!city.IsReef())
			{
				yield return ShowPassportTutorialTask();
			}
			if (closing)
			{
				yield break;
			}
			if (!city.IsEverest())
			{
				yield return ShowHonoraryRewardTask();
			}
			if (closing)
			{
				yield break;
			}
			if (!city.IsEverest())
			{
				yield return ShowPromoTask();
			}
			if (closing)
			{
				yield break;
			}
			// The chest tutorial needs a chest regenerating in this city. The treasure-spot
			// tutorial is added to tasks rather than awaited, so the steps below don't wait for
			// it.
			if (city != City.LasVegas
			    && !city.IsEverest()
				&& !city.IsReef()
				&& RewardCalendar.Enabled == false)
			{
				if (!TutorialType.Chest.IsShown()
				    && The.Progress.ChestData.Status == ChestData.ChestStatus.Regeneration
				    && The.Progress.ChestData.City == (int)city
				)
				{
					TutorialType.Chest.SetAsShown();
					yield return ShowMapTutorialTask(GetTreasureLocationMessage(), Root["Chest"], false, true);
				}

				tasks.Add(ShowTreasureSpotTutorialTask());
			}
			
			if (city == City.LasVegas)
			{
				yield return ShowOnEnterMapLVTutorials();
			}

			if (closing)
			{
				yield break;
			}

			// Waits until popups are allowed and no fly-to is running. The marathon flags and
			// start count are then saved before the handler runs.
			if (IsMarathonActive() && !The.Progress.MarathonBeginningHandled)
			{
				while (!CanShowPopups() || flyingToViewTarget)
				{
					yield return 0;
				}
				The.Progress.MarathonBeginningHandled = true;
				The.Progress.MarathonStartCount += 1;
				The.ApplicationData.Save();
				yield return HandleMarathonBeginningTask();
			}

			// The travel jar tutorial shows when PiggyBankTutorialShownTime isn't effective for
			// the current unlock range.
			bool isTravelJarUnlockedEarlier = The.Progress
				.GetTravelJarCurrentUnlockRange()
				.IsEffective(The.Progress.PiggyBankTutorialShownTime);

			if (The.Config.IsTravelJarAvailable(null, true) && !isTravelJarUnlockedEarlier && this.city.IsEligibleForTravelJar())
			{
				yield return ShowTravelJarTutorial();
			}

			// Same pattern for the building rush, using the stored tutorial date against the
			// configured unlock range.
			bool isBuildingRushUnlockedEarlier = The.Config.BuildingRushUnlockRange
				.IsEffective(The.Progress.BuildingRushTutorialShownDate);

			if (
				BuildingRush.IsActive(The.Progress, city) &&
				!isBuildingRushUnlockedEarlier
				)
			{
				yield return ShowBuildingRushTutorial();
			}
		}

		/// <summary>
		/// Picks the first marathon target not yet reached, i.e. where MarathonStartLevel + target
		/// - 1 is at or beyond the completed count. For example, start 10, targets {3, 5, 10} and
		/// 14 entries give index 1. If every target is already reached, the index stays 0. It then
		/// creates the goal slot, wires its click handler and plays the medal animation for that
		/// index.
		/// </summary>
		private void CreateMarathonGoal()
		{
			int lvlIndex = 0;
			int[] availableMarathonTargets = The.Config.GetMarathonTargets();
			for (int i = 0; i < availableMarathonTargets.Length; i++)
			{
				if (The.Progress.MarathonStartLevel + availableMarathonTargets[i] - 1 >= (cityData.Levels.Count))
				{
					lvlIndex = i;
					break;
				}
			}
			marathonGoal = goals.CreateGoal(0, "Marathon");
			marathonGoal.Clicked = MarathonIcoClicked;
			marathonGoal.Slot["Path"].RunAnimation(GetMarathonMedalName(lvlIndex));
		}
	}
}
