/*
 * A dialog that shows a recorded video's preview, lets the player tick friends, and posts the
 * video with the ticked friends' Facebook ids. Two windows, one with friends and one without,
 * share the preview and button setup. InitFriends shows the window without friends when the list
 * is null or empty; otherwise it fills a ListView in SlotsFrame from the portrait or landscape
 * slot prototype. The friend list is built once, either at construction when already connected or
 * after a social sync. Orientation changes rebuild the slots from the stored FriendData, so ticks
 * survive. Close removes the social and update handlers that the constructor adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Social;
using Match.ScreensAndDialogs.SceneElements;
using RainbowDash;

namespace Match
{
	public class ShareVideoDialog : Dialog
	{
		/// <summary>
		/// One friend row: the user, whether it is ticked, and the slot widget currently showing
		/// it, which is replaced on each rebuild.
		/// </summary>
		class FriendData
		{
			public SocialUser SocialUser;
			public bool IsChecked;
			public Widget Slot;
		}

		RecordedVideo video;
		string title;
		string name;
		string description;
		List<FriendData> friendDatas;
		bool friendsInitialized;

		Widget winWithFriends;
		Widget winWitoutFriends;
		/// <summary>
		/// Slot prototypes are unlinked from the scene in the constructor and deep-cloned once per
		/// friend.
		/// </summary>
		Widget slotPortrait;
		Widget slotLandscape;

		public ShareVideoDialog (string lvlTitle, RecordedVideo video)
			: base ("Shell/ShareVideoNEW", "Show", Layer.Dialog, true, City.Sydney)
		{
			title = "[37]Yeah!".Localize ();
			name = "[505]Gummy Drop!".Localize ();
			description = "[38]I've just finished level {0}!".Localize (lvlTitle);

			(Root ["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			this.video = video;
			// The preview is generated on demand so both image placeholders get a texture.
			if (video.Preview == null) {
				video.GeneratePreview ();
			}

			ITexture preview = video.Preview;
			Size size = preview.ImageSize;

			slotPortrait = Root ["SlotPrototypePortrait"];
			slotPortrait.Unlink ();
			slotLandscape = Root ["SlotPrototypeLandscape"];
			slotLandscape.Unlink ();

			winWithFriends = Root ["Win"];
			winWitoutFriends = Root ["WinNoFriends"];

			InitWindow (winWithFriends, preview, size);
			InitWindow (winWitoutFriends, preview, size);

			// Both handlers are removed in Close. During a sync the connect button is disabled;
			// afterwards the friends are fetched.
			The.SocialManager.SyncStarted += SocialManager_SyncStarted;
			The.SocialManager.Synced += SocialManager_Synced;
			if (The.SocialManager.IsConnected) {
				FetchFriends ();
			} else {
				// When not connected, both button groups switch to their NotConnected state, which
				// is reset to Default after a sync.
				winWithFriends ["ButtonsGroup"].RunAnimation ("NotConnected");
				winWitoutFriends ["ButtonsGroup"].RunAnimation ("NotConnected");
			}

			// Runs every frame: it checks the cheats hot spot and advances the preview animation.
			Root.Updating += Update;
		}

		/// <summary>
		/// Test helper: starts recording, yields 5 to the task runner, then opens this dialog on
		/// the finished recording.
		/// </summary>
		public static IEnumerator<object> OpenTestScene()
		{
			The.VideoRecorder.Start ();
			yield return 5;
			yield return The.VideoRecorder.Finish (res => {
				new ShareVideoDialog("Test scene", res);
			});
		}

		void Update (float delta)
		{
			if (WasCheatsHotSpotClicked ()) {
				ShowCheatsMenu ();
			}
			video.UpdatePreview (delta);
		}

		void ShowCheatsMenu ()
		{
			// The cheat items add a helper friend or remove the last one, then rebuild the slots.
			var menu = new Menu (The.World, 31);
			var section = menu.Section ("Main");
			section.Item ("Add friend", () => {
				if (friendDatas == null) {
					friendDatas = new List<FriendData> ();
				}
				friendDatas.Add (new FriendData {
					IsChecked = false,
					Slot = null,
					SocialUser = SocialUser.CreateHelper ()
				});
				InitFriends ();
			});
			section.Item ("Remove friend", () => {
				if (friendDatas != null && friendDatas.Count > 0) {
					friendDatas.RemoveAt (friendDatas.Count - 1);
				}
				InitFriends ();
			});
			Toolbox.AddDebugInfoMenu (menu);
			menu.Show ();
		}

		void InitWindow (Widget win, ITexture preview, Size size)
		{
			Widget w = win ["ImagePlaceholder"];
			w.Texture = preview;
			w.Visible = true;

			win ["BtnOk"].Clicked = BtnOkClick;
			win ["BtnCancel"].Clicked = BtnCancelClick;
			win ["BtnFB2"].Clicked = BtnConnectClick;
			if (The.Application.NonSocialMode) {
				win ["BtnOk"].Visible = false;
			}
		}

		void FetchFriends ()
		{
			// Builds the list only if none exists yet, so a later sync keeps existing ticks. Users
			// without game progress are excluded by GetFriends.
			if (friendDatas == null || friendDatas.Count == 0) {
				IList<SocialUser> friends = GetFriends ();
				friendDatas = new List<FriendData> ();
				foreach (SocialUser friend in friends) {
					FriendData friendData = new FriendData {
						SocialUser = friend,
						IsChecked = false,
						Slot = null
					};
					friendDatas.Add(friendData);
				}
				InitFriends ();
			}
		}

		protected override void OnOrientationChanged ()
		{
			base.OnOrientationChanged ();
			// InitFriends dereferences both windows, so it is skipped until they are assigned.
			if (winWithFriends != null && winWitoutFriends != null) {
				InitFriends ();
			}
		}

		static IList<SocialUser> GetFriends ()
		{
			return
				(from u in The.SocialDatabase.Users
				where u.GameProgress != null
				select u).ToList ();
		}

		void InitFriends ()
		{
			if (friendDatas == null || friendDatas.Count == 0) {
				winWitoutFriends.Visible = true;
				winWithFriends.Visible = false;
				return;
			}

			winWitoutFriends.Visible = false;
			winWithFriends.Visible = true;

			// Portrait lays the friends out vertically and landscape horizontally, each with its
			// own prototype.
			ScrollDirection scrollDirection = (The.Application.IsPortraitOrientation) ? ScrollDirection.Vertical : ScrollDirection.Horizontal;
			Widget slotsFrame = Root ["SlotsFrame"];
			// Old slots are cleared before a fresh ListView is built over the same frame.
			slotsFrame.Nodes.Clear ();
			ListView listView = new ListView (slotsFrame as Frame, scrollDirection) {
				ScrollWhenContentFits = false
			};
			Widget sourceSlot = The.Application.IsPortraitOrientation ? slotPortrait : slotLandscape;
			foreach (FriendData friendData in friendDatas) {
				SocialUser socialUser = friendData.SocialUser;
				Widget newSlot = sourceSlot.DeepCloneFast ();
				newSlot.Position = Vector2.Zero;
				AvatarElement.Create (newSlot ["Avatar"], socialUser.GameProgress, socialUser.AvatarSprite);
				newSlot ["Name"].Text = socialUser.LocalizedName;
				TruncateBigWords (newSlot ["Name"] as SimpleText);
				newSlot.Unlink ();
				listView.Add (newSlot);
				// Rebuilt slots restore the stored state, whereas ToggleFriend plays the
				// Check/Uncheck transitions.
				if (friendData.IsChecked) {
					newSlot ["Check"].RunAnimation ("Checked");
				} else {
					newSlot ["Check"].RunAnimation ("Unchecked");
				}
				// Each lambda captures its own iteration's friendData, so every button toggles its
				// own row.
				newSlot ["BtnCheck"].Clicked = () => ToggleFriend (friendData);
				newSlot.Update (0);
				friendData.Slot = newSlot;
			}
			// A short root update lays out Slots before its size is read.
			Root.Update (0.01f);
			Widget slots = Root ["Slots"];
			// This converts world width into Slots' unscaled units; for example, a world width of
			// 1024 at scale 2 gives 512.
			slots.Width = The.World.Width / slots.Scale.X;
			if (The.Application.IsPortraitOrientation) {
				slotsFrame.Size = slots.Size;
			} else {
				// In landscape the frame is no bigger than all the slots side by side. For
				// example, 3 friends with slots of 200x150 cap it at 600x450; against Slots of
				// 1000x400 this yields 600x400.
				slotsFrame.Size = Vector2.Min (slots.Size, friendDatas.Count * slotLandscape.Size);
			}
			slotsFrame.Position = slots.Size * 0.5f;
		}

		/// <summary>
		/// Words longer than 5 characters that measure wider than the label are shortened. Each
		/// pass drops 4 characters and appends "...", a net loss of 1 per pass, until the word fits
		/// or has 5 or fewer characters; for example, 9 characters become 8, then 7. Runs of spaces
		/// collapse to single spaces because empty entries are dropped.
		/// </summary>
		void TruncateBigWords (SimpleText text)
		{
			string[] words = (text as Widget).Text.Split (new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < words.Length; i++) {
				string s = words [i];
				while (s.Length > 5) {
					if (text.Font.MeasureTextLine (s, text.FontHeight, 0).X <= (text as Widget).Width) {
						break;
					}
					s = s.Substring (0, s.Length - 4) + "...";
				}
				words [i] = s;
			}
			(text as Widget).Text = string.Join (" ", words);
		}

		void ToggleFriend (FriendData data)
		{
			data.IsChecked = !data.IsChecked;
			if (data.IsChecked) {
				data.Slot ["Check"].RunAnimation ("Check");
			} else {
				data.Slot ["Check"].RunAnimation ("Uncheck");
			}
		}

		protected override bool HandleAndroidBackButton ()
		{
			BtnCancelClick ();
			return true;
		}

		void BtnOkClick ()
		{
			if (!Root.Tasks.AnyTagged (this)) {
				Root.Tasks.Add (PostUserWallTask (), this);
			}
		}

		IEnumerator<object> PostUserWallTask()
		{
			if (The.SocialDatabase.AccessToken == null) {
				The.SocialManager.RequestFacebookConnection (SocialManager.LoginPlacement.Unknown);
			} else {
				// The file is written only once. The second check catches a write that still left
				// no path.
				if (video.Path == null) {
					yield return video.WriteFile (description);
				}
				if (video.Path == null) {
					new AlertDialog ("[11857]There was a problem preparing your video file.");
					yield break;
				}
				// This query is deferred and evaluated by ToList at posting time, so it reflects
				// the ticks at that moment.
				IEnumerable<string> checkedFriendsIds = from f in friendDatas
						where f.IsChecked
						select f.SocialUser.FacebookId;
				yield return The.SocialManager.PostVideo (title, name, description, video.Path, checkedFriendsIds.ToList ());
				// The dialog closes only after PostVideo's yield completes.
				Close ();
			}
		}

		void BtnCancelClick ()
		{
			Close ();
		}

		void BtnConnectClick ()
		{
			The.SocialManager.RequestFacebookConnection (SocialManager.LoginPlacement.Unknown);
		}

		/// <summary>
		/// After a sync, the connect buttons are re-enabled, the button groups return to Default,
		/// and the friends are loaded if none exist yet.
		/// </summary>
		void SocialManager_Synced ()
		{
			(winWithFriends.Button ("BtnFB2")).Enabled = true;
			(winWitoutFriends.Button ("BtnFB2")).Enabled = true;
			winWithFriends ["ButtonsGroup"].RunAnimation ("Default");
			winWitoutFriends ["ButtonsGroup"].RunAnimation ("Default");
			FetchFriends ();
		}

		void SocialManager_SyncStarted ()
		{
			(winWithFriends.Button ("BtnFB2")).Enabled = false;
			(winWitoutFriends.Button ("BtnFB2")).Enabled = false;
		}

		/// <summary>
		/// Handlers on the long-lived SocialManager and Root are removed first, so later syncs or
		/// frames no longer reach this dialog.
		/// </summary>
		public override void Close ()
		{
			The.SocialManager.SyncStarted -= SocialManager_SyncStarted;
			The.SocialManager.Synced -= SocialManager_Synced;
			Root.Updating -= Update;
			base.Close ();
		}
	}
}
