/*
 * Holds the closure-state classes and hand-written iterators behind GameScreen's delegates and
 * coroutine tasks. Scope objects carry the screen and per-call values so that later callbacks can
 * reach them. FlyHiddenObjectIterator is a state machine that moves a board item into a cloned
 * flight animation and steers the spline's end toward the hidden-object goal icon on each frame.
 * When the flight ends, it counts the object. AddTurnsAnimScope instances share one AddTurnsScope
 * counter, and the last one to finish unlocks the board. InitializeIterator hands on each step
 * produced by the screen's Init.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Lime;
using Match.Testing;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.GameScreen
{

	public abstract partial class GameScreen : AsyncDialog
	{
		private sealed partial class SurpriseRewardFlightScope
		{
			public Widget anim;
			public GameScreen.ScreenScope abni;
			/// <summary>
			/// Removes the flight animation and lowers the count of flying animations. It then
			/// reveals the SurpriseReward widget and makes it clickable so a click reopens the
			/// must-win tutorial. The tutorial opens on its own only when it has not been marked as
			/// shown.
			/// </summary>
			internal void OnFlightFinished()
			{
				anim.Unlink();
				abni.screen.numTimeFlyingAnims = abni.screen.numTimeFlyingAnims - 1;
				Widget widget = abni.screen.Root["SurpriseReward"];
				widget.Visible = true;
				widget.HitTestTarget = true;
				TutorialInfo info = Match.SurpriseReward.GetMustWinTutorialInfo();
				widget.Clicked += delegate()
				{
					abni.screen.ShowTutorialScene(info, new City?(abni.screen.city), null, null);
				};
				Match.Tutorial.TutorialType surpriseRewardMustWin = Match.Tutorial.TutorialType.SurpriseRewardMustWin;
				if (Match.Tutorial.TutorialTypeExtensions.IsShown(surpriseRewardMustWin))
				{
					return;
				}
				// The tutorial is marked as shown before it is displayed, so later flights only
				// reveal the widget.
				TutorialTypeExtensions.SetAsShown(surpriseRewardMustWin, null, true);
				abni.screen.ShowTutorialScene(info, new City?(abni.screen.city), null, null);
			}
		}
		private sealed class SurpriseRewardClickScope
		{
			public TutorialInfo info;
			public GameScreen.SurpriseRewardFlightScope flightScope;
			internal void ShowTutorial()
			{
				flightScope.abni.screen.ShowTutorialScene(info, new City?(flightScope.abni.screen.city), null, null);
			}
		}
		private sealed class GroupScope
		{
			public IntVector2 pos;
			public IntVector2[] selectedGroup;
			/// <summary>
			/// Is true when pos is one of the array's positions.
			/// </summary>
			internal bool ContainsPosition(IntVector2[] arr)
			{
				return arr.Contains(pos);
			}
			internal bool IsOtherGroup(IntVector2[] arr)
			{
				// Compares by reference, so an array with the same positions counts as another
				// group.
				return arr != selectedGroup;
			}
		}
		private sealed class ScreenScope
		{
			public GameScreen screen;
		}
		private sealed class HiddenObjectFlightScope
		{
			public Widget w;
			public Widget anim;
			/// <summary>Runs for as long as the flight animation plays.</summary>
			internal IEnumerator<object> FlightTask()
			{
				// Yields null once per frame while the animation runs. If the animation has
				// already stopped, it ends on the first check.
				while (anim.DefaultAnimation.IsRunning)
				{
					yield return null;
				}
			}
		}
		private sealed class GoalClickScope
		{
			public KeyValuePair<GameScreen.GoalType, Widget> g;
			public GameScreen.ScreenScope scope;
			/// <summary>
			/// Clicks are ignored for secondary info when NewSO returns true. With the helper open,
			/// clicking its own goal hides it, and clicking another unreached goal switches the
			/// helper to that goal. With the helper closed, it opens only on a static board, for an
			/// unreached goal, in Idle state.
			/// </summary>
			internal void OnGoalClicked()
			{
				if (scope.screen.info.isSecondary && scope.screen.NewSO())
				{
					return;
				}
				if (scope.screen.goalHelperShown)
				{
					if (scope.screen.goalHelperGoalType == g.Key)
					{
						scope.screen.HideGoalHelper(false, delegate()
						{
						});
						return;
					}
					if (!scope.screen.goalReached.Contains(g.Key))
					{
						scope.screen.SetGoalHelper(scope.screen.Root["GoalHelper"], g.Key, g.Value, scope.screen.goals.Values);
						return;
					}
				}
				else if (scope.screen.Board.IsFieldStatic2() && !scope.screen.goalReached.Contains(g.Key) && scope.screen.state == GameScreen.State.Idle)
				{
					scope.screen.ShowGoalHelper(g.Key, g.Value, scope.screen.goals);
				}
			}
		}
		private sealed class MatchSearchScope
		{
			public Cell cell;
			public GameScreen screen;
			internal List<Cell> FindMatchingPair(int incX, int incY, int offsetX, int offsetY)
			{
				// Keeps only cells in the rectangle that have an item, are not ice, are not
				// blocked by a lock and have blocked equal to zero.
				List<Cell> window = screen.Board.GetCells(cell.Position.X - offsetX, cell.Position.Y - offsetY, cell.Position.X + incX, cell.Position.Y + incY).Where((Cell c) => c.Item != null && !c.IsIce && !c.BlockedByLock && c.blocked == 0).ToList<Cell>();
				// Needs exactly three usable cells, with exactly two of them the same kind as this
				// cell's item. For kinds A, A, B with this cell of kind A, it returns the two A
				// cells. For A, A, A the count is three, so it returns null.
				if (window.Count == 3)
				{
					List<Cell> sameKind = window.Where((Cell c) => c.Item.kind == cell.Item.kind).ToList<Cell>();
					if (sameKind.Count == 2)
					{
						return sameKind;
					}
				}
				return null;
			}
		}
		private sealed class AddTurnsScope
		{
			/// <summary>
			/// One instance is shared by every animation of a single add-turns action. Each cell
			/// receives amount turns, and count is the number of animations still pending.
			/// </summary>
			public GameScreen screen;
			public int amount;
			public int count;
		}
		private sealed class AddTurnsAnimScope
		{
			public Cell cell;
			public Widget ani;
			public GameScreen.AddTurnsScope addTurns;
			internal void Run()
			{
				ani.RunAnimation("Start", null);
				// The animation widget removes itself once it stops. The turn change runs as a
				// separate UI task.
				ani.AnimationStopped += this.UnlinkAnimation;
				this.addTurns.screen.uiTasks.Add(this.ApplyTurnsTask, null);
			}
			internal void UnlinkAnimation()
			{
				ani.Unlink();
			}
			internal IEnumerator<object> ApplyTurnsTask()
			{
				// Turns change only when the animation passes its Act marker.
				yield return Toolbox.WaitMarkerPass(ani, "Act", null);
				cell.Item.turnsLeft += this.addTurns.amount;
				// Raises the limit so it never falls below turnsLeft. With turnsLeft 3, limit 5
				// and amount 4, both become 7.
				cell.Item.turnLimit = Math.Max(cell.Item.turnLimit, cell.Item.turnsLeft);
				this.addTurns.count--;
				// Only the animation that brings count to zero unlocks the board and returns the
				// screen to Idle.
				if (this.addTurns.count == 0)
				{
					this.addTurns.screen.Board.Locked = false;
					this.addTurns.screen.state = GameScreen.State.Idle;
					this.addTurns.screen.idleUpdatesBeforeTutorialCheck = -1;
				}
				yield break;
			}
		}
		private sealed class FlyHiddenObjectIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
		{
			private int state;
			private object current;
			public Widget w;
			public GameScreen screen;
			private GameScreen.HiddenObjectFlightScope scope;
			private Widget icon;
			private Widget spline;
			private SplinePoint endPoint;
			[DebuggerHidden]
			public FlyHiddenObjectIterator(int state)
			{
				this.state = state;

			}
			[DebuggerHidden]
			void System.IDisposable.Dispose()
			{
			}
			bool System.Collections.IEnumerator.MoveNext()
			{
				// State 0 sets up the flight, state 1 resumes a running flight, and -1 means
				// finished.
				int currentState = this.state;
				GameScreen gameScreen = this.screen;
				bool waitForAnimation = true;
				switch (currentState)
				{
				case 0:
				{
					this.state = -1;
					this.scope = new GameScreen.HiddenObjectFlightScope();
					this.scope.w = this.w;
					this.scope.anim = NodeCompatibilityExtensions.Clone<Widget>(gameScreen.flyingHiddenObjectProto);
					// Moves the item widget out of the board into the clone's MarbleGroup.
					this.scope.anim["MarbleGroup"].PushNode(this.scope.w);
					gameScreen.flyingAnimsContainer.AddNode(this.scope.anim);
					this.icon = gameScreen.goals[GameScreen.GoalType.HiddenObject]["Ico"];
					this.spline = this.scope.anim["Spline"];
					SplinePoint startPoint = this.spline.Find<SplinePoint>("Start");
					this.endPoint = this.spline.Find<SplinePoint>("End");
					Vector2 position = this.scope.w.Position;
					// Applies the board-to-MarbleGroup scale and rotation so the item keeps its
					// on-board look after the move.
					Transform2 transform = gameScreen.boardContainer.CalcTransformInSpaceOf(this.scope.anim["MarbleGroup"]);
					this.scope.w.Scale *= transform.Scale;
					this.scope.w.Rotation += transform.Rotation;
					this.scope.w.CenterOnParent();
					// Maps the item's board position into the flying-animation container's space
					// and divides it by the spline size, giving spline-relative coordinates.
					startPoint.Position = gameScreen.boardContainer.CalcTransitionToSpaceOf(gameScreen.flyingAnimsContainer) * position / this.spline.Size;
					NodeCompatibilityExtensions.Update(this.scope.anim, 0f);
					// Each flight gets its own speed between 0.8 and 1.2.
					this.scope.anim.AnimationSpeed = Mathf.RandomFloat(0.8f, 1.2f);
					if (Bot.FrameSkipMode)
					{
						// The animation is not started, so the object is counted in this same
						// call.
						waitForAnimation = false;
					}
					else
					{
						this.scope.anim.Tasks.Add(this.scope.FlightTask(), null);
						this.scope.anim.RunAnimation("Start", null);
					}
					break;
				}
				case 1:
					this.state = -1;
					break;
				default:
					return false;
				}
				if (waitForAnimation && this.scope.anim.DefaultAnimation.IsRunning)
				{
					// Recomputes the end point on each frame as the icon's center, in
					// spline-relative coordinates.
					this.endPoint.Position = this.icon.CalcTransitionToSpaceOf(gameScreen.flyingAnimsContainer) * (this.icon.Size * 0.5f) / this.spline.Size;
					this.current = null;
					this.state = 1;
					return true;
				}
				// The object is counted and the goal icon updated only after the flight ends.
				gameScreen.collectedHiddenObjects++;
				Widget widget = gameScreen.goals[GameScreen.GoalType.HiddenObject]["IcoGroup"];
				// An Update animation that is already running is not restarted.
				if (!widget.DefaultAnimation.IsRunning)
				{
					widget.RunAnimation("Update", null);
				}
				this.scope.anim.Unlink();
				return false;
			}
			object System.Collections.Generic.IEnumerator<object>.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}
			[DebuggerHidden]
			void System.Collections.IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}
			object System.Collections.IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}
		}
		private sealed partial class InitializeIterator : System.Collections.Generic.IEnumerator<object>, System.Collections.IEnumerator, System.IDisposable
		{
			private int state;
			private object current;
			public GameScreen screen;
			private GameScreen.ScreenScope scope;
			public bool reinitialization;
			public PlayBoard prevBoard;
			public bool showGoals;
			[DebuggerHidden]
			public InitializeIterator(int state)
			{
				this.state = state;

			}
			[DebuggerHidden]
			void System.IDisposable.Dispose()
			{
			}
			private IEnumerator<object> init;
			/// <summary>State 0 starts the screen's Init, 1 steps it, -1 is finished.</summary>
			bool System.Collections.IEnumerator.MoveNext()
			{
				if (this.state == 0)
				{
					this.state = 1;
					this.scope = new GameScreen.ScreenScope { screen = this.screen };
					// Init runs lazily from the first MoveNext with the stored arguments.
					this.init = this.screen.Init(this.showGoals, this.prevBoard, this.reinitialization);
				}
				// Once Init is exhausted, the state becomes -1 and later calls return false
				// without touching init.
				if (this.state != 1 || !this.init.MoveNext())
				{
					this.state = -1;
					return false;
				}
				this.current = this.init.Current;
				return true;
			}
			object System.Collections.Generic.IEnumerator<object>.Current => this.current;
			object System.Collections.IEnumerator.Current => this.current;
			void System.Collections.IEnumerator.Reset() => throw new NotSupportedException();
		}
	}
}
