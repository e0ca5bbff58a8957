/*
 * Drives the avatar selection dialog as a coroutine. Run loops over queued UI events until save or
 * close ends it, then marks the shown type's elements as seen and closes the dialog. Each frame
 * handles at most one event, then checks mouse release and wheel input, so a shown purchase offer
 * is dismissed by reverting to the saved element. Picking a locked paid element previews it with
 * saving disabled and shows the offer. Buying spends the resource, opening a shop dialog if the
 * player is short, then records and saves the element and plays effects. The controller shares the
 * UI, library and event queue with UserInterface.
 */
using System.Collections.Generic;
using Lime;
using Match.AnimationAcceleration;
using Match.Avatars.Paid;
using Match.Avatars.SelectAvatarDialog.Events;
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog
{
	public class UserInterfaceController
	{
		private readonly Dialog dialog;
		private readonly UserInterface ui;
		private readonly AvatarLibrary library;
		private readonly Economy economy;
		private readonly EventQueue eventQueue;
		private readonly bool isFTUE;
		
		public UserInterfaceController(AvatarLibrary library, bool isFTUE, Dialog dialog, UserInterface ui, EventQueue eventQueue)
		{
			this.library = library;
			this.dialog = dialog;
			this.ui = ui;
			this.eventQueue = eventQueue;
			this.isFTUE = isFTUE;

			economy = new Economy();

			if (!isFTUE)
			{
				// The drag gesture exists only outside first-time mode; recognizing it enqueues
				// DragRecognized, which reverts a shown offer.
				var dragGesture = new DragGesture(0, DragDirection.Any, false);
				dragGesture.Recognized += () => eventQueue.Enqueue(new DragRecognized());
				dialog.Root.Gestures.Add( dragGesture );
			}
		}

		public IEnumerator<object> Run()
		{
			// The loop runs to completion first, so Close runs only after a save or close exits
			// it.
			yield return EventHandlingLoop();
			Close();
		}

		private IEnumerator<object> HandleAvatarElementClick(AvatarElement avatarElement)
		{
			// Scrolling finishes before selection, so the element is in view when it is selected.
			yield return ui.AvatarsGroup.TryToScrollTo(avatarElement);
			TrySelectAvatarElement(avatarElement);
		}
		
		private bool TrySelectAvatarElement(AvatarElement avatarElement)
		{
			avatarElement.MarkAsSeen();

			// A locked paid element is previewed on the avatar and shown with the purchase offer,
			// but Save stays disabled so it cannot be kept unbought.
			if (avatarElement.Model is PaidAvatarElementModel paid && !paid.IsUnlocked(The.Progress))
			{
				ui.SaveButton.Enabled = false;
				ui.AvatarsGroup.Deselect();
				ui.UserAvatar.SetAvatarElement(avatarElement.Model);
				ui.UserAvatar.ApplyToWidget(ui.UserAvatarWidget);
				ui.AvatarsGroup.Select(avatarElement, instant: true);
				ui.PurchaseOffer?.Show(avatarElement);
				return true;
			}

			// Any other locked element only shows an alert, and the current selection is left
			// unchanged.
			if (!avatarElement.Model.IsUnlocked(The.Progress))
			{
				new AlertDialog(avatarElement.Model.UnlockMessage);
				return false;
			}

			ui.SaveButton.Enabled = true;
			ui.AvatarsGroup.Deselect();
			ui.UserAvatar.SetAvatarElement(avatarElement.Model);
			ui.UserAvatar.ApplyToWidget(ui.UserAvatarWidget);
			ui.AvatarsGroup.Select(avatarElement, instant: true);
			ui.PurchaseOffer?.Hide();
			return true;
		}

		private void SelectLastSavedAvatarElement()
		{
			var avatarElement = GetLastSavedAvatarElement();
			if (avatarElement != null)
			{
				TrySelectAvatarElement(avatarElement);
			}
		}

		private AvatarElement GetLastSavedAvatarElement()
		{
			// With no saved avatar in progress, the id is null and is passed to Find as is.
			var lastSavedAvatarElementId = The.Progress.UserAvatar?.GetElementId(ui.AvatarsGroup.AvatarElementType);
			return ui.AvatarsGroup.Find(lastSavedAvatarElementId);
		}

		private IEnumerator<object> TryPurchaseAvatarElementTask(AvatarElement avatarElement)
		{
			if (avatarElement.Model is not PaidAvatarElementModel elementModel)
			{
				yield break;
			}
			
			// On a failed spend, plays the not-enough animation, waits until the shop dialog
			// closes, refreshes the bar and retries once; a second failure ends the task with
			// nothing recorded.
			if (!economy.TrySpend(elementModel.ResourceType, elementModel.Cost))
			{
				yield return ui.ResBar.RunNotEnoughAni(elementModel.ResourceType);
				
				var closed = false;
				// The callback only sets the flag; its result is ignored, and the retried TrySpend
				// decides.
				economy.ShowPurchaseDialog(elementModel.ResourceType, elementModel.Cost, (dlg, result) => closed = true);
				yield return Task.WaitWhile(() => !closed);
				
				ui.ResBar.Update();
				if (!economy.TrySpend(elementModel.ResourceType, elementModel.Cost))
				{
					yield break;
				}
			}
		
			// Progress, both analytics events and the save all happen before any effect plays.
			The.Progress.AddAvatarElementToProgress(elementModel.Data);
			AvatarLibraryHelper.FireAvatarElementSpendEvent(elementModel.Id, elementModel.ResourceType, elementModel.Cost, "select_avatar_dialog");
			AvatarLibraryHelper.FireAvatarElementCollectEvent(elementModel.Data, "select_avatar_dialog");
			The.ApplicationData.Save();

			// Effects run inside a LockingFrame on the dialog root that ends with the using block;
			// Close stays disabled until the save button animation finishes.
			using (new LockingFrame(dialog.Root, "TryPurchaseAvatarElementTask", 205))
			{
				ui.CloseButton.Enabled = false;
				ui.ResBar.Update(immediate: true);
				ui.PurchaseOffer.Hide(instant: true);
				avatarElement.CheckMarkDisabled = false;
				
				// The check mark and the purchase effect run together, and the avatar effect
				// starts only after both finish.
				yield return TaskExtensions.WaitAll(new[] { avatarElement.ShowPurchaseCheckAnimation(),
					ui.FirePurchaseEffectTask() });
				yield return ui.FireAvatarPurchasedEffectTask();
				
				ui.SaveButton.Enabled = true;
				yield return ui.SaveButton.DefaultAnimation;
				
				ui.CloseButton.Enabled = true;
			}
		}
		private void Close()
		{
			if (!isFTUE)
			{
				// Bookmarks is null only in first-time mode, which this branch excludes.
				var current = ui.Bookmarks.SelectedType;
				// Only models of the currently shown type with MarkAsSeenOnClose set are marked;
				// other types keep their state.
				foreach (var model in library.EnumerateSortedModelsOfType(current))
				{
					if (model.MarkAsSeenOnClose)
					{
						library.MarkAvatarElementAsSeen(model);
					}
				}

				if (!library.IsAvatarElementTypeSeen(current))
				{
					library.MarkAvatarElementTypeSeen(current);
				}
			}
			dialog.Close();
		}

		private IEnumerator<object> EventHandlingLoop()
		{
			while (true)
			{
				// At most one event is dequeued per frame.
				if (eventQueue.TryDequeue(out BasicEvent basicEvent))
				{
					switch (basicEvent)
					{
						// One frame later the list is rebuilt for the new orientation. The edited
						// avatar's element is reselected unless it is a locked paid one that is
						// only being previewed.
						case OrientationChanged _:
							yield return null;
							
							ui.AvatarsGroup.FillContentWithElementsOfType(ui.AvatarsGroup.AvatarElementType, dialog.IsPortrait);
							var newAvatarElementId = ui.UserAvatar.GetElementId(ui.AvatarsGroup.AvatarElementType);

							if (ui.UserAvatar.GetElementModel(ui.AvatarsGroup.AvatarElementType) is not PaidAvatarElementModel paidAvatar || paidAvatar.IsUnlocked(The.Progress))
							{
								ui.AvatarsGroup.Select(newAvatarElementId);
							}

							yield return null;
							
							// After another frame, the offer's element is looked up again in the
							// rebuilt list; if it is found, the offer is hidden, the list scrolls
							// to it, and the offer is shown for it again.
							var presentElement = ui.PurchaseOffer.AvatarElement;
							presentElement = ui.AvatarsGroup.Find(presentElement);
							if (presentElement != null)
							{
								ui.PurchaseOffer.Hide();
								yield return ui.AvatarsGroup.ScrollTo(presentElement);
							}

							ui.PurchaseOffer.Show(presentElement);
                            break;
						case ButtonSaveClicked _:
							// Save persists the edited avatar and ends the loop, which leads to
							// Close.
							library.Save(ui.UserAvatar);
							yield break;
						case ButtonCloseClicked _:
							// With no change the dialog exits at once; with changes it exits only
							// if the player chooses to discard, otherwise it stays open.
							if (ui.WasAvatarChanged)
							{
								var discardChangesDialog = new DiscardChangesDialog();
								yield return discardChangesDialog.WaitTillClosed();
								if (discardChangesDialog.ShouldDiscard)
								{
									yield break;
								}
							}
							else
							{
								yield break;
							}

							break;
						case BookmarkClicked bookmarkClicked:
							// After a frame the current tab's elements and bookmark are marked
							// seen before switching. Then the list is filled with the new type,
							// the avatar's element for it is selected, and progress is saved.
							yield return null;
							ui.AvatarsGroup.MarkElementsAsSeen(false);
							ui.Bookmarks?.RefreshNewIndication(ui.Bookmarks.SelectedType, false);
							ui.Bookmarks?.MarkCurrentAsSeen();
							ui.Bookmarks?.Select(bookmarkClicked.Value);
							ui.AvatarsGroup.FillContentWithElementsOfType(bookmarkClicked.Value, dialog.IsPortrait);
							var userAvatarElement = ui.AvatarsGroup.Find(ui.UserAvatar.GetElementId(bookmarkClicked.Value));
							userAvatarElement.MarkAsSeen(instant: true);
							ui.AvatarsGroup.Select(userAvatarElement);
							The.ApplicationData.Save();
							break;
						case PurchaseAvatarElementButtonClicked purchaseClicked:
							var avatar = purchaseClicked.Value;
							// A purchase is attempted only for a locked paid element, but the
							// element is marked seen either way.
							if (avatar.Model is PaidAvatarElementModel paidModel && !paidModel.IsUnlocked(The.Progress))
							{
								yield return TryPurchaseAvatarElementTask(avatar);
							}

							avatar.MarkAsSeen(false);
							break;
						case AvatarElementClicked avatarClicked:
							yield return HandleAvatarElementClick(avatarClicked.Value);
							break;
						case DragRecognized _:
							// Dragging while the offer is shown reverts the selection to the saved
							// element.
							if (ui.PurchaseOffer is {IsShown: true})
							{
								SelectLastSavedAvatarElement();
							}
							break;
					}
				}
				
				if (dialog.Root.Input.WasMouseReleased())
				{
					// A release outside a shown offer reverts the selection, unless it lands on an
					// avatar template, so that tapping another element is handled as a click
					// instead.
					if (!isFTUE && ui.PurchaseOffer.IsMouseNotOverAndShown())
					{
						if (WidgetContext.Current.NodeUnderMouse?.Id != "AvatarTemplate")
						{
							SelectLastSavedAvatarElement();
						}
					}
				}
				
				// Scrolling the mouse wheel also dismisses a shown offer.
				if (dialog.Root.Input.WasKeyPressed(Key.MouseWheelDown) || dialog.Root.Input.WasKeyPressed(Key.MouseWheelUp))
				{
					if (ui.PurchaseOffer is {IsShown: true})
					{
						SelectLastSavedAvatarElement();
					}
				}

				// Yields one frame per loop pass.
				yield return null;
			}
		}
	}
}
