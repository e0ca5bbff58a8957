/*
 * Wraps the options button: a click enqueues an options event, Lock and Unlock toggle the root
 * widget's Enabled flag, and IsLocked reads that flag back, so the lock state lives only in the
 * widget.
 */
using System.Collections.Generic;
using Lime;
using Match.Events.GummyOlympics.Dialogs.Common;
using Yuzu;

namespace Match.BuildYourIsland.IslandMap.Interface
{

	public class OptionsButton : ILockableUIElement
	{
		public Animations.ShowHide ShowHideAni { private set; get; }
		public Widget Root { private set; get; }

		public bool IsLocked {
			get {
				return !Root.Enabled;
			}
		}

		public OptionsButton(Widget root, EventQueue eventQueue) 
		{
			Root = root;
			var button = root["BtnOptions/BtnOptions"];
			button.Clicked += () => {
				eventQueue.Enqueue(BasicEventInstanced<Options.OptionsClicked>.Instance);
			};

			ShowHideAni = new Animations.ShowHide(root);
			ShowHideAni.Hide(instant: true);
		}

		public IEnumerator<object> ProcessOptionsButtonClicked()
		{
			// Creates a new options dialog and ends the coroutine only once that dialog has
			// disappeared.
			var optionsDialog = new Match.Options(false, null);
			yield return optionsDialog.WaitForDisappear();
		}

		public void Lock()
		{
			Root.Enabled = false;
		}

		public void Unlock()
		{
			Root.Enabled = true;
		}
	}
}
