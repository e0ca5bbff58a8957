/*
 * Runs an in-game slide-out menu built from a scene widget: a menu button toggles it, and the
 * help, options and exit buttons act through it. Show restricts input to the menu's root and
 * starts a per-frame task that watches for Backspace or a tap outside the bar. Hide lifts that
 * restriction, and the task ends once IsOpened turns false. A shared stopwatch keeps toggles at
 * least 300 ms apart. OnWindowDeactivated sets a flag that cancels a hide that is still waiting
 * out its short delay.
 */
using System;
using Lime;
using Match.ScreensAndDialogs;
using System.Collections.Generic;
using TravelMatch.Types;
using Yuzu;
using System.Diagnostics;

namespace Match
{
	public class InGameMenuControl
	{
		public enum ExitButtonType
		{
			Cross,
			None
		}


		private readonly Widget root;
		private readonly ExitButtonType exitButtonType;
		private readonly bool allowSelectLang;
		private static WindowInput Input => The.Window.Input;
		private bool hidingCanceled;
		private readonly System.Action onBtnExitClick;
		/// <summary>
		/// Started in the constructor and restarted on each toggle or outside-tap hide; both of
		/// those paths ignore input until 300 ms have passed since the last restart.
		/// </summary>
		private readonly System.Diagnostics.Stopwatch toggleStopwatch = new System.Diagnostics.Stopwatch();
		/// <summary>
		/// When true, the menu, help, options and exit buttons do nothing, but the Backspace and
		/// outside-tap hiding in HandleBackspaceTask still work.
		/// </summary>
		public bool DisableClicks;

		public bool IsOpened { get; private set; }

		public event System.Action WillShow;
		public event System.Action WillHide;

		public InGameMenuControl(
			Widget rootWidget,
			System.Action onBtnExitClick,
			bool allowSelectLang,
			ExitButtonType exitButtonType,
			City city = City.Sydney)
		{
			this.allowSelectLang = allowSelectLang;
			this.exitButtonType = exitButtonType;
			this.onBtnExitClick = onBtnExitClick;
			root = rootWidget;
			root.Layer = 18;
			rootWidget["BtnMenu"].Clicked = ToggleMenu;
			rootWidget["BtnHelp"].Clicked = BtnHelpClick;
			rootWidget["BtnOptions"].Clicked = BtnOptionsClick;
			rootWidget["BtnExit"].Clicked = BtnExitClick;
			toggleStopwatch.Start();
		}
		/// <summary>
		/// Loops once per frame while open. On Backspace or a tap outside the bar, it waits 0.15 s
		/// and then hides, unless OnWindowDeactivated set hidingCanceled during that wait; in that
		/// case it clears the flag and keeps looping.
		/// </summary>
		IEnumerator<object> HandleBackspaceTask()
		{
			while (IsOpened) {
				if (root.Input.WasKeyReleased(Key.BackSpace)) {
					yield return 0.15f;
					if (hidingCanceled) {
						hidingCanceled = false;
						continue;
					}
					Hide();
				}
				else if (root.Input.WasMousePressed(0) && !root["Bar"].HitTest(Input.MousePosition) && toggleStopwatch.ElapsedMilliseconds >= 300) {
					yield return 0.15f;
					if (hidingCanceled) {
						hidingCanceled = false;
						continue;
					}
					toggleStopwatch.Restart();
					Hide();
				}
				yield return null;
			}
		}

		public void OnWindowDeactivated()
		{
			hidingCanceled = true;
		}

		public void Show()
		{
			Show(false);
		}

		public void Show(bool immediate)
		{
			if (!IsOpened) {
				WillShow.SafeInvoke();
				IsOpened = true;
				root["Bar"].HitTestTarget = true;
				if (exitButtonType != ExitButtonType.None) {
					// With immediate set, it jumps straight to the Shown marker, and it plays Show
					// when that marker is missing.
					if (!immediate || !root.TryRunAnimation("Shown")) {
						root.RunAnimation("Show");
					}
				} else {
					root.RunAnimation("ShowNoExit");
				}
				// The restriction lasts until Hide calls DerestrictScope, so Show and Hide must
				// stay paired through the IsOpened guards.
				root.Input.RestrictScope();
				root.Tasks.Add(HandleBackspaceTask());
			}
		}

		public void Hide()
		{
			if (IsOpened) {
				root["Bar"].HitTestTarget = false;
				WillHide.SafeInvoke();
				IsOpened = false;
				root.RunAnimation(exitButtonType != ExitButtonType.None ? "Hide" : "HideNoExit");
				root.Input.DerestrictScope();
			}
		}

		public void MenuButtonShow()
		{
			root["BtnMenuGroup"].RunAnimation("Show");
		}

		public void MenuButtonHide()
		{
			root["BtnMenuGroup"].RunAnimation("Hide");
		}

		bool IsChildOfRoot(Widget widget)
		{
			var result = widget == root;
			while (widget != null && widget.Parent != null) {
				widget = widget.Parent.AsWidget;
				if (widget == root) {
					result = true;
				}
			}
			return result;
		}

		public void ToggleMenu()
		{
			if (!DisableClicks && toggleStopwatch.ElapsedMilliseconds >= 300) {
				toggleStopwatch.Restart();
				if (IsOpened) {
					Hide();
				} else {
					Show();
				}
			}
		}

		void BtnHelpClick()
		{
			if (!DisableClicks) {
				Hide();
				new Help();
			}
		}

		void BtnOptionsClick()
		{
			if (!DisableClicks) {
				// Unlike help, it does not hide the menu first; it hands Hide to the options
				// dialog instead.
				new Options(allowSelectLang, Hide);
			}
		}

		void BtnExitClick()
		{
			if (!DisableClicks) {
				onBtnExitClick.SafeInvoke();
			}
		}
	}
}
