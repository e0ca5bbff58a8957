/*
 * Shows a countdown popup above a locked level bullet. The countdown runs until the city's promo
 * unlock start plus the key building's UnlockedAfter seconds. The constructor loads and places the
 * frame and hooks Update to the frame's per-frame callback. Update recomputes the remaining time
 * each frame and closes the popup once the deadline has passed. Close runs once because of the
 * closed flag, and it disposes the frame only after the Hide animation stops.
 */
using Lime;
using Match.RewardDialogs.New;

namespace Match.ScreensAndDialogs.Map
{
	public class BulletTimer
	{
		Frame root;
		KeyBuildingDesc keyBuildingDesc;
		City city;
		RichText timer;
		bool closed;

		public bool IsClosed { get { return closed; } }

		public BulletTimer(City city, KeyBuildingDesc keyBuildingDesc, Widget parent, Widget bullet)
		{
			this.keyBuildingDesc = keyBuildingDesc;
			this.city = city;
			root = Node.Load<Frame>("Shell/BulletTimer");
			parent.AddNode(root);
			// Centres the frame horizontally on the bullet and raises it by half its height plus a
			// fixed offset.
			root.Position = bullet.CalcPositionInSpaceOf(parent) - new Vector2(root.Size.X / 2, root.Size.Y / 2 + 350);
			root.RunAnimation("Show");
			root.Updated = Update;
			Toolbox.LocalizeWidget(root);
			timer = (RichText)root["Title"];
			root["BtnOk"].Clicked = Close;
		}

		public void Hide()
		{
			root.RunAnimation("Hide");
		}

		public void Show()
		{
			root.RunAnimation("Show");
		}

		private void Update(float delta)
		{
			var current = TimeServer.GetTime(false);
			CityUnlockRange unlockRange = city.PromoUnlock();
			var until = unlockRange.Begin.AddSeconds(keyBuildingDesc.UnlockedAfter);
			if (current > until)
			{
				Close();
				return;
			}
			timer.Text = "[17656]Wait {0} for unlocking next 10 lvls".Localize(
				Toolbox.GetFormattedTime(until - current));
		}

		public void Close()
		{
			// Update can call Close on a later frame after a button click already did, so repeat
			// calls must do nothing.
			if (closed)
			{
				return;
			}
			closed = true;

			root.RunAnimation("Hide");
			root.AnimationStopped += () => root.UnlinkAndDispose();
		}
	}
}
