/*
 * Records user input frame by frame and replays it through the application's input simulator.
 * Update must be called once per frame; it advances FrameNumber. While recording, it appends press
 * and release actions for tracked keys, plus position-only actions while the primary mouse button
 * or first touch is held and the pointer moves. While playing, it walks the action list through an
 * enumerator and applies every action whose frame has been reached. All state is static and
 * shared. Turning Recording on turns Playing off, and the reverse also holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Lime;

namespace Match.Testing
{
	/// <summary>
	/// Container for storing an input sequence.
	/// </summary>
	[DataContract]
	public class InputAction
	{
		/// <summary>Input position</summary>
		[DataMember]
		public Vector2 P;	
		/// <summary>Input key, mouse position has no key associated.</summary>
		[DataMember]
		public int? Key;
		/// <summary>Input action type</summary>
		[DataMember]
		public InputActionType Type;		
		/// <summary>Frame index</summary>
		[DataMember]
		public int F;		
	}

	/// <summary>
	/// Track and replay user input in time, emulate user input.
	/// </summary>
	public static class InputRecorder
	{
		private static bool playing;
		private static bool recording;
		private static IEnumerator<InputAction> nextAction;
		public static int FrameNumber = 0;
		private static int[] keysToTrack;
		/// <summary>
		/// Indexed by key code; true while a key is considered held in the current recording, so
		/// each press is logged once until its release.
		/// </summary>
		private static bool[] keyStates = new bool[512];
		public static Action OnDonePlaying;
		public static Action<Vector2> OnClick;
		private static List<InputAction> actions = new List<InputAction>();
		public static bool ConvertInput = false;
		
		/// <summary>
		/// Packs every key code except the ignored ones at the front of keysToTrack, in ascending
		/// order.
		/// </summary>
		static InputRecorder()
		{
			Key[] keysToIgnore = {
				Key.F4,
				Key.F5,
				Key.F6,
				Key.MouseWheelDown,
				Key.MouseWheelUp,
				Key.Space
			};
			keysToTrack = new int[512];
			int j = 0;
			for (int i = 0; i < Key.Count; i++) {
				if (!keysToIgnore.Contains((Key)i)) {
					keysToTrack[j] = i;
					j++;
				}
			}
		}

		/// <summary>
		/// Assigning a list also rebuilds the playback enumerator so it points at the new list.
		/// </summary>
		public static List<InputAction> Actions
		{
			get => actions;
			set {
				actions = value;
				nextAction = actions.GetEnumerator();
			}
		}

		/// <summary>
		/// Starting a recording stops playback and clears the held-key flags and the frame counter,
		/// so new actions are stamped from frame 0.
		/// </summary>
		public static bool Recording
		{
			get => recording;
			set {
				recording = value;
				if (recording) {
					if (Playing) {
						Playing = false;
					}
					for (int i = 0; i < Key.Count; i++) {
						FrameNumber = 0;
						keyStates[i] = false;
					}
				}
			}
		}

		/// <summary>
		/// Starting adds one active runner to the simulator. For an empty list it removes that
		/// runner again and clears the backing field directly, so OnDonePlaying is not raised and
		/// the counter is not decremented twice. Stopping releases every simulated key and then
		/// raises OnDonePlaying.
		/// </summary>
		public static bool Playing
		{
			get => playing;
			set {
				playing = value;
				if (playing) {
					Application.Input.Simulator.ActiveRunners++;
					if (Recording) {
						Recording = false;
					}
					if (actions.Count == 0) {
						Application.Input.Simulator.ActiveRunners--;
						playing = false;
						return;
					}
					nextAction = actions.GetEnumerator();
					if (!nextAction.MoveNext()) {
						Playing = false;
					}
					// Playback restarts frame counting, so recorded frame numbers are replayed
					// relative to the start.
					FrameNumber = 0;
				} else {
					Application.Input.Simulator.ActiveRunners--;
					for (int k = 0; k < Key.Count; k++) {
						Application.Input.Simulator.SetKeyState((Key)k, false);
					}
					OnDonePlaying?.Invoke();
				}
			}
		}
		
		private static WindowInput Input => The.Window.Input;

		/// <summary>
		/// Edge-triggered: a release is logged only for a key marked held, and a press only for one
		/// marked released.
		/// </summary>
		private static void RecordCheckKey(int k)
		{
			if (keyStates[k] && Input.WasKeyReleased((Key)k)) {
				keyStates[k] = false;
				actions.Add(new InputAction {
					P = Input.MousePosition,
					Type = InputActionType.Release,
					F = FrameNumber,
					Key = k
				});
			} else if (!keyStates[k] && Input.WasKeyPressed((Key)k)) {
				keyStates[k] = true;
				actions.Add(new InputAction {
					P = Input.MousePosition,
					Type = InputActionType.Press,
					F = FrameNumber,
					Key = k
				});
			}
		}

		/// <summary>
		/// Requires at least one earlier action and a position different from the last one, so a
		/// stationary pointer adds nothing.
		/// </summary>
		private static void RecordMouse()
		{
			if (actions is not null &&
			    actions.Count > 0 &&
			    Input.MousePosition != actions.Last().P)
			{
				actions.Add(new InputAction {
					P = Input.MousePosition,
					Type = InputActionType.Unaltered,
					F = FrameNumber
				});
			}
		}

		public static void Update(float dt)
		{
			FrameNumber++;

			if (Recording) {
				foreach (int k in keysToTrack) {
					RecordCheckKey(k);
				}

				if (keyStates[Key.Mouse0] || keyStates[Key.Touch0]) {
					RecordMouse();
				}
			}

			// Several actions can fire in one call. For example, with actions at frames 3, 3 and 5
			// and FrameNumber 3, the first two are applied and the loop breaks on the third.
			while (Playing && nextAction != null && nextAction.Current != null) {
				var action = nextAction.Current;
				if (FrameNumber < action.F) {
					break;
				}

				Application.Input.Simulator.SetDesktopMousePosition(
					The.Window.Input.MouseLocalToDesktop(action.P));
				Application.Input.Simulator.SetWindowUnderMouse(The.Window);

				if (action.Type is not InputActionType.Unaltered) {
					// An action without a key is treated as Mouse0, and the stored action is
					// updated with it.
					action.Key = action.Key ?? Key.Mouse0;
					bool isActionTypePressed = action.Type == InputActionType.Press;
					Application.Input.Simulator.SetKeyState((Key)action.Key.Value, isActionTypePressed);
					// Mouse0 is mirrored to Touch0 so touch-driven code sees the same press or
					// release.
					if (action.Key == Key.Mouse0) {
						Application.Input.Simulator.SetKeyState(Key.Touch0, isActionTypePressed);
					}
				}

				if (OnClick != null) {
					OnClick(action.P);
				}

				// Running past the last action stops playback through the property, which releases
				// keys and raises OnDonePlaying.
				if (!nextAction.MoveNext()) {
					Playing = false;
				}
			}
		}
	}
}
