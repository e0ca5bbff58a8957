/*
 * Places a cloned bullet button where its placeholder stood, disposes the placeholder, and sets
 * the state from progress. Current and completed levels can be clicked, while later levels only
 * show the locked animation.
 */
using System;
using Match.BuildYourIsland;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;

namespace Match.Bullets
{
	public class ReskinnableCityBullet : Bullet
	{
		public ReskinnableCityBullet(Lime.Button button, Lime.Widget placeholder, LevelIdentity levelIdentity, CityData cityData)
			: base(button, placeholder, levelIdentity, cityData)
        {
            var level = levelIdentity.Index;
			// Setup
			Button.Id = "Bullet_" + (level + 1);
			Button.Pivot = new Lime.Vector2(0.5f, 1);
			Button.Scale = placeholder.Scale;
			// Uses the same placement as the map bullet: the button's bottom-centre pivot lands on
			// the matching point of the placeholder.
			Button.Position = placeholder.Position + (Button.Pivot - placeholder.Pivot) * placeholder.Size;
			Button.InsertBefore(placeholder);
			Button.Color = new Lime.Color4(255, 255, 255);
			// The button is inserted before the placeholder is disposed, so it keeps the
			// placeholder's place among its siblings.
			placeholder.UnlinkAndDispose();

			if (level == cityData.Levels.Count)
			{
				Button["BulletGroup"].RunAnimation("Current");
				Button.Clicked = () => Clicked(level, -1);
			}
			else if (level < cityData.Levels.Count)
			{
				Button["BulletGroup"].RunAnimation("Major");
				Button.Clicked = () => Clicked(level, -1);
			}
			else
			{
				Button["BulletGroup"].RunAnimation("Locked");
			}

			var numberText = Button["Number"] as Lime.RichText;
			numberText.Text = (level + 1).ToString();
			numberText.RescaleToFitWidth();
		}

	}
}
