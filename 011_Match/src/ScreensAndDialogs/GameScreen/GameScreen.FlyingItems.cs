/*
 * Flies collected items, marbles, stones, candies and scores from the board to their goal or event
 * icons, and turns selected boosters into bonuses placed on the board before the level starts.
 * Most fly tasks clone a prototype into flyingAnimsContainer and set the spline start from the
 * board position. While the clip plays, they re-aim the spline end at the target widget's centre
 * on every frame. Counters and event progress change either in an animation marker callback or
 * after the flight ends. The TryAnimate methods queue these coroutines on Root.Tasks under
 * itemFlyingToGoalTag only when the screen has an icon for that event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.BuildYourIsland.TicketMania;
using static Match.DataTracking;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Events;
using Match.Testing;
using Match.Tournament;
using TravelMatch;
using TravelMatch.Types.Components;
using Task = Lime.Task;
using Widget = Lime.Widget;
using GameProgress = Match.GameProgress;
using TeamTournament = Match.Tournament.TeamTournament;
using Tournament = Match.Tournament.Tournament;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		private IEnumerator<object> FlyDecorativeLiteItemTask(Match.Item item, GameScreenIcon icon)
		{
			// Coroutine for one decorative-lite item. The second spline and the multiplier count
			// are used only when a multiplier is active at launch time.
			Vector2 pos = item.position;
			Widget ani = (Widget)flyingDecorativeLiteItemProto.DeepCloneFast();
			ani.Layer = 21;
			ani["ItemGroup/Ico"].RunAnimation("Spawn");
			DecorativeEventLite it = The.EventManager.DecorativeEventLite;
			// The time is read once, so the spline choice and the callback's multiplier check both
			// use the same moment, even if the marker fires later.
			DateTime date = TimeServer.GetTime();
			bool isMultiplier = it.IsMultiplierActive(date);
			if (isMultiplier)
			{
				ani["ItemGroupM/Ico"].RunAnimation("Spawn");
			}
			flyingAnimsContainer.AddNode(ani);
			Widget target = icon.GetFlyingItemTarget();
			List<Widget> splines = new List<Widget>();
			splines.Add(ani["Spline"]);
			if (isMultiplier)
			{
				splines.Add(ani["SplineM"]);
			}
			foreach (Widget spline in splines)
			{
				SplinePoint start = spline.Find<SplinePoint>("Start");
				SplinePoint end = spline.Find<SplinePoint>("End");
				// Spline points are stored relative to the spline size: a board point mapped to
				// (200,100) in container space, with a 400x400 spline, becomes (0.5,0.25). Only
				// the start is set here; the end is set inside the loop below.
				start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			}
			// Each flight gets a random speed between 0.8 and 1.2, so items launched together
			// arrive at different times.
			ani.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			if (isMultiplier)
			{
				ani.RunAnimation("StartMultiplier");
			}
			else
			{
				ani.RunAnimation("Start");
			}
			// The item's flag is cleared at launch; the collection itself is counted later, in the
			// marker callback.
			item.HasDecorativeLiteItem = false;
			string countMarker = (isMultiplier ? "CountAniMultiplier" : "CountAni");
			// If the clip has no such marker, the flight still plays but nothing is counted and
			// the icon is not updated.
			if (ani.DefaultAnimation.Markers.TryFind(countMarker, out var marker))
			{
				marker.CustomAction += delegate
				{
					icon.ShowCollectedAnimation();
					if (it.IsMultiplierActive(date))
					{
						// With a multiplier value of 3, TrySetCollected is called three times; a
						// value of zero or less records nothing.
						for (int i = 0; i < it.MultiplierValue; i++)
						{
							it.TrySetCollected();
						}
					}
					else
					{
						it.TrySetCollected();
					}
					icon.Update(it.CurrentCollectedItems);
				};
			}
			// The target is followed on every frame: half its Size is its centre in its own space,
			// which is then mapped into container space and normalized like the start.
			while (ani.DefaultAnimation.IsRunning)
			{
				foreach (Widget spline in splines)
				{
					spline.Find<SplinePoint>("End").Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				}
				yield return null;
			}
			ani.UnlinkAndDispose();
		}

		/// <summary>
		/// Same flow as the decorative-lite flight, with a single spline and no multiplier.
		/// </summary>
		private IEnumerator<object> FlyTicketManiaItemTask(Match.Item item, GameScreenIcon icon)
		{
			Vector2 pos = item.position;
			Widget ani = (Widget)flyingTicketManiaItemProto.DeepCloneFast();
			ani.Layer = 21;
			ani["ItemGroup/Ico"].RunAnimation("Spawn");
			Match.BuildYourIsland.TicketMania.TicketMania it = The.EventManager.TicketMania;
			DateTime now = TimeServer.GetTime();
			flyingAnimsContainer.AddNode(ani);
			Widget target = icon.GetFlyingItemTarget();
			Widget spline = ani["Spline"];
			SplinePoint start = spline.Find<SplinePoint>("Start");
			SplinePoint end = spline.Find<SplinePoint>("End");
			start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			ani.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			ani.RunAnimation("Start");
			item.HasTicketManiaItem = false;
			string countMarker = "CountAni";
			if (ani.DefaultAnimation.Markers.TryFind(countMarker, out var marker))
			{
				marker.CustomAction += delegate
				{
					icon.ShowCollectedAnimation();
					// Progress is recorded only outside the editor, but the icon is still
					// refreshed with the level's count.
					if (!LaunchedFromEditor)
					{
						it.OnItemCollected();
					}
					icon.Update(it.CollectedItemsOnLevel);
				};
			}
			while (ani.DefaultAnimation.IsRunning)
			{
				end.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
			ani.UnlinkAndDispose();
		}

		private IEnumerator<object> FlyResTask(Vector2 pos, ItemKind type)
		{
			GoalType goal;
			Widget anim;
			// Marble0 maps to Tech, Marble2 to Art, and any other kind to Sci.
			if (type == ItemKind.Marble0)
			{
				anim = (Widget)flyingTechProto.DeepCloneFast();
				goal = GoalType.Tech;
			}
			else if (type == ItemKind.Marble2)
			{
				anim = (Widget)flyingArtProto.DeepCloneFast();
				goal = GoalType.Art;
			}
			else
			{
				anim = (Widget)flyingSciProto.DeepCloneFast();
				goal = GoalType.Sci;
			}
			if (powerUpHelperShown)
			{
				anim.Layer = pupHelperFlyingAnimLayer;
			}
			anim.Visible = true;
			bool hasGoal = goals.ContainsKey(goal);
			bool isGoalReached = goalReached.Contains(goal);
			// The flight goes to the goal icon only if the level has that goal and it is not yet
			// reached; otherwise it heads to the Tiers widget. Both flags are captured at launch,
			// so the update after arrival follows the same decision.
			Widget target = (hasGoal && !isGoalReached) ? goals[goal]["Ico"] : Root["Tiers"];
			flyingAnimsContainer.AddNode(anim);
			Widget spline = anim["Spline"];
			SplinePoint start = spline.Find<SplinePoint>("Start");
			SplinePoint end = spline.Find<SplinePoint>("End");
			start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			// A zero-delta update applies the clip's starting state before the first rendered
			// frame.
			anim.Update(0f);
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			// In bot frame-skip mode the flight is skipped, and the counter below increments
			// without yielding.
			if (!Bot.FrameSkipMode)
			{
				anim.RunAnimation("Start");
				while (anim.DefaultAnimation.IsRunning)
				{
					end.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
					yield return null;
				}
			}
			// matchedMarbles is indexed by the numeric value of the ItemKind.
			matchedMarbles[(int)type]++;
			if (hasGoal && !isGoalReached)
			{
				Widget child = goals[goal]["IcoGroup"];
				// Update is only started when idle, so several arrivals close together do not
				// restart it.
				if (!child.DefaultAnimation.IsRunning)
				{
					child.RunAnimation("Update");
				}
			}
			anim.Unlink();
		}

		private IEnumerator<object> FlyTournamentTask(int score, Vector2 position, GameScreenIcon icon)
		{
			TournamentGoalType tournamentTheme = The.EventManager.ActualTournament.Progress.TournamentData.GoalType;
			// The flight plays only when soIndex is -1; otherwise the score is added at once with
			// no animation. In the animated case it is added after arrival.
			if (soIndex == -1)
			{
				Widget anim = (Widget)flyingTournamentScore.DeepCloneFast();
				anim.Layer = 21;
				flyingAnimsContainer.AddNode(anim);
				// Both images play the clip named after the tournament's goal type.
				anim["Image1"].RunAnimation(tournamentTheme.ToString());
				anim["Image2"].RunAnimation(tournamentTheme.ToString());
				Widget target = icon.GetFlyingItemTarget();
				Widget spline = anim["Spline"];
				SplinePoint start = spline.Find<SplinePoint>("Start");
				SplinePoint end = spline.Find<SplinePoint>("End");
				start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position / spline.Size;
				anim.Update(0f);
				anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
				anim.RunAnimation("Start");
				while (anim.DefaultAnimation.IsRunning)
				{
					end.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
					yield return null;
				}
				icon.ShowCollectedAnimation();
				anim.Unlink();
			}
			TournamentScore += score;
		}

		/// <summary>
		/// Mirrors FlyTournamentTask, but reads the theme from team tournament progress and adds to
		/// TeamTournamentScore.
		/// </summary>
		private IEnumerator<object> FlyTeamTournamentTask(int score, Vector2 position, GameScreenIcon icon)
		{
			TournamentGoalType tournamentTheme = The.Progress.TeamTournamentProgress.TournamentData.GoalType;
			if (soIndex == -1)
			{
				Widget anim;
				anim = (Widget)flyingTeamTournamentScore.Clone();
				anim.Layer = 21;
				flyingAnimsContainer.AddNode(anim);
				anim["Image1"].RunAnimation(tournamentTheme.ToString());
				anim["Image2"].RunAnimation(tournamentTheme.ToString());
				Widget target = icon.GetFlyingItemTarget();
				Widget spline = anim["Spline"];
				SplinePoint start = spline.Find<SplinePoint>("Start");
				SplinePoint end = spline.Find<SplinePoint>("End");
				start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position / spline.Size;
				anim.Update(0f);
				anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
				anim.RunAnimation("Start");
				while (anim.DefaultAnimation.IsRunning)
				{
					end.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
					yield return null;
				}
				icon.ShowCollectedAnimation();
				anim.Unlink();
			}
			TeamTournamentScore += score;
		}

		private IEnumerator<object> FlyGeneratorScoreTask(Vector2 position, string animation)
		{
			// Without a Generator goal the task ends at once and nothing is added to the
			// container.
			if (!goals.TryGetValue(GoalType.Generator, out var goal))
			{
				yield break;
			}
			Widget anim = (Widget)(The.Application.IsPortraitOrientation ? flyingGeneratorScorePortrait.DeepCloneFast() : flyingGeneratorScoreLandscape.DeepCloneFast());
			flyingAnimsContainer.AddNode(anim);
			Vector2 goalPosition = goal.CalcPositionInSpaceOf(Root);
			float length = (goalPosition - boardContainer.CalcPositionInSpaceOf(Root)).Length;
			float length2 = (goalPosition - Board.Frame.CalcTransitionToSpaceOf(Root) * position).Length;
			// Playback speed is the distance from the board container's origin to the goal,
			// divided by the distance from this point to the goal, clamped to 0.7–1.2. Example:
			// 300/600 = 0.5 becomes 0.7, so a far point plays slower; 600/400 = 1.5 becomes 1.2.
			float speedMultiplier = Mathf.Clamp(length / length2, 0.7f, 1.2f);
			anim["GeneratorScoreGroup"].RunAnimation(animation);
			Widget target = goal["Ico"];
			Widget spline = anim["Spline"];
			SplinePoint start = spline.Find<SplinePoint>("Start");
			SplinePoint end = spline.Find<SplinePoint>("End");
			start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * position / spline.Size;
			anim.Update(0f);
			anim.AnimationSpeed = speedMultiplier;
			anim.RunAnimation("Start");
			while (anim.DefaultAnimation.IsRunning)
			{
				end.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
				yield return null;
			}
			anim.Unlink();
		}

		/// <summary>
		/// Indexes goals for Cornerstone directly, unlike the generator task's TryGetValue, so the
		/// level must have that goal.
		/// </summary>
		private IEnumerator<object> FlyStoneTask(Vector2 pos)
		{
			Widget anim = (Widget)flyingCornerstoneProto.DeepCloneFast();
			anim.Visible = true;
			anim["Souvenir"].Sprite = Board.GetCornerstoneSprite();
			flyingAnimsContainer.AddNode(anim);
			Widget target = goals[GoalType.Cornerstone]["Ico"];
			Widget spline = anim["Spline"];
			SplinePoint start = spline.Find<SplinePoint>("Start");
			SplinePoint end = spline.Find<SplinePoint>("End");
			start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			anim.Update(0f);
			if (!Bot.FrameSkipMode)
			{
				anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
				anim.RunAnimation("Start");
				while (anim.DefaultAnimation.IsRunning)
				{
					end.Position = target.CalcTransitionToSpaceOf(flyingAnimsContainer) * (target.Size * 0.5f) / spline.Size;
					yield return null;
				}
			}
			// The stone counts only after the flight, or immediately in frame-skip mode.
			droppedStones++;
			Widget child = goals[GoalType.Cornerstone]["IcoGroup"];
			if (!child.DefaultAnimation.IsRunning)
			{
				child.RunAnimation("Update");
			}
			anim.Unlink();
		}

		/// <summary>
		/// The candy's own board widget is moved into the animation group. From here, the flight
		/// moves it rather than a copy.
		/// </summary>
		private IEnumerator<object> FlyWrappedCandyTask(WrappedCandy candy, bool instantCollection)
		{
			Widget anim = (Widget)flyingWrappedCandyProto.DeepCloneFast();
			Widget widget = candy.Widget;
			anim["WrappedCandyGroup"].PushNode(widget);
			flyingAnimsContainer.AddNode(anim);
			Widget target = goals[GoalType.WrappedCandy]["Ico"];
			Widget spline = anim["Spline"];
			SplinePoint start = spline.Find<SplinePoint>("Start");
			// The position is read after the move and is used below, through the board's
			// transform, as the spline start.
			Vector2 pos = widget.Position;
			// A homing component keeps the spline aimed at the goal icon, so this task needs no
			// per-frame loop.
			spline.Components.GetOrAdd<SplineHomingComponent>().Target = target;
			// The board-to-group transform is folded into the widget's scale and rotation, so it
			// keeps its on-board look after being reparented and centred.
			Transform2 t = boardContainer.CalcTransformInSpaceOf(anim["WrappedCandyGroup"]);
			widget.Scale *= t.Scale;
			widget.Rotation += t.Rotation;
			start.Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			widget.CenterOnParent();
			anim.Update(0f);
			anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
			if (!Bot.FrameSkipMode)
			{
				yield return anim.RunAnimation(instantCollection ? "StartInstant" : "Start");
			}
			Widget child = goals[GoalType.WrappedCandy]["IcoGroup"];
			if (!child.DefaultAnimation.IsRunning)
			{
				child.RunAnimation("Update");
			}
			anim.Unlink();
			// The board counter grows last, after the goal icon update and the unlink.
			Board.CollectedWrappedCandies++;
		}

		private bool TryAnimateCascadeEventFlyingItem(Vector2 pos, ItemKind type)
		{
			return RunAnimationIfHasIcon<CascadeEvent>(icon =>
			{
				// Advance(0f) runs the task's first step right away, so the widget is set up in
				// the same frame. Tournament and decorative flights start on the next task update.
				Root.Tasks.Add(FlyCascadeEventItemTask(pos, type, icon), itemFlyingToGoalTag).Advance(0f);
			});
		}

		private bool TryAnimateMarbleEventFlyingItem(Vector2 pos, ItemKind type)
		{
			return RunAnimationIfHasIcon<MarbleEvent>(icon =>
			{
				Root.Tasks.Add(FlyMarbleEventItemTask(pos, type, icon), itemFlyingToGoalTag).Advance(0f);
			});
		}

		protected bool TryAnimateTournamentFlyingItem(int score, Vector2 position)
		{
			return RunAnimationIfHasIcon<Match.Tournament.Tournament>(icon =>
			{
				Root.Tasks.Add(FlyTournamentTask(score, position, icon), itemFlyingToGoalTag);
			});
		}

		protected bool TryAnimateTeamTournamentFlyingItem(int score, Vector2 position)
		{
			return RunAnimationIfHasIcon<TeamTournament>(icon =>
			{
				Root.Tasks.Add(FlyTeamTournamentTask(score, position, icon), itemFlyingToGoalTag);
			});
		}

		private bool TryAnimateDecorativeEventFlyingItem(Match.Item item)
		{
			return RunAnimationIfHasIcon<DecorativeEvent>(icon =>
			{
				Root.Tasks.Add(FlyDecorativeItemTask(item, icon), itemFlyingToGoalTag);
			});
		}

		private bool TryAnimateDecorativeEventLiteFlyingItem(Match.Item item)
		{
			return RunAnimationIfHasIcon<DecorativeEventLite>(icon =>
			{
				Root.Tasks.Add(FlyDecorativeLiteItemTask(item, icon), itemFlyingToGoalTag);
			});
		}

		private bool TryAnimateTicketManiaFlyingItem(Match.Item item)
		{
			return RunAnimationIfHasIcon<Match.BuildYourIsland.TicketMania.TicketMania>(icon =>
			{
				Root.Tasks.Add(FlyTicketManiaItemTask(item, icon), itemFlyingToGoalTag);
			});
		}

		/// <summary>
		/// Returns false when the screen shows no icon for event type T; in that case nothing is
		/// queued.
		/// </summary>
		private bool RunAnimationIfHasIcon<T>(Action<GameScreenIcon> animate) where T : Event
		{
			GameScreenIcon icon = GetGameScreenIcon<T>();
			if (icon != null)
			{
				animate(icon);
				return true;
			}
			return false;
		}

		private void CollectBonuses()
		{
			bool hasChanges = false;
			// Both lists are rebuilt on each call. Their order follows the Apply calls: Energy,
			// Lightning, Kites, then PlasmaBall.
			spawnablePreLevelBonuses = new List<SpawnableBonus>();
			spawnableBackpackBonuses = new List<SpawnableBonus>();
			GameProgress progress = The.Progress;
			// |= does not short-circuit, so all four boosters are applied even after one returns
			// true.
			hasChanges |= ApplyEnergy();
			hasChanges |= ApplyLightning();
			hasChanges |= ApplyKites();
			hasChanges |= ApplyPlasmaBall();
			Backpack suitableBackpack = Backpack.GetSuitableBackpack(city);
			// Bot batch runs take bonuses from the bot's own backpack progress, even when the
			// backpack is not active in this city. A null stage list adds nothing.
			if (BackpackEnabled && (suitableBackpack.IsActiveInCity(city, progress) || Bot.BatchRunning))
			{
				List<SpawnableBonus> currentStageBonuses = (Bot.BatchRunning ? The.EventManager.Backpack.GetCurrentStageBonuses(Bot.botBackpackProgress) : suitableBackpack.GetCurrentStageBonuses(progress));
				if (currentStageBonuses != null)
				{
					foreach (SpawnableBonus item in currentStageBonuses)
					{
						spawnableBackpackBonuses.Add(item.Clone());
					}
				}
			}
			// Only booster use causes a save; backpack bonuses alone do not.
			if (hasChanges)
			{
				The.ApplicationData.Save();
			}
		}

		/// <summary>
		/// Runs when Lightning was selected or granted by a rewarded video. The stock drops by one,
		/// never below zero, unless the booster is timed or came from the ad. Use is tracked as Ad
		/// or Paid, and three lightning bonuses are queued.
		/// </summary>
		private bool ApplyLightning()
		{
			if (The.Progress.BoosterLightningSelected || (rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.Lightning))
			{
				The.Progress.BoosterLightningSelected = false;
				if (!Boosters.IsTimedBooster(BoosterType.Lightning, The.Progress) && (!rewardedVideoBooster.HasValue || rewardedVideoBooster.Value != BoosterType.Lightning))
				{
					The.Progress.BoosterLightningCount = Math.Max(The.Progress.BoosterLightningCount - 1, 0);
				}
				DataTrackingBoosterUseEvent(BoosterType.Lightning, ((rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.Lightning) ? SpendBoosterType.Ad : SpendBoosterType.Paid));
				spawnablePreLevelBonuses.Add(new SpawnableBonus(SpawnableBonusType.Lightning, 3));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rules as ApplyLightning; Energy queues one area bomb and two line bombs.
		/// </summary>
		private bool ApplyEnergy()
		{
			if (The.Progress.BoosterEnergySelected || (rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.Energy))
			{
				The.Progress.BoosterEnergySelected = false;
				if (!Boosters.IsTimedBooster(BoosterType.Energy, The.Progress) && (!rewardedVideoBooster.HasValue || rewardedVideoBooster.Value != BoosterType.Energy))
				{
					The.Progress.BoosterEnergyCount = Math.Max(The.Progress.BoosterEnergyCount - 1, 0);
				}
				DataTrackingBoosterUseEvent(BoosterType.Energy, ((rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.Energy) ? SpendBoosterType.Ad : SpendBoosterType.Paid));
				spawnablePreLevelBonuses.Add(new SpawnableBonus(SpawnableBonusType.AreaBomb, 1));
				spawnablePreLevelBonuses.Add(new SpawnableBonus(SpawnableBonusType.LineBomb, 2));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rules as ApplyLightning; Kites queues three kite bonuses.
		/// </summary>
		private bool ApplyKites()
		{
			if (The.Progress.BoosterKitesSelected || (rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.Kites))
			{
				The.Progress.BoosterKitesSelected = false;
				if (!Boosters.IsTimedBooster(BoosterType.Kites, The.Progress) && (!rewardedVideoBooster.HasValue || rewardedVideoBooster.Value != BoosterType.Kites))
				{
					The.Progress.BoosterKitesCount = Math.Max(The.Progress.BoosterKitesCount - 1, 0);
				}
				DataTrackingBoosterUseEvent(BoosterType.Kites, ((rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.Kites) ? SpendBoosterType.Ad : SpendBoosterType.Paid));
				spawnablePreLevelBonuses.Add(new SpawnableBonus(SpawnableBonusType.Kite, 3));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rules as ApplyLightning, with the selected flag cleared after the count; queues one
		/// plasma ball.
		/// </summary>
		private bool ApplyPlasmaBall()
		{
			if (The.Progress.BoosterPlasmaBallSelected || (rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.PlasmaBall))
			{
				if (!Boosters.IsTimedBooster(BoosterType.PlasmaBall, The.Progress) && (!rewardedVideoBooster.HasValue || rewardedVideoBooster.Value != BoosterType.PlasmaBall))
				{
					The.Progress.BoosterPlasmaBallCount = Math.Max(The.Progress.BoosterPlasmaBallCount - 1, 0);
				}
				The.Progress.BoosterPlasmaBallSelected = false;
				DataTrackingBoosterUseEvent(BoosterType.PlasmaBall, ((rewardedVideoBooster.HasValue && rewardedVideoBooster.Value == BoosterType.PlasmaBall) ? SpendBoosterType.Ad : SpendBoosterType.Paid));
				spawnablePreLevelBonuses.Add(new SpawnableBonus(SpawnableBonusType.Plasmaball, 1));
				return true;
			}
			return false;
		}

		private IEnumerator<object> AnimateFlyingBonuses(Dictionary<string, List<(Lime.IntVector2, Action<Lime.IntVector2>)>> map, int additionalMoves, bool backpack)
		{
			// Frame-skip mode runs every init action at its position at once, with no widgets or
			// delays.
			if (Bot.FrameSkipMode)
			{
				foreach (var kv in map)
				{
					foreach (var val in kv.Value)
					{
						val.Item2?.Invoke(val.Item1);
					}
				}
				yield break;
			}
			// Outside frame-skip mode, a map with no keys or more than five keys plays no
			// animation, and its init actions are not run here. Only keys are counted, not
			// entries.
			if (map.Count <= 0 || map.Count > 5)
			{
				yield break;
			}
			if (backpack)
			{
				yield return AnimateFlyingBonusesForBackpack(map, additionalMoves);
				yield break;
			}
			// Waits 0.8 seconds before the first spawn.
			yield return 0.8f;
			int boostersTotalCount = 0;
			float offset = 0.3f;
			foreach (KeyValuePair<string, List<(Lime.IntVector2, Action<Lime.IntVector2>)>> kv in map)
			{
				foreach (var item in kv.Value)
				{
					Lime.IntVector2 boosterPos = item.Item1;
					Action<Lime.IntVector2> boosterInitAction = item.Item2;
					// Checked before each spawn, so an aborted level stops spawning; widgets
					// already spawned finish their own clips.
					if (state == State.Aborted)
					{
						yield break;
					}
					Widget widget = Board.SpawnBooster(boosterPos, boosterInitAction);
					widget.RunAnimation("Spawn");
					The.SoundManager.PlaySound("PrelevelBoostSound1");
					Marker changeMarker = widget.DefaultAnimation.Markers["Change"];
					// The init action runs once at the Change marker; clearing the action keeps a
					// replay from running it again.
					changeMarker.CustomAction += delegate
					{
						boosterInitAction?.Invoke(boosterPos);
						widget.DefaultAnimation.Markers["Change"].CustomAction = null;
					};
					Marker releaseMarker = widget.DefaultAnimation.Markers["Release"];
					// Release undoes the increment below and disposes the widget. The final wait
					// depends on every spawned widget reaching this marker.
					releaseMarker.CustomAction += delegate
					{
						boostersTotalCount--;
						widget.DefaultAnimation.Markers["Release"].CustomAction = null;
						widget.UnlinkAndDispose();
					};
					boostersTotalCount++;
					yield return offset;
					// Spawn gaps shrink from 0.3 to 0.2, then stay at 0.1: 0.3, 0.2, 0.1, 0.1, …
					offset = Math.Max(0.1f, offset - 0.1f);
				}
			}
			yield return Task.WaitWhile(() => boostersTotalCount > 0);
		}
	}
}
