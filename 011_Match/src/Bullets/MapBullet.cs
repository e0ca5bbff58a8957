/*
 * Builds a map level bullet from a pooled button and a placeholder widget. It names the button
 * after the level, positions and scales it from the placeholder, and enables clicks only for
 * unlocked levels. Branch bullets get "level-sub" numbering, and secret branch bullets show only
 * the sub number. Fade turns a bullet into a semi-transparent super-locked bullet that can still
 * be clicked.
 */
using System;
using Match.ScreensAndDialogs.Map;

namespace Match.Bullets
{
	public class MapBullet : Bullet
	{
		public MapBullet(Lime.Button button, Lime.Widget placeholder, LevelIdentity levelIdentity, CityData cityData, bool isSecret = false)
			: base(button, placeholder, levelIdentity, cityData, isSecret)
		{
			// Setup
			var city = levelIdentity.City; int level = levelIdentity.Index, subLevel = levelIdentity.SubIndex, currentLevel = cityData.Levels.Count;
			Button.Input.AcceptMouseBeyondWidget = true;
			Button.Enabled = false;
			// For example, level index 4 with no sub level gives "Bullet_5", and sub index 1 gives
			// "Bullet_5-2".
			Button.Id = "Bullet_" + (level + 1) + (subLevel == -1 ? "" : "-" + (subLevel + 1));
			if (city == City.Johannesburg)
				Button.Scale /= new Lime.Vector2(1.6f);
			if (city >= City.Kyiv)
			{
				Button.Pivot = new Lime.Vector2(0.5f, 1);
				Button.Scale = placeholder.Scale;
				// The offset puts the bottom-centre pivot on the matching point of the
				// placeholder, scaled by the placeholder's size.
				Button.Position = placeholder.Position + (Button.Pivot - placeholder.Pivot) * placeholder.Size;
			}
			else
				Button.Position = placeholder.Position;
			Button.InsertBefore(placeholder);
			Button["FbAvatar"].Layer = 6;
			// Number
			Button["Number"].Text = (level + 1).ToString();
			// Levels beyond the completed count stay disabled and keep the plain level number.
			if (level > currentLevel)
				return; // enabled = false
			if (subLevel >= 0)
				InitAsBranchBullet(button, level, subLevel);
			if (cityData.IsLevelUnlocked(level, subLevel))
			{
				Button.Clicked = () => Clicked(level, subLevel);
				Button.Enabled = true;
			}
		}

		public void Fade(float opacity)
		{
			IsLockedByKb = true;
			Button["BulletGroup"].Color = new Lime.Color4(255, 255, 255, (byte)(255f * opacity));
			Button["BulletGroup"].RunAnimation("SuperLocked");
			Button.Enabled = true;
			var savedIndex = LevelIdentity.Index;
			// Clicking a faded bullet reports its main level with sub index -1.
			Button.Clicked = () => Clicked(savedIndex, -1);
			Button["BulletGroup"].Visible = true;
			Button.Visible = true;
		}

		private void InitAsBranchBullet(Lime.Widget button, int level, int subLevel)
		{
			var levelStr = IsSecret ? $"{subLevel + 1}" : $"{level + 1}-{subLevel + 1}";
			var numberText = button["Number"] as Lime.RichText;
			numberText.Text = levelStr;
			numberText.RescaleToFitWidth();
		}
	}
}
