/*
 * Fills the casino book's name page with the social profile name when connected, or with the saved
 * name otherwise. If neither exists, it locks page dragging and the dialog, limits input to the
 * name field and shows a tutorial. After the tutorial closes, it opens an editor, keeps it focused
 * until Enter, saves the name and calls onEnterName. While a widget has focus, the book root is
 * lifted above the soft keyboard.
 */
using System;
using System.Collections.Generic;

namespace Match
{
	using Lime;
	using Match.Tutorial;

	public class CasinoBookFirstPage : CasinoBookPage
	{
		private Editor editor;
		private TutorialDialog tutorialDialog;
		private readonly Widget bookRoot;
		private readonly Action onEnterName;
		private readonly Action lockDialog;


		public CasinoBookFirstPage(Widget root, Widget bookRoot, Action lockDialog, Action onEnterName) : base(root)
		{
			this.onEnterName = onEnterName;
			this.lockDialog = lockDialog;
			this.bookRoot = bookRoot;
			string name = "";
			if (The.SocialManager.IsConnected )
			{
				name = The.SocialDatabase.Me.LocalizedName;
			}
			else if (! The.Progress.LVCasinoBookUserName.IsNullOrWhiteSpace())
			{
				name = The.Progress.LVCasinoBookUserName;
			}
			Widget userNameWidget = this.Root["UserName"];
			userNameWidget.Text = name;
			// Same test as the fallback above: no name can be shown, so one must be entered first.
			if (!The.SocialManager.IsConnected && The.Progress.LVCasinoBookUserName.IsNullOrWhiteSpace())
			{
				DragLocked = true;
				userNameWidget.Input.RestrictScope();
				var tutorialData = new TutorialData();
				tutorialData.Text = "[8178]Enter your Las Vegas Name!";
				tutorialData.Highlight = Highlight.Arrow;
				tutorialData.HighlightPositionFunc = () => Root["UserName"].CalcPositionInSpaceOf(The.World);
				tutorialDialog = new TutorialDialog(tutorialData, Layer.DialogTutorial, isLast:true, city:City.LasVegas);
				tutorialDialog.Root.Input.RestrictScope();
				lockDialog();
				this.Root.Tasks.Add(this.AfterNameTutorialTask(tutorialDialog));
			}
			else
			{
				// A name is already known, so onEnterName runs at once, just as it does after
				// entry.
				onEnterName.SafeInvoke();
			}

		}

		public override void Activate()
		{
			base.Activate();
		}

		public override void Deactivate()
		{
			base.Deactivate();
		}


		/// <summary>
		/// Waits for the tutorial to disappear before opening the editor on the name text and
		/// starting the entry and keyboard-lift tasks.
		/// </summary>
		IEnumerator<object> AfterNameTutorialTask(Dialog dialog)
		{
			yield return dialog.WaitForDisappear();

			this.editor = EditorHelper.Create(this.Root["UserName"] as SimpleText);
			this.editor.FocusableWidget.SetFocus();

			this.Root.Tasks.Add(this.OnEnterUsernameTask);

			this.Root.Tasks.Add(this.LiftDialogAboveOnscreenKeyboardTask);
		}	

		/// <summary>
		/// Refocuses the editor every frame until Enter, then stores the name and releases the drag
		/// lock and input scope. After that it revokes focus every frame for as long as the page
		/// lives.
		/// </summary>
		IEnumerator<object> OnEnterUsernameTask()
		{
			var userNameWidget = Root["UserName"];
			while (true)
			{
				if (!this.editor.FocusableWidget.IsFocused())
				{
					this.editor.FocusableWidget.SetFocus();
				}

				if (userNameWidget.Input.WasKeyPressed(Key.Enter))
				{
					DragLocked = false;
					The.Progress.LVCasinoBookUserName = this.editor.Text.Text;
					this.editor.FocusableWidget.RevokeFocus();
					userNameWidget.Input.DerestrictScope();
					onEnterName.SafeInvoke();

					break;
				}
				yield return null;
			}

			while (true)
			{
				this.editor.FocusableWidget.RevokeFocus();
				yield return null;
			}
		}

		protected IEnumerator<object> LiftDialogAboveOnscreenKeyboardTask()
		{
			// Each focused frame resets to the original Y before subtracting the lift, so the
			// lifts do not accumulate.
			float initialY = this.bookRoot.Y;
			while (true)
			{
				if (Widget.Focused != null)
				{
					this.bookRoot.Y = initialY;
					var lift = this.CalcOnscreenKeyboardLiftAmount();
					this.bookRoot.Y -= lift;
				}
				else
				{
					this.bookRoot.Y = initialY;
				}
				yield return null;
			}
		}

		/// <summary>
		/// The lift is how far the active widget's bottom plus a 10-unit margin reaches below the
		/// space above the keyboard: height 1000, keyboard 400 and bottom 650 give 660 - 600 = 60.
		/// </summary>
		protected float CalcOnscreenKeyboardLiftAmount()
		{
			var clientHeight = Window.Current.ClientSize.Y;
			var result = 0f;
			var softKeyboardHeight = Application.SoftKeyboard.Height;
			var safetyMargin = 10;
			var heightAvailable = clientHeight - softKeyboardHeight;
			var bottom = this.GetActiveWidget().CalcAABBInWindowSpace().Bottom;
			if (bottom + safetyMargin > heightAvailable)
			{
				result = bottom + safetyMargin - heightAvailable;
			}
			return Math.Max(0, result);
		}

		/// <summary>
		/// Called only while a widget has focus, through LiftDialogAboveOnscreenKeyboardTask.
		/// </summary>
		protected virtual Widget GetActiveWidget()
		{
			return Widget.Focused;
		}
	}
}
