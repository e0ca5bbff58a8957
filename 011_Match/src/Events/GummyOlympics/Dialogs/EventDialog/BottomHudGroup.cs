/*
 * Builds the bottom HUD's five controls (lives counter, shop, passport, messages and globe) from
 * named child widgets of the given root, all wired to the same event queue. It starts the group
 * hidden and treats the five as one lockable unit: locking, unlocking and the locked check all fan
 * out over the same list.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using Yuzu;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.GlobeButton;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class BottomHudGroup : ILockableUIElement
	{
		private readonly IEnumerable<ILockableUIElement> lockableUIElements;

		private ShowHide showHideAni;
		public ShowHide ShowHideAni
		{
			get
			{ 
				return showHideAni;
			}
		}

		private LivesCounter livesCounter;

		public LivesCounter Lives
		{
			get
			{
				return livesCounter;
			}
		}

		private ShopButton shop;

		public ShopButton Shop
		{
			get
			{
				return shop;
			}
		}

		private PassportButton passport;

		public PassportButton Passport
		{
			get
			{
				return passport;
			}
		}

		private MessageButton messageButton;

		public MessageButton Message
		{
			get
			{
				return messageButton;
			}
		}

		private GlobeButton globeButton;

		public GlobeButton Globe
		{
			get
			{
				return globeButton;
			}
		}

        /// <summary>
        /// Reports locked only when every one of the five controls is locked, so a single unlocked
        /// control makes the whole group count as unlocked.
        /// </summary>
        public bool IsLocked => lockableUIElements.All(item => item.IsLocked);

        public BottomHudGroup(Widget root, EventQueue eventQueue)
		{
			livesCounter = new LivesCounter(root["Lives"], eventQueue);
			shop = new ShopButton(root["StoreGroup"], eventQueue);
			passport = new PassportButton(root["PassportGroup"], eventQueue);
			messageButton = new MessageButton(root["MessagesGroup"], eventQueue);
			globeButton = new GlobeButton(root["GlobalMapGroup"], eventQueue);

			showHideAni = new ShowHide(root);
			// Passing true hides the group at once, so the HUD starts out of view until its
			// ShowHide is asked to show it.
			showHideAni.Hide(true);

			// This list holds the same five instances as the properties above, so Lock and Unlock
			// reach exactly the controls callers can get at.
			lockableUIElements = new List<ILockableUIElement>
			{
				livesCounter,
				shop,
				passport,
				messageButton,
				globeButton
			};
		}

        public void Lock()
        {
			foreach(var lockable in lockableUIElements)
			{
				lockable.Lock();
			}
        }

        public void Unlock()
        {
            foreach(var lockable in lockableUIElements)
			{
				lockable.Unlock();
			}
        }
    }
}
