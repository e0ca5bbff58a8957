/*
 * Drives a six-bullet progress wheel and a stars display for the tournament by running named
 * animations on a widget tree it is given. Initialize picks one of three layouts from the current
 * level (one lower if the level was just won), numbers the bullets and stores that choice in
 * status. Turn then plays the move to the next bullet by hooking actions onto animation markers,
 * so each step starts when the previous animation reaches its marker. SetToFinalState clears those
 * hooks and jumps straight to the end pose. Both Turn and SetToFinalState read status, so
 * Initialize must run first.
 */
using System.Globalization;
using Lime;
using Match.Tournament;

namespace Match.ScreensAndDialogs
{
	
	public class EoCTournamentProgressionWheel
	{
		private readonly Widget root;
		private readonly TournamentProgress progress;
		private readonly bool wonLevel;
		private WheelStatus status;
		
		public EoCTournamentProgressionWheel(Widget root, TournamentProgress progress, bool wonLevel)
		{
			this.root = root;
			this.progress = progress;
			this.wonLevel = wonLevel;
		}
		
		public void Initialize(System.Action bulletClicked)
		{
			InitializeStars();
			InitializeBullets(bulletClicked);
		}

		private void InitializeBullets(System.Action bulletClicked)
		{
			// Taking one off after a win shows the wheel as it was before the win, so Turn can
			// animate the move; e.g. current level 2 with wonLevel gives level 1, the second-level
			// layout.
			int level = progress.TournamentData.EoCCurrentLevel - (wonLevel ? 1 : 0);
			Widget bullets = root["WheelGroup/BulletSector"];
			// The callback is attached to all six bullets, but only when one is given; a null
			// callback leaves the bullets without handlers.
			for(int i = 1; i <= 6; i++)
			{
				if(bulletClicked != null)
				{
					Widget bullet = bullets[$"Bullet_{i}"];
					bullet.Clicked += bulletClicked;
				}
			}
			
			// Level 0 puts the active level on the first bullet and level 1 on the second. Any
			// other value, negative ones included, puts it on the third bullet and keeps two
			// completed bullets before it.
			switch(level)
			{
						case 0:
						{
							status = WheelStatus.FirstLevel;
							root.RunAnimation("NoProgress");
							for(int i = 1; i <= 6; i++)
							{
								Widget bullet = bullets[$"Bullet_{i}"];
								SetLevelNumber(bullet, level + i);
							}

							bullets["Bullet_1"].RunAnimation("Active");
							// The active bullet is clickable only if the level was not just won;
							// after a win, the final marker action in Turn makes the next bullet
							// clickable.
							bullets["Bullet_1"].HitTestTarget = !wonLevel;
							break;
						}
						case 1:
						{
							status = WheelStatus.SecondLevel;
							root.RunAnimation("SecondLevelProgress");
							for(int i = 0; i <= 5; i++)
							{
								Widget bullet = bullets[$"Bullet_{i + 1}"];
								SetLevelNumber(bullet, level + i);
							}

							bullets["Bullet_1"].RunAnimation("Completed");
							bullets["Bullet_2"].RunAnimation("Active");
							bullets["Bullet_2"].HitTestTarget = !wonLevel;
							break;
						}
						default:
						{
							status = WheelStatus.Default;
							root.RunAnimation("ThirdLevelProgress");
							// Bullets 1 to 6 show level-1 to level+4; e.g. level 5 gives 4 to 9,
							// with the active Bullet_3 showing 6.
							for(int i = -1; i <= 4; i++)
							{
								Widget bullet = bullets[$"Bullet_{i + 2}"];
								SetLevelNumber(bullet, level + i);
							}

							bullets["Bullet_1"].RunAnimation("Completed");
							bullets["Bullet_2"].RunAnimation("Completed");
							bullets["Bullet_3"].RunAnimation("Active");
							bullets["Bullet_3"].HitTestTarget = !wonLevel;
							break;
						}
			}
		}

		private void InitializeStars()
		{
			Widget stars = root["StarsGroup"];
			if(wonLevel)
			{
				stars.RunAnimation("Empty");
				return;
			}
			// Fewer stars show as attempts rise, but never fewer than one: attempt 0 gives 3,
			// attempt 1 gives 2, and attempt 2 or more gives 1. The number itself is used as the
			// animation name.
			float animation = Mathf.Max(3 - progress.TournamentData.EoCCurrentAttempt, 1);
			stars.RunAnimation(animation.ToString(CultureInfo.InvariantCulture));
		}
		
		/// <summary>
		/// Turn plays the completion of the active bullet. Its Completed marker then turns the
		/// wheel, the root's BulletActive marker unlocks the next bullet, and the final marker
		/// shows all stars and moves clickability forward. If Initialize never ran, status is still
		/// FirstLevel, the enum default.
		/// </summary>
		public void Turn()
		{
			Widget bullets = root["WheelGroup/BulletSector"];
			switch(status)
			{
				case WheelStatus.FirstLevel:
				{
					bullets["Bullet_1"].RunAnimation("Complete");
					bullets["Bullet_1"].DefaultAnimation.Markers["Completed"].CustomAction = () => root.RunAnimation("ToSecondLevel");
					root.DefaultAnimation.Markers["BulletActive_1"].CustomAction = () => bullets["Bullet_2"].RunAnimation("Unlock");
					root.DefaultAnimation.Markers["SecondLevelProgress"].CustomAction = () =>
					{
						root["StarsGroup"].RunAnimation("ShowAll");
						bullets["Bullet_1"].HitTestTarget = false;
						bullets["Bullet_2"].HitTestTarget = true;
					};
					break;
				}
				case WheelStatus.SecondLevel:
				{
					bullets["Bullet_2"].RunAnimation("Complete");
					bullets["Bullet_2"].DefaultAnimation.Markers["Completed"].CustomAction = () => root.RunAnimation("ToThirdLevel");
					root.DefaultAnimation.Markers["BulletActive_2"].CustomAction = () => bullets["Bullet_3"].RunAnimation("Unlock");
					root.DefaultAnimation.Markers["ThirdLevelProgress"].CustomAction = () =>
					{
						root["StarsGroup"].RunAnimation("ShowAll");
						bullets["Bullet_2"].HitTestTarget = false;
						bullets["Bullet_3"].HitTestTarget = true;
					};
					break;
				}
				case WheelStatus.Default:
				{
					bullets["Bullet_3"].RunAnimation("Complete");
					// Past the third level the wheel turns by one step. SetToFinalState then
					// renumbers the bullets so that the new level sits on Bullet_3 again.
					bullets["Bullet_3"].DefaultAnimation.Markers["Completed"].CustomAction = () => root.RunAnimation("OneLevelProgress");
					root.DefaultAnimation.Markers["BulletActive_3"].CustomAction = () => bullets["Bullet_4"].RunAnimation("Unlock");
					root.DefaultAnimation.Markers["OneLevelProgressed"].CustomAction = () =>
					{
						root["StarsGroup"].RunAnimation("ShowAll");
						bullets["Bullet_3"].HitTestTarget = false;
						bullets["Bullet_4"].HitTestTarget = true;
					};
					break;
				}
			}
		}

		/// <summary>
		/// Skips the Turn animations by clearing every marker action Turn may set. It shows stars
		/// from the attempt count, without the Empty case used for a won level, and puts the wheel
		/// in the pose Turn ends in.
		/// </summary>
		public void SetToFinalState()
		{
			Widget bullets = root["WheelGroup/BulletSector"];
			int level = progress.TournamentData.EoCCurrentLevel;
			float stars = Mathf.Max(3 - progress.TournamentData.EoCCurrentAttempt, 1);
			root["StarsGroup"].RunAnimation($"{stars}");
			for(int i = 1; i <= 3; i++)
			{
				bullets[$"Bullet_{i}"].DefaultAnimation.Markers["Completed"].CustomAction = null;
			}

			for(int i = 1; i <= 3; i++)
			{
				root.DefaultAnimation.Markers[$"BulletActive_{i}"].CustomAction = null;
			}

			switch(status)
			{
				case WheelStatus.FirstLevel:
				{
					root.DefaultAnimation.Markers["SecondLevelProgress"].CustomAction = null;
					bullets["Bullet_1"].RunAnimation("Completed");
					root.RunAnimation("SecondLevelProgress");
					bullets["Bullet_2"].RunAnimation("Active");
					bullets["Bullet_1"].HitTestTarget = false;
					bullets["Bullet_2"].HitTestTarget = true;
					break;
				}
				case WheelStatus.SecondLevel:
				{
					root.DefaultAnimation.Markers["ThirdLevelProgress"].CustomAction = null;
					bullets["Bullet_2"].RunAnimation("Completed");
					root.RunAnimation("ThirdLevelProgress");
					bullets["Bullet_3"].RunAnimation("Active");
					bullets["Bullet_2"].HitTestTarget = false;
					bullets["Bullet_3"].HitTestTarget = true;
					break;
				}
				case WheelStatus.Default:
				{
					for(int i = 1; i <= 6; i++)
					{
						Widget bullet = bullets[$"Bullet_{i}"];
						// Uses the level without the won-level adjustment, so e.g. level 6 numbers
						// the bullets 5 to 10 and the active Bullet_3 shows 7, one more than it
						// showed before the turn.
						SetLevelNumber(bullet, level + i - 2);
					}

					root.DefaultAnimation.Markers["OneLevelProgressed"].CustomAction = null;
					bullets["Bullet_2"].RunAnimation("Completed");
					root.RunAnimation("ThirdLevelProgress");
					bullets["Bullet_3"].RunAnimation("Active");
					bullets["Bullet_2"].HitTestTarget = false;
					bullets["Bullet_3"].HitTestTarget = true;
					break;
				}
			}
		}
		
		private void SetLevelNumber(Widget bullet, int level)
		{
			bullet.Find<RichText>("LevelNumber").Text = level.ToString();
		}
		
		private enum WheelStatus
		{
			FirstLevel,
			SecondLevel,
			Default
		}
	}
}
