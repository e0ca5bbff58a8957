/*
 * Scrollable popup listing every displayable library avatar in centered rows of fixed-width
 * buttons. Construction clones the template widgets, computes how many avatars fit per row, builds
 * the rows, shows the popup and captures input on root. A root task then waits until an available
 * avatar is chosen, or the user releases outside the popup without dragging, and closes it. Locked
 * avatars show a tip with their goal instead, and an orientation change rebuilds the rows for the
 * new width.
 */
using Lime;
using System;
using System.Collections.Generic;
using Match.Avatars;
using System.Linq;
using Match.Tool;

namespace Match.Passport
{
	class AvatarSelector : ListView
	{
		Widget root;
		Action onClose;
		Widget avatarPrototype;
		Widget tipPrototype;
		int maxAvatarsInLine;
		const float AvatarMargin = 10.0f;
		float lineOffset;
		Widget currentTip;

		protected static Input Input => The.Window.Input;

		private List<Widget> avatarButtons = new List<Widget>();

		public AvatarSelector(Widget root, Action onClose) 
			: base(root["AvatarLibrary"] as Frame, ScrollDirection.Vertical, false)
		{
			this.root = root;
			this.onClose = onClose;
			SetupPrototypes();
			CalculateMargins();
			SetupAvatars();
			Show();
			root.Tasks.Add(TrackClosingTask());
		}

		void CalculateMargins()
		{
			float libraryWidth = root["AvatarLibrary"].Width;
			float blockWidth = (avatarPrototype.Width + AvatarMargin);
			// Example: a 500-unit library and a 110-unit template give 120-unit blocks, 4 per row
			// and 20 spare units, so rows start 10 units in.
			maxAvatarsInLine = (int)(libraryWidth / blockWidth);
			float blockDelta = libraryWidth - (maxAvatarsInLine * blockWidth);
			lineOffset = blockDelta / 2;
		}

		void SetupPrototypes()
		{
			tipPrototype = root["Tip"].DeepCloneFast().AsWidget;
			avatarPrototype = root["AvatarTemplate"].DeepCloneFast().AsWidget;
			avatarPrototype.Visible = true;
		}

		IEnumerator<object> TrackClosingTask()
		{
			while (!CanClose && !IsMissclick) {
				yield return 0;
			}
			
			Close();
		}
		
		private bool IsMissclick {
			get {
				// A release outside the popup's world-space bounds counts only while the list is
				// not being dragged.
				if (Input.WasMouseReleased() && !root.CalcAABBInSpaceOf(The.World).Contains(Input.MousePosition)) {
					return !IsDragging;
				}
				
				return false;
			}
		}

		private void Close()
		{
			root.Tasks.Add(CloseTask());		
		}
		
		private IEnumerator<object> CloseTask()
		{
			Hide();
			root.RunAnimation("Hide");
			// Input stays captured until root has been yielded after the Hide animation starts;
			// only then is it released and the list disposed.
			yield return root;
			root.Input.ReleaseAll();
			Dispose();
		}

		private void SetupAvatars()
		{
			var avatars = AvatarLibrary.AllAvatars;
			int currentAvatarInLine = 0;
			Frame line = new Frame();
			foreach (var avatar in avatars.Where(avatar => avatar.CanBeDisplayed)) {
				// A full row is added to the list before a new one starts; the last partial row is
				// added after the loop.
				if (currentAvatarInLine == maxAvatarsInLine) {
					Add(line);
					currentAvatarInLine = 0;
				}

				if (currentAvatarInLine == 0) {
					line = new Frame();
				}

				var avatarWidget = avatarPrototype.DeepCloneFast().AsWidget;
				avatarWidget["Avatar"].Texture = avatar.Texture;
				// Centers sit half a width in from the row offset and one block apart, e.g. 65,
				// 185, 305 for the example above.
				avatarWidget.Position = new Vector2(
					lineOffset + avatarWidget.Width / 2 + (avatarWidget.Width + AvatarMargin) * currentAvatarInLine,
					avatarWidget.Height / 2);

				var button = avatarWidget["Button"] as Button;
				var currentAvatar = avatar;
				button.Clicked = () => BtnAvatar_Clicked(currentAvatar, button);
				// The status animation is rerun every update from the avatar's tag, so it follows
				// any change to it.
				button.Updating += delta => button["Status"].RunAnimation(currentAvatar.Tag);
				button.Draggable = true;
				line.PushNode(avatarWidget);
				line.Height = avatarWidget.Height + AvatarMargin;
				avatarButtons.Add(avatarWidget);
				currentAvatarInLine++;
			}

			if (currentAvatarInLine > 0) {
				Add(line);
			}
		}

		bool CanClose { get; set; }

		private void BtnAvatar_Clicked(Avatars.Avatar avatar, Button button)
		{
			if (avatar.IsAvailable) {
				SetAvatar(avatar);
			} else {
				currentTip = tipPrototype.DeepCloneFast().AsWidget;
				root.PushNode(currentTip);
				Vector2 tipPosition = button.CalcPositionInSpaceOf(root) + button.Height / 2 * Vector2.Down;
				currentTip.Position = tipPosition;
				float tipPivot = 0f;
				string animationName = "Top";
				// If the tip would run past the bottom of the world, it is shifted up by a
				// vertical pivot of 1.75 and uses the Bottom animation.
				if ((currentTip.CalcPositionInSpaceOf(The.World).Y + currentTip.Height - The.World.Height) > 0) {
					tipPivot = 1.75f;
					animationName = "Bottom";
				}

				currentTip.Pivot = new Vector2(currentTip.Pivot.X, tipPivot);
				currentTip["BonusDescription"].RunAnimation(animationName);
				currentTip["Description"].Text = avatar.Goal;
				currentTip.RunAnimation("Show");
				currentTip.Tasks.Add(HideTipTask(currentTip));
			}
		}

		IEnumerator<object> HideTipTask(Widget tip)
		{
			// The tip stays until the next mouse press anywhere.
			while (!Input.WasMousePressed()) {
				yield return null;
			}

			tip.RunAnimation("Hide");
			yield return tip;
			tip.UnlinkAndDispose();
		}
		

		private void SetAvatar(Avatars.Avatar avatar)
		{
			The.ApplicationData.UseCustomAvatar = true;
			The.ApplicationData.AvatarPath = avatar.Path;
			The.ApplicationData.Save();
			// Lets TrackClosingTask close the popup.
			CanClose = true;
		}

		private void Show()
		{
			root.Layer = Layer.Popup;
			root.RunAnimation("Show");
			foreach (Widget avatarButton in avatarButtons) {
				avatarButton.RunAnimation("Show");
			}

			CanClose = false;
			root.Input.CaptureAll();
		}

		private void Hide()
		{
			root.Layer = 0;
			foreach (Widget avatarButton in avatarButtons) {
				avatarButton.RunAnimation("Hide");
			}

			onClose.SafeInvoke();
		}

		private new void Clear()
		{
			// Hides the base Clear so the tracked buttons are dropped too and a rebuild does not
			// duplicate them.
			base.Clear();
			avatarButtons.Clear();
		}

		public void OrientaionChanged()
		{
			if (currentTip != null) {
				// Clearing the tip's tasks stops its hide task before Hide is played directly.
				currentTip.Tasks.Clear();
				currentTip.RunAnimation("Hide");
			}

			Clear();
			CalculateMargins();
			SetupAvatars();
			foreach (var avatarButton in avatarButtons) {
				avatarButton.RunAnimation("Shown");
			}
		}
	}
}
