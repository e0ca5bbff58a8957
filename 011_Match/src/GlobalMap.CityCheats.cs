/*
 * Cheat actions for the global map. For one reskinnable city it builds a menu section with
 * activate, deactivate, remove bundle, reset progress and, for puzzle event cities, complete. It
 * also plays the intro cruise-ship levels behind a cloud transition, in two variants;
 * StartCruiseShipLevels uses the new one. Other helpers reset game progress or complete every
 * event, puzzle and decorative city. Most of these work on the shared The.Progress and The.Config,
 * and run longer work as tasks on Root or The.World.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.PuzzleEvent;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using RainbowDash;

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		private void CreateReskinnableCityCheats(Section s, string id, City city)
		{
			Section section = CreateReskinnableCitySection(s, id, city);
			// Computed once when the section is built, so the Activate and Deactivate predicates
			// keep this value until the map reinitializes or reopens.
			bool active = ReskinnableCityConfig.GetReskinnableCityId(city) == id && ReskinnableCityConfig.GetReskinnableCityUnlockRange(city).IsEffective(TimeServer.GetTime(), The.Progress);
			section.Item("Activate", delegate
			{
				ReskinnableCityConfig.ActivateReskinnableCityCheat(city, id);
				// Saved data for this id is dropped on activation, so the city starts without
				// earlier progress. The map is then reinitialized to pick up the change.
				The.Progress.ReskinnableCitiesData.Remove(id);
				The.Application.StartDLCDownloading();
				RequestReinitialization();
			}, () => !active);
			section.Item("Deactivate", delegate
			{
				// Puzzle event cities are switched off in their own config by clearing the unlock
				// range and Enable, and the handler returns at that point.
				if (city.IsPuzzleEventCity())
				{
					PuzzleEventConfig puzzleEventConfig = The.Config.GetPuzzleEventConfig(city);
					puzzleEventConfig.UnlockRange = default(CityUnlockRange);
					puzzleEventConfig.Enable = false;
					return;
				}
				else
				{
					switch (city)
					{
					case City.MutableCity:
						The.Config.MutableEventCityId = null;
						The.Config.MutableEventCityUnlockRange = default(CityUnlockRange);
						break;
					case City.WeekendGetawayCity:
						The.Config.WeekendGetawayCityId = null;
						The.Config.WeekendGetawayCityUnlockRange = default(CityUnlockRange);
						break;
					default:
						// Any city not handled above throws, so Reopen is not reached.
						throw new NotImplementedForCityException(city);
					}
				}
				Reopen();
			}, () => active);
			section.Item("Remove bundle", delegate
			{
				DLCBundle reskinnableCityBundle = DLCBundles.GetReskinnableCityBundle(id);
				if (reskinnableCityBundle.Installed)
				{
					reskinnableCityBundle.Delete();
				}
			}, () => DLCBundles.GetReskinnableCityBundle(id).Installed);
			section.Item("Reset progress", delegate
			{
				The.Progress.ResetReskinnableCityData(id);
				RequestReinitialization();
			});
			if (city.IsPuzzleEventCity())
			{
				section.Item("Complete", delegate
				{
					((Lime.Widget)Root).Tasks.Add(Toolbox.ContinueWith(PuzzleEventCollectionsConfig.CompletePuzzleCheatTask(id, city), Reopen));
				});
			}
		}

		private IEnumerator<object> ZoomInTask()
		{
			while (true)
			{
				// Scale grows by half the frame delta, which is 0.5 per second. At a delta of
				// 0.016 that adds 0.008 per frame. The loop has no exit of its own.
				SetScale(scale + Lime.Task.Current.Delta / 2f);
				yield return null;
			}
		}

		private IEnumerator<object> StartCruiseShipLevelsAfterCloudsOldTransition()
		{
			IntroGameScreen.DisposePreloadedAssets();
			((Node)((Widget)Root)["CloudsIntroB"]).UnlinkAndDispose();
			((Node)((Widget)Root)["Map"]).RunAnimation("TransitionIntro");
			Lime.Frame frame = Node.Load<Lime.Frame>("Shell/LoadingCrossfadeClouds");
			((Node)frame).Layer = 31;
			((Node)frame).PushToNode((Node)(object)The.World);
			// On iPhone X in portrait, the frame loses NotchOffset + 40 of height and moves down
			// by NotchOffset.
			if (Toolbox.IsIPhoneX() && The.Application.IsPortraitOrientation)
			{
				((Widget)frame).Size = ((Widget)The.World).Size - new Vector2(0f, NotchOffset + 40f);
				((Widget)frame).Position += new Vector2(0f, NotchOffset);
			}
			else
			{
				((Widget)frame).Size = ((Widget)The.World).Size;
			}
			((Widget)frame).Input.RestrictScope();
			((Lime.Widget)Root).Tasks.Add(ZoomInTask).Advance(0.016f);
			// Waits 2 seconds of zoom before the intro animation starts.
			yield return 2f;
			((Node)frame).RunAnimation("ShowIntro");
			yield return frame;
			Close();
			LevelInfo[] introLevels;
			using (Stream stream = AssetBundle.Current.OpenFile("Levels/IntroLevels.txt", FileMode.Open))
			{
				introLevels = LevelInfo.LoadLevels(stream).ToArray();
			}
			The.SoundManager.StopMusic(1f);
			yield return 1f;
			// The intro levels are Sydney levels with no index or tier (-1), no previous attempts
			// and no title.
			IntroGameScreen gs = new IntroGameScreen(City.Sydney, introLevels, soIndex: -1, tier: -1, previousAttempts: 0, hasntBeatenYet: true,
				levelTitle: string.Empty, showGoals: true, takeLifeOnExit: false, levelIdentity: null, showManually: true);
			gs.StartLoading();
			yield return gs.WaitTillLoaded();
			if (The.Application.CommandLineFlags[CommandLineFlag.DisableIntroAndTutorials])
			{
				gs.SkipIntroAndTutorialsCheat();
			}
			// On completion the map loads behind a cloud crossfade. Its callback marks the splash
			// and intro as shown and saves before closing the intro screen.
			gs.LevelComplete = delegate
			{
				new MapLoader("Shell/LoadingCrossfadeClouds", City.Sydney, delegate
				{
					The.ApplicationData.SplashAndIntroShown = true;
					The.ApplicationData.Save();
					gs.Close();
				});
			};
			gs.Show("Show");
			((Node)frame).RunAnimation("HideIntro");
			yield return frame;
			((Node)frame).Unlink();
		}

		/// <summary>
		/// Unlike the old variant, the game screen starts loading while the clouds animation plays,
		/// so the load overlaps the animation. It only waits afterwards if the load is still
		/// unfinished.
		/// </summary>
		private IEnumerator<object> StartCruiseShipLevelsAfterCloudsNewTransition()
		{
			LevelInfo[] introLevels;
			using (Stream stream = AssetBundle.Current.OpenFile("Levels/IntroLevels.txt", FileMode.Open))
			{
				introLevels = LevelInfo.LoadLevels(stream).ToArray();
			}
			yield return introTransitionLoader.LoadAsync();
			Widget frame = introTransitionLoader.Asset;
			((Node)frame).Layer = 31;
			((Node)frame).PushToNode((Node)(object)The.World);
			frame.CenterOnParent();
			IntroGameScreen gs = new IntroGameScreen(City.Sydney, introLevels, soIndex: -1, tier: -1, previousAttempts: 0, hasntBeatenYet: true,
				levelTitle: string.Empty, showGoals: true, takeLifeOnExit: false, levelIdentity: null, showManually: true);
			gs.StartLoading();
			((Node)((Widget)Root)["CloudsIntroA"]).UnlinkAndDispose();
			((Lime.Widget)Root).Tasks.Add(ZoomInTask).Advance(0.016f);
			yield return ((Node)frame).RunAnimation("CloudsStart");
			The.SoundManager.StopMusic(0f);
			Close();
			if (!gs.IsLoaded)
			{
				yield return gs.WaitTillLoaded();
			}
			gs.LevelComplete = delegate
			{
				new MapLoader("Shell/LoadingCrossfadeClouds", City.Sydney, delegate
				{
					The.ApplicationData.SplashAndIntroShown = true;
					The.ApplicationData.Save();
					gs.Close();
				});
			};
			int savedLayer = ((Node)gs.Root).Layer;
			((Node)gs.Root).Layer = NumericExtensions.Clamp(((Node)Root).Layer - 1, 0, ((Node)Root).Layer);
			gs.Show("Show");
			yield return ((Node)frame).RunAnimation("Hide", "HideClouds");
			((Node)gs.Root).Layer = savedLayer;
			// This cheat runs after the screen is shown, whereas the old variant applies it before
			// LevelComplete is set.
			if (The.Application.CommandLineFlags[CommandLineFlag.DisableIntroAndTutorials])
			{
				gs.SkipIntroAndTutorialsCheat();
			}
		}

		/// <summary>
		/// Advancing by zero time runs the task's first steps now instead of waiting for the next
		/// update.
		/// </summary>
		private void StartCruiseShipLevels()
		{
			((Lime.Widget)The.World).Tasks.Add(StartCruiseShipLevelsAfterCloudsNewTransition).Advance(0f);
		}

		private void ResetProgressCheat()
		{
			// The fresh progress is initialized before it is upgraded for the current owner.
			The.ApplicationData.Progress = new GameProgress();
			The.ApplicationData.Progress.Init();
			The.ApplicationData.Progress.Upgrade(The.ApplicationData.ProgressOwner);
			EventManager.Instance.MarbleEvent.ResetCheatConfigFlag();
			// The island model is refreshed only when that event is enabled.
			if (The.EventManager.BuildYourIsland.IsEnabled())
			{
				The.EventManager.BuildYourIsland.RefreshModel();
			}
		}

		private void CompleteAllEventCities()
		{
			foreach (City item in from c in Toolbox.GetEnumValues<City>()
				where c.IsAvailable() && c.IsEventCity()
				select c)
			{
				// Each city gets a one-day promo window from now while it is completed. The window
				// is cleared again with a default range at the end of the loop.
				item.SetPromoUnlock(new CityUnlockRange
				{
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime().Add(TimeSpan.FromDays(1.0))
				});
				// Finish date and end-message flag are cleared before CheatEventCityComplete runs.
				item.Data(The.Progress).ChallengeFinishDate = DateTime.MinValue;
				item.Data(The.Progress).EndMessageShown = false;
				CheatEventCityComplete(item);
				if (disableFacebookShareMessagesWhenCompleteAllEventCities)
				{
					item.Data(The.Progress).FacebookEventCityCompletedShared = true;
				}
				item.SetPromoUnlock(default(CityUnlockRange));
			}
		}

		private void CompleteAllPuzzleCities()
		{
			// One completion task is added per puzzle event city. These tasks run on Root and are
			// not awaited here.
			foreach (City item in from c in Toolbox.GetEnumValues<City>()
				where c.IsPuzzleEventCity()
				select c)
			{
				((Widget)Root).Tasks.Add(PuzzleEventCollectionsConfig.CompletePuzzleCheatTask(item.Id(), item));
			}
		}

		/// <summary>
		/// Delegates completion to the decorative event manager.
		/// </summary>
		private void CompleteAllDecorativeCities()
		{
			The.EventManager.DecorativeEvent.CompleteAllEvents();
		}

		/// <summary>
		/// Same for the lite decorative event.
		/// </summary>
		private void CompleteAllDecorativeLiteCities()
		{
			The.EventManager.DecorativeEventLite.CompleteAllEvents();
		}
	}
}
