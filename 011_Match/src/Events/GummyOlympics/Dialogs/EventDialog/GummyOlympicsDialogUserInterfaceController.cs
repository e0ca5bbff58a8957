/*
 * Drives the event dialog's main loop. Run plays the intro, then repeatedly polls a gameplay queue
 * and a UI input queue and runs a handler coroutine for each event. The dialog's HandlingEvent
 * flag reports whether an event is in progress. HandlingFlowEvent, set by flow events, makes the
 * loop drop both queues. Play groups use a tap-to-play scheme: the first tap arms a timer, a
 * second tap runs the completion sequence, and any other input disarms armed groups. Transitions
 * to the passport or the global map end the loop.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Yuzu;
using System;
using System.Threading.Tasks;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using Match.BuildYourIsland.IslandMap.Interface.Options;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.GlobeButton;
using Match.Events.GummyOlympics.Dialogs.Common.InfographicsButton;
using Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using static Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation;
using Match.Events.GummyOlympics.Dialogs.EventDialog.TrophyRoomButton;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;
using Match.Events.GummyOlympics.Dialogs.TrophyInfo;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog;

public class GummyOlympicsDialogUserInterfaceController
{
	private readonly GummyOlympicsDialog dialog;

	/// <summary>
	/// The interface is read through the dialog on every access rather than stored.
	/// </summary>
	private GummyOlympicsDialogUserInterface userInterface => dialog.UserInterface;

	public GummyOlympicsDialogUserInterfaceController(GummyOlympicsDialog dialog)
	{
		this.dialog = dialog;
		// HandlingEvent stays true until Run reaches its loop after the intro.
		dialog.HandlingEvent = true;
		// On a non-transparent overlap, groups still animating into BackToCompleted have their
		// timer stopped and the state set again with the second argument true.
		dialog.OnNonTransparentOverlap += delegate
		{
			foreach (PlayGroup.PlayGroup playGroup in userInterface.PlayGroups)
			{
				if (playGroup.State == State.BackToCompleted && playGroup.StateAnimation.IsRunning)
				{
					playGroup.StoptTapToPlayTimer();
					playGroup.SetState(State.BackToCompleted, true);
				}
			}
		};
	}

	public IEnumerator<object> Run()
	{
		yield return Intro();
		while (true)
		{
			dialog.HandlingEvent = false;
			// Events queued during a flow event are discarded, not deferred, and the loop waits
			// one frame.
			if (dialog.HandlingFlowEvent)
			{
				dialog.GameplayEventQueue.Clear();
				userInterface.EventQueue.Clear();
				yield return null;
				continue;
			}
			// ReopenShop is the only gameplay event handled; any other type throws. A gameplay
			// event is processed before an input event in the same iteration.
			if (dialog.GameplayEventQueue.TryDequeue(out var @event))
			{
				dialog.HandlingEvent = true;
				if (!(@event is ReopenShop reopenShop))
				{
					throw new Exception($"Unhandled gameplay event {@event}");
				}
				yield return OpenShopDialog(reopenShop.ShopPage);
			}
			if (userInterface.EventQueue.TryDequeue(out var inputEvent))
			{
				// While the interface is locked, input events are dequeued and dropped. continue
				// skips the frame wait, so the whole queue drains in one frame.
				if (userInterface.IsLocked)
				{
					continue;
				}
				dialog.HandlingEvent = true;
				dialog.AnyInputEventWasHandled = true;
				// Any input except a click on a group's own button disarms that group. With group
				// A armed, a click on group B returns A to BackToCompleted and then handles B.
				foreach (PlayGroup.PlayGroup playGroup in userInterface.PlayGroups)
				{
					if (playGroup.IsTapToPlayActive && playGroup.State != State.BackToCompleted && (!(inputEvent is PlayGroupButtonClicked playGroupButtonClicked) || !(playGroupButtonClicked.Competition == playGroup.Competition)))
					{
						playGroup.StoptTapToPlayTimer();
						playGroup.SetState(State.BackToCompleted, false);
					}
				}
				switch (inputEvent)
				{
				case MessageClicked _:
				{
					userInterface.BottomHud.Message.StopHighlight();
					Lime.Task waitingTask = null;
					// Each Inbox callback may store a popup task, which is awaited after the inbox
					// closes. The second callback fires the popup only for non-gold resources:
					// Total 60 with Gold 50 shows it, Total 50 with Gold 50 does not. A later
					// callback overwrites an earlier task.
					yield return new Inbox(null, delegate(ResourceBuildingType resourceType)
					{
						if (resourceType != default(ResourceBuildingType))
						{
							City currentCity = The.Progress.GetCurrentCity(null);
							waitingTask = PopupTip.Show(currentCity.GetGiftAlertMessage());
						}
					}, null, null, delegate(City city, Resources resources)
					{
						if (resources.Total - resources.Gold != 0)
						{
							waitingTask = PopupTip.Show(city.GetGiftAlertMessage());
						}
					}).WaitForDisappear();
					if (waitingTask != null)
					{
						yield return waitingTask.WaitTask();
					}
					break;
				}
				// In a C# switch, default is taken only when no case matches, whatever its
				// position.
				default:
					EventQueue.HandleUnknownEvent(inputEvent, this);
					break;
				case PassportClicked _:
					if (!Toolbox.IsPassportAvailable())
					{
						yield return new AlertDialog("[6491]An Internet connection is required to use Passport. Please try again later.", Layer.Alert).WaitForDisappear();
						break;
					}
					yield return GummyOlympicsDialog.TransitToPassport(dialog);
					// After a transit, yield break ends Run, so no further events are read.
					yield break;
				case ShopClicked _:
					yield return OpenShopDialog();
					break;
				case LivesClicked _:
					yield return userInterface.BottomHud.Lives.ProcessLivesComponentClickFlow();
					break;
				case OptionsClicked _:
					yield return userInterface.OptionsButton.ProcessOptionsButtonClicked();
					break;
				case GlobeButtonClicked _:
				case BackButtonPressed _:
					yield return GummyOlympicsDialog.TransitToGlobalMap(dialog);
					yield break;
				case PlayButtonClicked _:
				{
					// The level id is the number of entries in Levels, so with three entries the
					// id is 3.
					int id = dialog.Event.Progress.Data.CityData.Levels.Count;
					yield return GummyOlympicsDialog.PlayButtonClicked(dialog, id);
					break;
				}
				case MainRewardInfoButtonClicked _:
				{
					GummyOlympicsRewardInfo gummyOlympicsRewardInfo = GummyOlympicsDialog.CreateEventRewardInfoDialog(dialog);
					yield return gummyOlympicsRewardInfo.WaitForDisappear();
					break;
				}
				case InfographicsButtonClicked _:
				{
					InfographicsDialog infographicsDialog = GummyOlympicsDialog.CreateInfographicsDialog(dialog);
					yield return infographicsDialog.WaitForDisappear();
					break;
				}
				case TrophyRoomButtonClicked _:
				{
					GummyOlympicsTrophyRoomDialog trophyRoomDialog = new GummyOlympicsTrophyRoomDialog(dialog.Event);
					// UnderOtherDialog is true from after the dialog shows until it is hidden; the
					// shop and trophy info dialogs follow the same pattern.
					trophyRoomDialog.OnAfterShow += delegate
					{
						dialog.UnderOtherDialog = true;
					};
					trophyRoomDialog.Hidden += delegate
					{
						dialog.UnderOtherDialog = false;
					};
					yield return trophyRoomDialog.WaitForDisappear();
					break;
				}
				case PlayGroupButtonClicked clickedPlayGroup:
					yield return PlayGroupClickedTask(clickedPlayGroup.Competition);
					break;
				case TrophyInfoButtonClicked
				{
					CompetitionName: var competition
				}:
					yield return ShowTrophyInfoDialog(competition);
					break;
				case LockButtonClicked _:
				{
					TutorialInfo info = new TutorialInfo
					{
						Text = "[30924]Complete the previous stage to unlock this card",
						CloseMode = TutorialCloseMode.TapAnywhere
					};
					TutorialScene waitTutorialScene = dialog.ShowTutorialScene(info, dialog.City);
					yield return waitTutorialScene.WaitForDisappear();
					break;
				}
				}
			}
			// After handling an event, the loop checks the queues again without waiting. Only idle
			// iterations yield a frame.
			if (dialog.HandlingEvent)
			{
				continue;
			}
			yield return null;
		}
	}

	private IEnumerator<object> Intro()
	{
		yield return userInterface.Show();
	}

	private IEnumerator<object> OpenShopDialog(ShopPages? requestedPage = null)
	{
		// The shop is limited to the coins and upgrades pages. A specific page is requested only
		// when one is passed, as ReopenShop does.
		ShopBuilder shopBuilder = new ShopBuilder().SetCity(City.GummyOlympics).SetRequiredPages(new[] { ShopPages.Coins, ShopPages.Upgrades });
		if (requestedPage.HasValue)
		{
			shopBuilder.SetRequestedPage(requestedPage.Value);
		}
		ShopDialog shopDialog = shopBuilder.Build(ShopType.City);
		shopDialog.OnAfterShow += delegate
		{
			dialog.UnderOtherDialog = true;
		};
		shopDialog.Hidden += delegate
		{
			dialog.UnderOtherDialog = false;
		};
		yield return shopDialog.WaitTillClosed();
	}

	private IEnumerator<object> ShowTrophyInfoDialog(string competition)
	{
		GummyOlympicsTrophyInfoDialog trophyInfoDialog = new GummyOlympicsTrophyInfoDialog(dialog.Event, competition);
		trophyInfoDialog.OnAfterShow += delegate
		{
			dialog.UnderOtherDialog = true;
		};
		trophyInfoDialog.Hidden += delegate
		{
			dialog.UnderOtherDialog = false;
		};
		yield return trophyInfoDialog.WaitForDisappear();
	}

	private IEnumerator<object> PlayGroupClickedTask(string competition)
	{
		GummyOlympicsEvent eventModel = dialog.Event;
		// The competition's index in Competitions also indexes PlayGroups, PlayGroupsHorizontal
		// and PlayGroupsVertical, so these lists share one order.
		int competitionIndex = eventModel.Progress.Data.Competitions.IndexOf(competition);
		PlayGroup.PlayGroup playGroup = userInterface.PlayGroups[competitionIndex];
		// Block opens trophy info, the three completed states arm tap-to-play, FirstTapToPlay runs
		// the final sequence, and other states do nothing.
		switch (playGroup.State)
		{
		case State.Block:
			yield return ShowTrophyInfoDialog(competition);
			break;
		case State.Completed:
		case State.FinalCompleted:
		case State.BackToCompleted:
			playGroup.SetState(State.FirstTapToPlay, false);
			playGroup.StartTapToPlayTimer();
			break;
		case State.FirstTapToPlay:
		{
			playGroup.StoptTapToPlayTimer();
			// The speed-up lasts for the whole locked sequence and is reset after the locking
			// frame ends.
			dialog.SetSpeedUp();
			using (new LockingFrame("PlayGroupClickedTask"))
			{
				PlayGroup.PlayGroup playGroupHorizontal = dialog.UserInterface.PlayGroupsHorizontal[competitionIndex];
				PlayGroup.PlayGroup playGroupVertical = dialog.UserInterface.PlayGroupsVertical[competitionIndex];
				yield return TaskExtensions.WaitAll(playGroupHorizontal.SetState(State.Complete, true), playGroupVertical.SetState(State.Complete, true));
				yield return playGroup.ShowHideFinalPlayButton.Hide();
				// The HUD is hidden in two batches and restored in reverse order at the end.
				yield return TaskExtensions.WaitAll(dialog.UserInterface.BottomHud.ShowHideAni.Hide(), dialog.UserInterface.OptionsButton.ShowHideAni.Hide(), dialog.UserInterface.InfographicsButton.ShowHideAni.Hide(), dialog.UserInterface.TrophyRoomButton.ShowHideAni.Hide());
				yield return TaskExtensions.WaitAll(dialog.UserInterface.EventProgressBar.ShowHideAni.Hide(), dialog.UserInterface.Timer.ShowHideAni.Hide());
				// The animation takes a one-based number, so competition index 0 shows as 1. The
				// callback starts both progress animations together.
				yield return dialog.UserInterface.CompetitionFinalAnimation.Show(competitionIndex + 1, delegate
				{
					playGroupHorizontal.CompetitionProgressAnimation.PlayFullAnimation();
					playGroupVertical.CompetitionProgressAnimation.PlayFullAnimation();
				});
				// The clicked group animates through Completed and then FinalCompleted with true,
				// while the horizontal and vertical copies are set with false.
				yield return TaskExtensions.WaitAll(playGroup.SetState(State.Completed, true), playGroupHorizontal.SetState(State.Completed, false), playGroupVertical.SetState(State.Completed, false));
				yield return TaskExtensions.WaitAll(playGroup.SetState(State.FinalCompleted, true), playGroupHorizontal.SetState(State.FinalCompleted, false), playGroupVertical.SetState(State.FinalCompleted, false));
				yield return dialog.UserInterface.CompetitionFinalAnimation.Hide(competitionIndex + 1);
				yield return TaskExtensions.WaitAll(dialog.UserInterface.EventProgressBar.ShowHideAni.Show(), dialog.UserInterface.Timer.ShowHideAni.Show());
				yield return TaskExtensions.WaitAll(dialog.UserInterface.BottomHud.ShowHideAni.Show(), dialog.UserInterface.OptionsButton.ShowHideAni.Show(), dialog.UserInterface.InfographicsButton.ShowHideAni.Show(), dialog.UserInterface.TrophyRoomButton.ShowHideAni.Show());
			}
			dialog.ResetSpeedUp();
			break;
		}
		}
	}
}
