/*
 * Controls one building spot in the lite decorative event dialog. Its button shows the resources
 * paid toward the spot's goal with an animated bar and counter, and its visual shows which
 * decoration type is placed. Callers set Dialog and SpotsProgress inside With, which then runs
 * Initialize to find the widgets by number and restore a saved type or last seen score. A picked
 * type is kept as pendingType while the visual previews it; it becomes Type on ApplyChanges, and
 * RevertChanges drops it. AdvanceProgressTo drives the bar and the score counter together.
 */
using System;
using System.Collections.Generic;
using Lime;
using JetBrains.Annotations;


namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite
	{
		public class Spot
		{
			/// <summary>
			/// Marks a spot without decoration; real types start at 0, and animation names use the
			/// type plus one.
			/// </summary>
			private const int NonSelectedType = -1;

			/// <summary>
			/// Width over height of the world, inverted when the world is taller than wide, so it
			/// is at least 1: 1920x1080 and 1080x1920 both give about 1.78.
			/// </summary>
			public static float AspectRatio;
			public static readonly float ButtonScaleMultiplier = 3.5f;

			private readonly int price;
			private Widget defaultFocusTarget;
			private Widget zoomFocusTarget;

			public DecorativeEventLiteDialog Dialog;
			public Dictionary<int, int> SpotsProgress;

			public Action SpotButtonClicked;

			public Action VisualClicked;

			private ScoreUpdater scoreUpdater;
			private Animation progressAnimation;
			private float fullProgressAnimationDuration;

			/// <summary>
			/// Static, so every spot's glow task carries the same tag in the dialog root's task
			/// list.
			/// </summary>
			private static object WaitVisualAniAndRunGlowTaskTag = new object();
			
			
			private int pendingType = NonSelectedType;

			public int Type { get; private set; } = NonSelectedType;

			public Widget Button { get; private set; }

			public Widget Visual { get; private set; }

			public int Num { get; }

			public bool IsBuilt
			{
				get { return Type != NonSelectedType; }
			}

			public int CurrentValue { get; private set; }
			public int GoalAmount { get; private set; }


			static Spot()
			{
				RecalculateAspectRatio();
			}


			// Ñîçäàíèå îáúåêòà ñïîòà.
			public Spot(int num, int price) 
			{
				Num = num;
				this.price = price;
			}


			// Ñîçäàíèå ïðåìèê - çàäàíèå äîïîëíèòåëüíûõ êîíôèãóðàöèé
			public Spot With(Action<Spot> parameters)
			{
				// parameters must set Dialog and SpotsProgress, because Initialize reads both
				// right after.
				parameters(this);
				Initialize();
				return this;
			}

			public static void RecalculateAspectRatio()
			{
				var worldSize = The.World.Size;
				AspectRatio = worldSize.X / worldSize.Y;

				if (worldSize.X < worldSize.Y)
				{
					AspectRatio = 1 / AspectRatio;
				}
			}


			public int GetCost(DecorativeEventLite @event, DecorativeEventLiteProgress progress)
			{
				return @event.GetSpotCost(progress, Num);
			}


			public void HideBlinking()
			{
				var decoration = Visual["Decs"];
				Dialog.Root.Tasks.StopByTag(WaitVisualAniAndRunGlowTaskTag);


				// Resets decoration types 0 to 2: the current type plays Idle when it has one, and
				// every other type falls back to Def.
				for (int i = 0; i <= 2; ++i)
				{
					var success = false;
					if (i == Type)
					{
						success = decoration.TryRunAnimation("Idle", "Dec" + (Type + 1) + "Ani");
					}
					if (!success)
						decoration.SwitchAnimation("Def", "Dec" + (i + 1) + "Ani", false);
				}
			}



			public void TryShowVisual()
			{
				if (!IsBuilt)
				{
					Visual.SwitchAnimation("Show");
					pendingType = NonSelectedType;

					Visual["Decs"].RunAnimation("Glow");

					Dialog.Root.Tasks.Add(WaitVisualAniAndRunGlowTask(pendingType), WaitVisualAniAndRunGlowTaskTag);
				}
				else
				{
					pendingType = Type;

					Visual["Decs"].SwitchAnimation("Glow", "Dec" + (pendingType + 1) + "Ani", true);
				}
			}


			IEnumerator<object> WaitVisualAniAndRunGlowTask(int type)
			{
				// Waits on Visual before switching to the type's glow marker, so the glow follows
				// the visual's current animation.
				yield return Visual;
				if (type != NonSelectedType)
				{
					Visual["Decs"].SwitchAnimation("Glow", "Dec" + (type + 1) + "Ani", true);
				}
			}


			public bool IsButtonOnScreen()
			{
				var aabb = Button.CalcAABBInSpaceOf(The.World);
				var worldSize = The.World.Size;
				// Overlap test in world space: true when any part of the button's box lies inside
				// the world rectangle.
				return aabb.Right > 0 && aabb.Bottom > 0 && aabb.Left < worldSize.X && aabb.Top < worldSize.Y;
			}


			public void UpdateType(int type)
			{
				// Picking the type that is already previewed does nothing.
				if (type == pendingType)
					return;

				pendingType = type;

				// An unbuilt spot, or a built one without ChangeRedecor, plays Change and restarts
				// the glow task; a built spot with ChangeRedecor switches the glow at once.
				if (!IsBuilt || !Visual.TryRunAnimation("ChangeRedecor"))
				{
					Visual.RunAnimation("Change");
					Dialog.Root.Tasks.StopByTag(WaitVisualAniAndRunGlowTaskTag);
					Dialog.Root.Tasks.Add(WaitVisualAniAndRunGlowTask(type), WaitVisualAniAndRunGlowTaskTag);
				}
				else
				{
					Visual["Decs"].SwitchAnimation("Glow", "Dec" + (type + 1) + "Ani", true);
				}

				// Decs animations are named by the type plus one, so type 0 runs "1".
				Visual["Decs"].RunAnimation((type + 1).ToString());
			}

			private void Initialize()
			{
				// Widgets are found by a one-based, two-digit number: Num 0 maps to Button_01 and
				// Spot_01.
				Button = Dialog.SpotButtonsContainer.Find<Widget>("Button_" + (Num + 1).ToString("00"));
				Visual = Dialog.SpotsContainer.Find<Widget>("Spot_" + (Num + 1).ToString("00"));

				Visual.RunAnimation("Def", null);

				defaultFocusTarget = Visual["FocusSpot"];
				zoomFocusTarget = Visual["FocusZoom"];

				// A saved entry means the spot is built: the visual is restored as shown, the
				// button is hidden and the visual becomes clickable.
				if (SpotsProgress.TryGetValue(Num, out var value))
				{
					Visual.RunAnimation("Shown");
					Visual["Decs"].TryRunAnimation((value + 1).ToString());

					// Whenever a Decs animation stops, the idle of the Type at that moment plays,
					// with the silent variant tried first.
					Visual["Decs"].AnimationStopped += () =>
					{
						if (!Visual["Decs"].TryRunAnimation("IdleNoSound", "Dec" + (Type + 1) + "Ani"))
							Visual["Decs"].TryRunAnimation("Idle", "Dec" + (Type + 1) + "Ani");
					};

					Type = value;

					Button.Visible = false;

					EnableClickOnVisual();
				}

				Button["SpotBtn"].Clicked += () => SpotButtonClicked();

				Visual["Decs"].Clicked += () => VisualClicked?.Invoke();

				if (Dialog.Progress != null)
				{
					GetFolderPath(Dialog.Progress);
				}
				else
				{
					GetFolderPath(Dialog.CompletedProgress);
				}


				progressAnimation = Button.Animations.Find("Progress");
				// Length of the bar animation between the Min and Max markers; CalculateDuration
				// scales it by the fraction to fill.
				fullProgressAnimationDuration = (float)(progressAnimation.Markers["Max"].Time - progressAnimation.Markers["Min"].Time);


				scoreUpdater = new ScoreUpdater(Button["Value"], 0);
				scoreUpdater.ValueChanged += (int v) =>
				{
					Button["Value"].Text = v + "/" + GoalAmount;
				};


				// An unbuilt spot of a running event starts empty at its cost, then jumps to the
				// last seen score, capped at the goal.
				if (!IsBuilt && Dialog.Progress != null)
				{
					Reset(Dialog.Event.GetSpotCost(Dialog.Progress, Num));


					if (Dialog.Progress.LastSeenScoreOnSpots.TryGetValue(Num, out var spotScore))
					{
						// Advance(0) runs the instant task step at once, so the bar is set before
						// the first frame.
						Button.Tasks.Add(AdvanceProgressTo(Math.Min(spotScore, GoalAmount), true)).Advance(0);
					}
				}
			}


			public void EnableClickOnVisual()
			{
				Visual["Decs"].HitTestTarget = true;
			}

			public void DisableClickOnVisual()
			{
				Visual["Decs"].HitTestTarget = false;
			}


			public IEnumerator<object> TryHideButton(bool instant = false)
			{
				yield return Button.RunAnimation(instant ? "Hidden" : "Hide");
				Button.Find<ParticleEmitter>("ParticleEmitter").ClearParticles();
				Button.Visible = false;
			}



			public IEnumerator<object> TryShowButton(bool redecorate = false)
			{
				// Nothing happens when the spot base is already globally visible.
				if (Button["SpotBase"].GloballyVisible)
					yield break;

				Button.Visible = true;

				if (redecorate)
				{
					yield return Button.RunAnimation("ShowDecor");
					yield break;
				}

				if (Button.TryRunAnimation("ShowDelay"))
					yield return Button;
				else
					yield return Button.RunAnimation("Show");
			}

			public void TryShowButtonImmediately()
			{
				if (Button["SpotBase"].GloballyVisible)
					return;

				Button.Visible = true;
				Button.RunAnimation("Shown");

			}


			public void OnCameraScaleUpdated(float value)
			{
				// For example, camera scale 1.75 with aspect ratio 2 gives 1.75 * 2 / 3.5 = 1.
				var v = value * AspectRatio / ButtonScaleMultiplier;
				Button.Scale = new Vector2(v, v);
			}


			public Widget GetFocusTarget(bool needZoom)
			{
				return needZoom ? zoomFocusTarget : defaultFocusTarget;
			}


			public void RunEnoughResourcesAnimation()
			{
				Button["ValueGroup"].SwitchAnimation("Ready");
				Button["SpotBase"].SwitchAnimation("Ready");
			}


			public void StopEnoughResourcesAnimation()
			{
				Button["ValueGroup"].SwitchAnimation("Def");
				Button["SpotBase"].SwitchAnimation("Def");
			}


			public void ApplyChanges()
			{
				Type = pendingType;
				pendingType = NonSelectedType;
			}

			public void RevertChanges()
			{
				pendingType = NonSelectedType;

				// With no committed type the visual is hidden; otherwise UpdateType switches it
				// back, since pendingType was just cleared.
				if (Type == NonSelectedType)
					Visual.RunAnimation("Hide");
				else
					UpdateType(Type);

				HideBlinking();
			}


			public void SetGoalAmount(int amount)
			{
				GoalAmount = amount;
			}


			public void Reset(int goal)
			{
				SetGoalAmount(goal);

				Button.Tasks.Add(AdvanceProgressTo(0, true)).Advance(0);
				Button.RunAnimation("Def", "ThresholdComplete");
			}

			public IEnumerator<object> CompleteThreshold(bool instant = false)
			{
				yield return AdvanceProgressTo(GoalAmount, instant);
				yield return Button.RunAnimation(instant ? "RunInstant" : "Run", "ThresholdComplete");
			}



			public IEnumerator<object> AdvanceProgressTo(int value, bool instant = false, float? duration = null)
			{
				
				// As an iterator, the ArgumentException is raised when the task first runs, not
				// when the method is called.
				if (value > GoalAmount)
				{
					throw new ArgumentException($"Value {value} can't be bigger than goal {GoalAmount}");
				}

				var from = CurrentValue;
				CurrentValue = value;
				// A zero goal counts as a full bar, which avoids dividing by zero.
				var to = GoalAmount == 0 ? 1 : (float)value / GoalAmount;
				

				// Instant or unchanged values set the bar and the counter directly.
				if (instant || CurrentValue == from)
				{
					SetProgressBar(to);
					scoreUpdater.Set(value, true);
					yield break;
				}


				var fromWhole = GoalAmount == 0 ? 1 : (float)from / GoalAmount;
				if (duration == null)
				{
					// For example, a 2-second bar going from 0.25 to 0.75 takes 1 second.
					duration = CalculateDuration(fromWhole, to);
				}
				scoreUpdater.Set(value, instant || duration == 0, duration.Value);


				yield return MoveProgressTask(fromWhole, to, duration.Value);


				// Ends only after the counter animation has finished too.
				yield return Task.WaitWhile(() => scoreUpdater.Playing);
			}


			 float CalculateDuration(float from, float to)
			{
				return (fullProgressAnimationDuration * (to - from)).Abs();
			}


			IEnumerator<object> MoveProgressTask(float from, float to, float duration)
			{
				if (from < 0 || from > 1)
				{
					throw new ArgumentException($"Invalid argument '{nameof(from)}' {from}");
				}

				if (to < 0 || to > 1)
				{
					throw new ArgumentException($"Invalid argument '{nameof(to)}' {to}");
				}

				if (duration < 0)
				{
					throw new ArgumentException($"Invalid argument '{nameof(duration)}' {duration}");
				}

				var fillSound = The.SoundManager.PlaySound("DecorativeEventCommon/SpotProgressFill");

				// Each frame moves the bar linearly by elapsed time; the final SetProgressBar
				// snaps it to the exact target.
				for (float timeLeft = duration; timeLeft > 0; timeLeft -= Task.Current.Delta)
				{
					var t = (duration - timeLeft) / duration; 	// linear [0..1]
					SetProgressBar(from + (to-from) * t);
					yield return null;
				}

				fillSound.Stop(0.3f);

				// The stop sound plays only when the bar stops short of full.
				if (to < 1)
				{
					The.SoundManager.PlaySound("DecorativeEventCommon/SpotProgressStop");
				}
				
				SetProgressBar(to);
			}


			void SetProgressBar(float fraction)
			{
				Toolbox.SetProgressBar(progressAnimation, "Min", "Max", fraction);
			}
		}
	}
}
