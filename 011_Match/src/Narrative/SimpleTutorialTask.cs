/*
 * Shows a tutorial scene on the given Dialog with the configured text, Sam animation and skin,
 * placement and size, then waits until that tutorial disappears. The context is cast to Dialog by
 * NarrativeTask<T> before this runs.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match.Narrative
{
	/// <summary>
	/// Simple dialog example: show tutorial, wait for hide.
	/// </summary>

	[Register("Simple tutorial")]
	public class SimpleTutorialTask : NarrativeTask<Dialog>
	{
		[YuzuMember]
		public string Text { get; set; }
		[YuzuMember]
		public SamAnimation SamAnimation { get; set; } = SamAnimation.Happy;
		[YuzuMember]
		public SamSkin SamSkin { get; set; } = SamSkin.Jack;
		[YuzuMember]
		public TutorialPlacement Placement { get; set; } = TutorialPlacement.Bottom;
		[YuzuMember]
		public TutorialSize Size { get; set; } = TutorialSize.Big;

		protected override IEnumerator<object> Process(Dialog dialog)
		{
			// No accent is set and a tap anywhere closes the tutorial, so the task waits on the
			// player's tap.
			var tutorialInfo = new TutorialInfo() {
				Text = Text,
				Accent = TutorialAccent.None,
				SamAnimation = SamAnimation,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = Placement,
				ForceSize = Size
			};

			// Waits on the Dialog of the tutorial scene this call returns, not on the dialog
			// passed in.
			yield return dialog.ShowTutorialScene(tutorialInfo, skin: SamSkin).Dialog.WaitForDisappear();
		}
	}
}
