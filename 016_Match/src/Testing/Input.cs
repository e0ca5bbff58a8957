/*
 * Records per-frame key presses, releases and held-mouse movement into a list of InputAction, and
 * replays such a list through Input.Simulator. Update must run once per frame, since it advances
 * FrameNumber, which stamps recorded actions and schedules replayed ones. Recording and Playing
 * switch each other off. Assign Actions before enabling Playing, because the Actions setter
 * creates the enumerator that playback walks.
 */
using System;
using System.Collections.Generic;
using Lime;
using System.Runtime.Serialization;
using System.Linq;

namespace Match.Testing
{
	/// <summary>
	/// F is the frame at which the action happened or is replayed.
	/// </summary>
	[DataContract]
	class InputAction
	{
		[DataMember]
		public Vector2 P;
		[DataMember(EmitDefaultValue = false, IsRequired = false)]
		public int? Key; //why nullable? because it doesn't actually Key into it.
		[DataMember(EmitDefaultValue = false, IsRequired = false)]
		public InputActionType Type;
		[DataMember(EmitDefaultValue = false, IsRequired = false)]
		public int F;
	}

	static class InputRecorder
	{

		static bool playing;
		static bool recording;

		static Input Input
		{
			get
			{
				return The.Window.Input;
			}
		}

		static InputRecorder()
		{
			keyStates = new bool[Input.KeyCount];
			actions = new List<InputAction>();

			// These keys are never recorded; keysToTrack receives every other key index in
			// ascending order.
			var nonControlKeys = new Key[] 
			{
				Key.F4,
				Key.F5,
				Key.F6,
				Key.MouseWheelDown,
				Key.MouseWheelUp,
				Key.Space
			};

			keysToTrack = new int[Input.KeyCount - nonControlKeys.Length];

			int j = 0;
			for (int i = 0; i < Input.KeyCount; i++)
			{
				if (!nonControlKeys.Contains((Key)i))
				{
					keysToTrack[j] = i;
					j++;
				}
			}


		}

		static public List<InputAction> Actions
		{
			get
			{
				return actions;
			}

			set
			{
				actions = value;
				nextAction = actions.GetEnumerator();
			}
		}

		static IEnumerator<InputAction> nextAction;
		public static int FrameNumber = 0;
		private static readonly int[] keysToTrack;
		private static readonly bool[] keyStates;
		public static Action OnDonePlaying;
		public static Action<Vector2> OnClick;

		static public bool Recording
		{
			get
			{
				return recording;
			}

			set
			{
				recording = value;
				if (recording)
				{
					if (Playing)
					{
						Playing = false;
					}

					// Clearing keyStates means any key already held when recording starts is
					// logged as a new press once it is reported as pressed.
					for (int i = 0; i < Input.KeyCount; i++)
					{
						FrameNumber = 0; //reset time on record start.
						keyStates[i] = false;
					}
				}
			}
		}

		static public bool Playing
		{
			get
			{
				return playing;
			}

			set
			{
				playing = value;
				if (playing)
				{
					if (Recording)
					{
						Recording = false;
					}
					if (actions.Count == 0)
					{
						playing = false;
					}
					// MoveNext moves the enumerator onto the first action; with nothing to play,
					// playback turns off straight away, which also fires OnDonePlaying.
					if (!nextAction.MoveNext())
					{
						Playing = false;
					}
					FrameNumber = 0;
				}
				else
				{
					// Releasing every simulated key keeps none stuck down after playback ends or
					// is stopped.
					for (int i = 0; i < Input.KeyCount; i++)
					{
						Input.Simulator.SetKeyState((Key)i, false);
					}
					if (OnDonePlaying != null)
					{
						OnDonePlaying();
					}
				}
			}
		}

		private static void RecordCheckKey(int k)
		{
			// keyStates remembers a recorded press, so each press is paired with exactly one later
			// release.
			if (keyStates[k])
			{
				if (Input.WasKeyReleased((Key)k))
				{
					keyStates[k] = false;
					InputAction act = new InputAction() { P = Input.MousePosition, Type = InputActionType.Release, F = FrameNumber, Key = k };
					actions.Add(act);
				}
			}
			else
			{
				if (Input.WasKeyPressed((Key)k))
				{
					keyStates[k] = true;
					InputAction act = new InputAction() { P = Input.MousePosition, Type = InputActionType.Press, F = FrameNumber, Key = k };
					actions.Add(act);
				}
			}
		}

		private static void RecordMouse()
		{
			if (actions != null && actions.Count > 0)
			{

				// A position is added only when it differs from the last action's position, so a
				// still cursor adds nothing.
				if (Input.MousePosition != Toolbox.Last(actions).P)
				{

					InputAction act = new InputAction()
					{
						P = Input.MousePosition,
						Type = InputActionType.Unaltered,
						F = FrameNumber
					};
					actions.Add(act);
				}
			}
		}

		static private List<InputAction> actions;

		public static void Update(float dt)
		{
			FrameNumber++;
			if (Recording)
			{
				foreach (int k in keysToTrack)
				{
					RecordCheckKey(k);
				}
				// Mouse movement is sampled only while the mouse button or touch is held, which
				// captures drags.
				if (keyStates[(int)Key.Mouse0] || keyStates[(int)Key.Touch0])
				{
					RecordMouse();
				}
				return;
			}

			// Every action whose frame has been reached is applied in one call; with actions at
			// frames 5, 5 and 7 and FrameNumber 5, the first two run and the loop breaks at 7.
			while (Playing&&nextAction != null && nextAction.Current != null)
			{
				InputAction next = nextAction.Current;
				if (FrameNumber >= next.F)
				{
					Input.Simulator.SetMousePosition(next.P);
					if (next.Type != InputActionType.Unaltered)
					{
						// A missing key is taken as Mouse0 and written back into the action.
						next.Key = next.Key ?? (int)Key.Mouse0;
						bool isPress = (next.Type == InputActionType.Press);
						Input.Simulator.SetKeyState((Key)next.Key, isPress);
						if (next.Key == (int)Key.Mouse0)
						{
							Input.Simulator.SetKeyState(Key.Touch0, isPress); //an attempt to make sure swipe works.
						}
					}

					if (OnClick != null)
					{
						OnClick(next.P);
					}

					if (!nextAction.MoveNext())
					{
						Playing = false;
					}
					continue;
				}
				break;
			}
		}
	}
}
