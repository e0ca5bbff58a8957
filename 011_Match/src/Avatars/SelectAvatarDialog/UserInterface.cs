/*
 * Builds the avatar selection dialog's widgets and wires its buttons to the event queue. In
 * first-time mode the bookmarks, purchase offer, close button and resource bar are not created, so
 * those fields stay null, and the first element is preselected. Otherwise the element matching the
 * saved portrait is marked seen and selected. The working Avatar starts from saved progress and is
 * drawn onto the UserAvatar widget, where later edits are previewed before saving.
 */
using Lime;
using Match.AnimationAcceleration;
using Match.Avatars.Paid;
using System;
using Match.Avatars.SelectAvatarDialog.Events;
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog
{
	public class UserInterface : InterfaceElement, IDisposable
	{
		public readonly Bookmarks Bookmarks;
		public readonly Avatar UserAvatar;
		public readonly Widget UserAvatarWidget;
		public readonly PurchaseOffer PurchaseOffer;
		public readonly ResBar ResBar;
		public readonly Button SaveButton;
		public readonly Button CloseButton;

		public AvatarElementsGroup AvatarsGroup;
		/// <summary>
		/// True once the edited avatar differs from the one stored in progress.
		/// </summary>
		public bool WasAvatarChanged => !The.Progress.UserAvatar.Equals(UserAvatar);

		public UserInterface(bool isFTUE, Widget root, AvatarLibrary library, EventQueue eventQueue, bool isPortrait) : base(root, eventQueue)
		{
			if (!isFTUE) {
				Bookmarks = new Bookmarks(library, root["Bookmarks"], eventQueue);
				PurchaseOffer = new PurchaseOffer(root["AvatarElementPurchaseOffer"], eventQueue);
				
				CloseButton = root.Find<Button>("BtnClose");
				CloseButton.Clicked += () => eventQueue.Enqueue(BasicEventInstanced<ButtonCloseClicked>.Instance);

				ResBar = new ResBar(root["ResourceBar"], eventQueue);
			}
			
			AvatarsGroup = new AvatarElementsGroup(isFTUE, root["ContentGroup"], library, eventQueue, AvatarElementType.Portrait, isPortrait);

			UserAvatar = new Avatar(The.Progress, library);
			UserAvatarWidget =  root.Find<Widget>("UserAvatar");
			UserAvatar.ApplyToWidget(UserAvatarWidget);
			
			SaveButton = root.Find<Button>("BtnSave");
			SaveButton.Clicked += () => eventQueue.Enqueue(BasicEventInstanced<ButtonSaveClicked>.Instance);

			if (isFTUE)
			{
				AvatarsGroup.Select(AvatarsGroup.FirstAvatarElement);
			}
			else
			{
				var userAvatarElement = AvatarsGroup.Find(UserAvatar.GetElementId(AvatarElementType.Portrait));
				userAvatarElement.MarkAsSeen(instant: true);
				AvatarsGroup.Select(userAvatarElement);
			}

			// Null-conditional because Bookmarks exists only outside first-time mode.
			Bookmarks?.Select(AvatarElementType.Portrait);
		}

		public WaitPredicate FirePurchaseEffectTask()
		{
			// Returns a predicate that completes when the root's purchase animation ends, so a
			// task can yield on it.
			return Task.WaitForAnimation(root.RunAnimation("Start", "PurchaseAnimation"));
		}

		public WaitPredicate FireAvatarPurchasedEffectTask()
		{
			return Task.WaitForAnimation(root["UserAvatarGroup"].RunAnimation("AvatarPurchased"));
		}

		public void Dispose()
		{
			// The field is nulled after disposal, so a second Dispose call skips it.
			AvatarsGroup?.Dispose();
			AvatarsGroup = null;
		}
	}
}
