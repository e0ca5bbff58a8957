/*
 * Runs the event info dialog, which animates progress from LastSeenCollected to Collected stage by
 * stage and grants each stage reward as its threshold is crossed. The constructor loads the base
 * event's layout, replaces marble sprites, hooks the timer update and queues FillAnimation as a
 * root task. FillAnimation plays the optional intro, then runs FillStage for each stage in order.
 * Each FillStage either skips a stage not yet reached, settles a stage already seen, or fills the
 * bar and, on reaching the threshold, applies rewards and waits for the reward dialog. The dialog
 * writes LastSeenCollected and Rewards back into the shared progress, and FillAnimation saves
 * application data at the end. While a threshold crossing is pending, a LockingFrame and
 * suppressBackButton hold off input. Close cuts the animation short only when no threshold was
 * crossed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Lime;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.Testing;
using RainbowDash;
using TravelMatch.Types.MarbleEvents;

namespace Match
{
	public partial class MarbleEvent
	{
		public partial class MarbleEventDialog : Dialog
		{
			/// <summary>
			/// Shared with The.Progress; the writes made here to LastSeenCollected and Rewards
			/// record what the player has already seen and received.
			/// </summary>
			private readonly MarbleEventProgress progress;

			private readonly Widget timerText;

			private IMapInternals map;

			private Widget background;

			private bool shouldUseRandomFillupSound;

			private int randomFillupSoundCounter;

			private string music;

			/// <summary>
			/// Computed once in the constructor. It decides whether locking is applied and whether
			/// Close may stop the animation and mark everything as seen.
			/// </summary>
			private bool thresholdReached;

			private Sound fillupSound;

			private Sound noProgressSound;

			private MarbleEvent marbleEvent;

			private bool idleAnimationsStarted;

			/// <summary>
			/// Filled by GetMarbleEventAnimationComponents and returned by it; never cleared.
			/// </summary>
			private HashSet<MarbleEventProgressAnimationComponent> nodeComponents;

			private bool shouldShowIntro;

			private bool suppressBackButton;

			/// <summary>
			/// Disposed before each reward dialog and recreated afterwards while thresholdReached
			/// is true.
			/// </summary>
			private LockingFrame lockingFrame;

			public MarbleEventDialog(MarbleEventProgress progress, IMapInternals map, MarbleEvent marbleEvent, Action onClose = null)
				: base("Shell/Events/MarbleEvents/" + GetBaseEventName(progress) + "/InfoDialog")
			{
				this.progress = progress;
				this.map = map;
				this.marbleEvent = marbleEvent;
				nodeComponents = new HashSet<MarbleEventProgressAnimationComponent>();
				// A stage goal between the last seen and the collected count is granted while the bar fills.
				thresholdReached = progress.Thresholds.Any(t => t > progress.LastSeenCollected && t <= progress.Collected);
				// The intro is offered only when nothing has been seen yet.
				shouldShowIntro = progress.LastSeenCollected == 0;
				timerText = Root["TimeLeftToGetGroup/TimeLeftToGet"];
				background = Root.TryFind<Widget>("Background");
				// Captured so Close can resume this track.
				music = The.SoundManager.Music;
				if (onClose != null) {
					Closed += onClose;
				}
				Root["BtnClose"].Clicked = Close;
				Root.Updating += Update;
				TryReplaceMarbleSprite();
				InitProgressBar();
			}

			private void TryReplaceMarbleSprite()
			{
				ISprite sprite = marbleEvent.GetMarbleSprite();
				TryReplaceMarbleSprite("Progress/ValueGroup/ValueIcon", sprite);
				// One goal icon per stage; for example, 3 stages replace Goal01, Goal02 and
				// Goal03.
				for (int i = 0; i < GetStageCount(progress); i++)
				{
					TryReplaceMarbleSprite($"Progress/StageRewardGroup/Goal{i + 1:00}/Goal", sprite);
				}
			}

			private void TryReplaceMarbleSprite(string path, ISprite sprite)
			{
				// A missing widget only raises a QA alert, and the other icons are still replaced.
				Widget widget = Root.TryFind<Widget>(path);
				if (widget == null)
				{
					Toolbox.QAAlert("[MarbleEvent]: Failed to replace icon, widget " + path + " not found");
				}
				else
				{
					widget.Sprite = sprite;
				}
			}

			private void Update(float delta)
			{
				TimeSpan timeLeft = marbleEvent.GetTimeLeft(The.Progress.MarbleEventProgress);
				// Once time has run out, the text is left at its last value.
				if (timeLeft.TotalSeconds > 0.0)
				{
					timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
				}
			}

			/// <summary>
			/// Fraction of a stage filled, capped at 1; for example, 250 marbles into a 400-marble
			/// stage gives 0.625.
			/// </summary>
			private static float GetCompleteness(int totalProgress, int goal)
			{
				return Mathf.Min((float)totalProgress / (float)goal, 1f);
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			private static double Lerp(double amount, double value1, double value2)
			{
				return value1 + (value2 - value1) * amount;
			}

			private IEnumerator<object> FillAnimation()
			{
				List<Widget> particleGroups = new List<Widget>();
				// Particle groups start only when there is new progress; Dust01, Dust02 and so on
				// are collected until the first missing index.
				if (progress.LastSeenCollected < progress.Collected)
				{
					bool foundDust;
					do
					{
						foundDust = false;
						Widget dust = Root.TryFind<Widget>("Dust" + (particleGroups.Count + 1).ToString("D2"));
						if (dust != null)
						{
							particleGroups.Add(dust);
							dust.RunAnimation("Start");
							foundDust = true;
						}
					}
					while (foundDust);
				}
				// The counter starts at the last-seen value and only counts up from there.
				Root["Value"].Text = progress.LastSeenCollected.ToString();
				if (thresholdReached)
				{
					// Input is locked only when this opening will cross at least one threshold.
					lockingFrame = new LockingFrame(The.World, "FillAnimation", 403);
					suppressBackButton = true;
				}
				Widget progressBar = Root["Progress"];
				if (shouldShowIntro)
				{
					// The intro plays only if both markers exist, and the flag is cleared so it is
					// not played again.
					if (progressBar.DefaultAnimation.Markers.Any((Marker m) => m.Id == "PreIntro") && progressBar.DefaultAnimation.Markers.Any((Marker m) => m.Id == "Intro"))
					{
						shouldShowIntro = false;
						progressBar.TryRunAnimation("PreIntro");
						yield return Root;
						progressBar.TryRunAnimation("Intro");
						yield return progressBar;
					}
				}
				InitVisuals();
				// Stages run in order because each FillStage starts from the LastSeenCollected
				// left by the one before it.
				for (int i = 0; i < GetStageCount(progress); i++)
				{
					yield return FillStage(i);
				}
				// Persists the progress changes made by the stages.
				The.ApplicationData.Save();
				RunIdleAnimations(Root["Progress"]);
				foreach (Widget item in particleGroups)
				{
					item.RunAnimation("Stopped");
				}
				lockingFrame?.Dispose();
				suppressBackButton = false;
			}

			/// <summary>
			/// Looks only at direct children whose Id starts with "[DisableOnStop]" and only
			/// affects particle emitters. Their emission is set to 0, and existing particles are
			/// removed when deleteParticles is set.
			/// </summary>
			private void DisableTaggedWidgets(Widget root, bool deleteParticles)
			{
				foreach (Node item in from n in root.Nodes
					where n.Id.StartsWith("[DisableOnStop]")
					select n)
				{
					if (item is ParticleEmitter)
					{
						(item as ParticleEmitter).Number = 0f;
						if (deleteParticles)
						{
							(item as ParticleEmitter).DeleteAllParticles();
						}
					}
				}
			}

			private IEnumerator<object> FillStage(int stage)
			{
				float t = 0f;
				float speed = 0.4f;
				bool finished = false;
				// Stage bounds from the cumulative thresholds; with [100, 500, 1000], stage 1
				// spans 100 to 500.
				int stageStartPoints = ((stage == 0) ? 0 : progress.Thresholds[stage - 1]);
				int stageEndPoints = progress.Thresholds[stage];
				// A stage the player has not reached yet is left untouched.
				if (progress.Collected < stageStartPoints)
				{
					yield break;
				}
				if (stage > 0)
				{
					Root.TryFindNode($"Roof0{stage}_1")?.RunAnimation("Shown");
					Root.TryFindNode($"Roof0{stage}_2")?.RunAnimation("Shown");
					RUEPersonalGoalShowGDLogo(progress, finished: true);
				}
				Widget progressBar = Root["Progress"];
				Widget gift = Root[$"GiftBag{stage + 1}"]["Gift"];
				// The stage was already seen as complete. Any rewards still stored for it are
				// applied once and shown, then its effects and gift are set to their end state.
				if (stageEndPoints <= progress.LastSeenCollected)
				{
					if (progress.Rewards[stage].Value.Any())
					{
						List<ChestBonus> forgottenReward = Toolbox.ReplaceBonusesThatShouldNotBeShown(progress.Rewards[stage].Value);
						Toolbox.Apply(forgottenReward);
						// Cleared before the dialog appears, so a later opening does not grant the
						// same reward again.
						progress.Rewards[stage] = new RewardList();
						MarbleEventRewardDialog dialog = new MarbleEventRewardDialog(marbleEvent, forgottenReward, stage);
						dialog.Closed += delegate
						{
							PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), forgottenReward);
						};
					}
					if (progressBar.TryFind<Widget>("Stage" + stage + "FX", out var widget))
					{
						widget.RunAnimation("Completed");
					}
					gift.RunAnimation("End");
					yield break;
				}
				background?.RunAnimation($"Stage{stage}");
				float completenessBefore = GetCompleteness(progress.LastSeenCollected - stageStartPoints, stageEndPoints - stageStartPoints);
				if (completenessBefore == 1f)
				{
					yield break;
				}
				gift.RunAnimation("Def");
				// With last seen at 200, collected at 350 and stage 100 to 500, the bar moves from
				// 0.25 to 0.625.
				float completenessNew = GetCompleteness(progress.Collected - stageStartPoints, stageEndPoints - stageStartPoints);
				// The bar's timeline between the Stage{n} and Stage{n+1} markers represents this
				// stage, and completeness is mapped onto that span.
				double markerMinTime = progressBar.DefaultAnimation.Markers["Stage" + stage].Time;
				double markerMaxTime = progressBar.DefaultAnimation.Markers["Stage" + (stage + 1)].Time;
				Widget value = Root["Value"];
				Toolbox.SetProgressBar(progressBar, "Stage" + stage, "Stage" + (stage + 1), completenessBefore);
				if (!idleAnimationsStarted)
				{
					idleAnimationsStarted = true;
					RunIdleAnimations(Root["Progress"]);
				}
				progressBar.RunAnimation($"ShowStage{stage}", "Stage");
				yield return Root;
				bool shouldAnimateProgress = false;
				// A single fill sound plays only when there is new progress and the event has a
				// sound file.
				if (progress.LastSeenCollected != progress.Collected)
				{
					if (!shouldUseRandomFillupSound && AssetBundle.Current.FileExists("Audio/Sounds/MarbleEvents/" + GetBaseEventName(progress) + "/MarbleEventFillup.sound"))
					{
						fillupSound = The.SoundManager.PlaySound("MarbleEvents/" + GetBaseEventName(progress) + "/MarbleEventFillup");
					}
					shouldAnimateProgress = true;
				}
				float randomFillupSoundTimer = 0f;
				Random random = new Random();
				int previousValue = progress.LastSeenCollected;
				if (shouldAnimateProgress && marbleEvent.IsConstantProgressSpeedEnabled(progress.EventName))
				{
					// Divides by the fraction of the stage being filled, so fill time grows with
					// the amount. At the default speed of 0.4 a full stage takes 2.5 s, while a
					// quarter stage gives a factor of 4, a speed of 1.6 and about 0.625 s.
					float completionTime = 1f / ((float)(Mathf.Clamp(progress.Collected, stageStartPoints, stageEndPoints) - Mathf.Clamp(progress.LastSeenCollected, stageStartPoints, stageEndPoints)) / (float)(stageEndPoints - stageStartPoints));
					speed *= completionTime;
				}
				while (!finished)
				{
					// With random fill sounds, a clip numbered from 01 up to the counter plays
					// every 0.25 s with slight pitch and volume variation.
					if (progress.LastSeenCollected != progress.Collected && shouldUseRandomFillupSound)
					{
						randomFillupSoundTimer -= Task.Current.Delta;
						if (randomFillupSoundTimer <= 0f)
						{
							randomFillupSoundTimer = 0.25f;
							The.SoundManager.PlaySound("MarbleEvents/" + GetBaseEventName(progress) + "/MarbleEventFillup" + (random.RandomInt(randomFillupSoundCounter) + 1).ToString("D2"), null, 0f, 50, random.RandomFloat(0.95f, 1.05f), 0.5f, random.RandomFloat(0.8f, 1f));
						}
					}
					t += Task.Current.Delta * speed;
					if (t > 1f)
					{
						t = 1f;
						finished = true;
					}
					if (shouldAnimateProgress)
					{
						AnimateProgressFill(Root["Progress"]);
						AnimateProgressFill(gift);
					}
					// With nothing new, t jumps to 1 so the loop draws the static state and ends
					// after one frame.
					if (progress.LastSeenCollected == progress.Collected)
					{
						t = 1f;
					}
					float amount = Mathf.Lerp(t, completenessBefore, completenessNew);
					double time = Lerp(amount, markerMinTime, markerMaxTime);
					progressBar.DefaultAnimation.Time = time;
					// Marble count for the label; an amount of 0.625 in stage 100 to 500 shows 400
					// * 0.625 + 100 = 350.
					int newValue = (int)((float)(stageEndPoints - stageStartPoints) * amount) + stageStartPoints;
					// Compared with the starting count, so the label never drops below the value
					// it began at.
					if (newValue > previousValue)
					{
						value.Text = newValue.ToString();
					}
					yield return null;
				}
				// Particles are deleted outright only when there was no new progress to show.
				DisableTaggedWidgets(Root["Progress"], progress.LastSeenCollected == progress.Collected);
				// The stage's threshold has been crossed during this opening.
				if (progress.Collected >= stageEndPoints)
				{
					RunStopAnimations(Root["Progress"]);
					RunStopAnimations(gift);
					if (stage == 0)
					{
						RUEPersonalGoalShowGDLogo(progress, finished: false);
					}
					if (stage == GetStageCount(progress) - 1)
					{
						Root["Text"].TryRunAnimation("Complete");
					}
					if (AssetBundle.Current.FileExists("Audio/Sounds/MarbleEvents/" + GetBaseEventName(progress) + "/MarbleEventStageCompleted.sound"))
					{
						The.SoundManager.PlaySound("MarbleEvents/" + GetBaseEventName(progress) + "/MarbleEventStageCompleted");
					}
					// The final Summer stage plays its own firework; the final Fall stage plays
					// none, and all other stages play "Start".
					if (stage == GetStageCount(progress) - 1 && GetBaseEventName(progress.EventName) == "SummerEvent")
					{
						progressBar["FireworkGroup"].RunAnimation("Stage3");
					}
					else if (GetBaseEventName(progress.EventName) != MarbleEvent.FallEventName || stage < GetStageCount(progress) - 1)
					{
						progressBar["FireworkGroup"].RunAnimation("Start");
					}
					progressBar.RunAnimation($"CompleteStage{stage}", "Stage");
					Root.TryFindNode($"Roof0{stage + 1}_1")?.RunAnimation("Show");
					Root.TryFindNode($"Roof0{stage + 1}_2")?.RunAnimation("Show");
					Root.TryFindNode("Lightening")?.RunAnimation("Show");
					if (background != null)
					{
						background.RunAnimation($"Stage{stage}to{stage + 1}");
						// Waits for the background transition except on the final stage of Summer
						// and Fall.
						if (stage != GetStageCount(progress) - 1 || (GetBaseEventName(progress.EventName) != "SummerEvent" && GetBaseEventName(progress.EventName) != MarbleEvent.FallEventName))
						{
							yield return background;
						}
					}
					if (progressBar.TryFind<Widget>("Stage" + stage + "FX", out var stageFx))
					{
						stageFx.RunAnimation("Start");
						yield return stageFx;
						yield return 0.5f;
					}
					else if (stage != GetStageCount(progress) - 1 || GetBaseEventName(progress.EventName) != "SummerEvent")
					{
						yield return 0.5f;
					}
					yield return FinalizeAnimations();
					// Grants the reward, then clears it and moves LastSeenCollected to the
					// threshold. The next stage then starts from here, and the reward cannot be
					// granted twice.
					List<ChestBonus> reward = Toolbox.ReplaceBonusesThatShouldNotBeShown(progress.Rewards[stage].Value);
					Toolbox.Apply(reward);
					DataTracking.FireEventCollectChestBonus(reward, "marble_event");
					progress.Rewards[stage] = new RewardList();
					progress.LastSeenCollected = stageEndPoints;
					if (stage == GetStageCount(progress) - 1)
					{
						Root["TimeLeftToGetGroup"].RunAnimation("Hide");
						progressBar.RunAnimation("Complete");
						yield return progressBar;
						if (GetBaseEventName(progress) != "SpringEvent")
						{
							yield return 1.5f;
						}
					}
					// Input is unlocked before the reward dialog so the player can interact with
					// it.
					lockingFrame?.Dispose();
					suppressBackButton = false;
					MarbleEventRewardDialog dialog = new MarbleEventRewardDialog(marbleEvent, reward, stage);
					yield return dialog.WaitTillLoaded();
					yield return Task.WaitWhile(() => !dialog.IsShown);
					// While the reward dialog is up, the gift is held at its "Open" marker frame.
					gift.DefaultAnimation.IsRunning = false;
					gift.DefaultAnimation.Frame = gift.DefaultAnimation.Markers["Open"].Frame;
					gift.ApplyAnimationImmediately();
					RunIdleAnimations(Root["Progress"]);
					RunIdleAnimations(gift);
					yield return dialog.WaitForDisappear();
					PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), reward);
					if (stage == GetStageCount(progress) - 1)
					{
						progressBar.RunAnimation("RewardCompleted");
						yield return progressBar;
					}
					gift.RunAnimation("Open");
					// Locks again for the stages that follow.
					if (thresholdReached)
					{
						lockingFrame = new LockingFrame(The.World, "FillStage", 645);
						suppressBackButton = true;
					}
					City currentCity = The.Progress.GetCurrentCity();
					DataTracking.FireEvent("meta", "marble_event", (stage + 1).ToString(), "goal", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(currentCity), new DataTracking.UserStats(), new DataTracking.BalanceStats(currentCity), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
				}
				else
				{
					// The stage is not finished, so all collected marbles now count as seen.
					progress.LastSeenCollected = progress.Collected;
				}
				value.Text = progress.LastSeenCollected.ToString();
			}

			private void InitVisuals()
			{
				if (GetBaseEventName(progress) == MarbleEvent.FallEventName)
				{
					background["Vane"].RunAnimation("Start");
				}
			}

			private IEnumerator<object> FinalizeAnimations()
			{
				if (GetBaseEventName(progress) == MarbleEvent.FallEventName)
				{
					yield return 0f;
				}
			}

			/// <summary>
			/// Acts only when the event name is exactly the RUE personal goal name.
			/// </summary>
			private void RUEPersonalGoalShowGDLogo(MarbleEventProgress progress, bool finished)
			{
				if (!(progress.EventName != RUEPersonalGoalEventName))
				{
					Root["WinGroup/Progress/Tablet"].RunAnimation(finished ? "Finish" : "Start");
				}
			}

			private void InitProgressBar()
			{
				Root.Tasks.Add(FillAnimation);
			}

			/// <summary>
			/// Replays the fill only if no root task is still running, meaning the previous
			/// animation has finished.
			/// </summary>
			public void ApplyCheatChanges()
			{
				if (!Root.Tasks.Any())
				{
					InitProgressBar();
				}
			}

			private void RunIdleAnimations(Widget root)
			{
				HashSet<MarbleEventProgressAnimationComponent> marbleEventAnimationComponents = GetMarbleEventAnimationComponents(root);
				foreach (MarbleEventProgressAnimationComponent item in marbleEventAnimationComponents)
				{
					item.RunIdleAnimation();
				}
			}

			private void RunStopAnimations(Widget root)
			{
				HashSet<MarbleEventProgressAnimationComponent> marbleEventAnimationComponents = GetMarbleEventAnimationComponents(root);
				foreach (MarbleEventProgressAnimationComponent item in marbleEventAnimationComponents)
				{
					item.RunStopAnimation();
				}
			}

			private void AnimateProgressFill(Widget root)
			{
				HashSet<MarbleEventProgressAnimationComponent> marbleEventAnimationComponents = GetMarbleEventAnimationComponents(root);
				foreach (MarbleEventProgressAnimationComponent item in marbleEventAnimationComponents)
				{
					item.AnimateProgressFill();
				}
			}

			/// <summary>
			/// Adds the components found on direct children of root to the shared set and returns
			/// that set, so the set also contains components from roots scanned earlier.
			/// </summary>
			private HashSet<MarbleEventProgressAnimationComponent> GetMarbleEventAnimationComponents(Widget root)
			{
				foreach (Node node in root.Nodes)
				{
					if (node.Components.Get<MarbleEventProgressAnimationComponent>() is MarbleEventProgressAnimationComponent item)
					{
						nodeComponents.Add(item);
					}
				}
				return nodeComponents;
			}

			/// <summary>
			/// Restores map and music and fades out fill sounds. If no threshold was to be crossed,
			/// it stops the animation and marks everything as seen. Otherwise progress stays as the
			/// running stages have set it.
			/// </summary>
			public override void Close()
			{
				if (map != null)
				{
					map.ShowHiddenMap();
				}
				if (!music.IsNullOrWhiteSpace())
				{
					The.SoundManager.PlayMusic(music);
				}
				fillupSound?.Stop(0.3f);
				noProgressSound?.Stop(0.3f);
				if (!thresholdReached)
				{
					Root.Tasks.StopTasks();
					progress.LastSeenCollected = progress.Collected;
				}
				// The audio nodes are collected before closing and stopped with no fade once the
				// dialog has closed.
				IEnumerable<Audio> audios = base.Root.DescendantsOf<Audio>();
				base.Closed += delegate
				{
					foreach (Audio audio in audios)
					{
						audio.FadeTime = 0f;
						audio.Stop();
					}
				};
				base.Close();
			}

			/// <summary>
			/// Closes only when not suppressed; the base handler runs in both cases.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				if (!suppressBackButton)
				{
					lockingFrame?.Dispose();
					Close();
				}
				return base.HandleAndroidBackButton();
			}
		}
	}
}
