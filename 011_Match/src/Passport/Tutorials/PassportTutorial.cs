/*
 * Base for passport tutorials. Show runs a subclass's Execute coroutine only when CanShow holds,
 * and then marks the type shown, so every subclass that finishes is recorded once. Dialog,
 * controller, city and root access go through the shared PassportTutorials controller. Tutorial
 * scenes are created through the passport dialog.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Passport.Tutorials
{
	public abstract class PassportTutorial
	{
		protected readonly PassportTutorials controller;

		public abstract TutorialType Type { get; }
		/// <summary>
		/// Defaults to not yet shown; subclasses add their own conditions on top of this.
		/// </summary>
		public virtual bool CanShow => !Type.IsShown();

		protected PassportDialog PassportDialog => controller.PassportDialog;
		protected PassportController Passport => controller.Passport;
		protected City? OwnerCity => controller.OwnerCity;
		protected Frame Root => PassportDialog.Root;

		public PassportTutorial(PassportTutorials controller)
		{
			this.controller = controller;
		}

		/// <summary>
		/// The default accepts every page spread.
		/// </summary>
		public virtual bool CheckPage(PageSpread page)
		{
			return true;
		}

		public IEnumerator<object> Show()
		{
			if (CanShow) {
				yield return Execute();
				// Runs after Execute has finished, including when Execute ends early with yield
				// break.
				Type.SetAsShown();
			}
		}

		protected TutorialScene ShowTutorialScene(
			TutorialInfo info,
			City? city = null,
			SamSkin? skin = null,
			Frame customScene = null)
		{
			return PassportDialog.ShowTutorialScene(info, city, skin, customScene);
		}

		protected IEnumerator<object> ShowTutorialSceneAndWait(TutorialInfo info)
		{
			var scene = ShowTutorialScene(info, OwnerCity);
			// Waits for the scene's dialog to disappear, so a caller that yields this resumes once
			// the hint is gone.
			yield return scene.Dialog.WaitForDisappear();
		}

		protected abstract IEnumerator<object> Execute();
	}
}
