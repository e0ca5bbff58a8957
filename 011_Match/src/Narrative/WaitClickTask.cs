/*
 * Waits until the dialog's root widget is clicked, with hit testing on that root turned on for as
 * long as the wait lasts.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Narrative
{
	/// <summary>
	/// Simple dialog example: wait for click.
	/// </summary>

	[Register("Wait click")]
	public class WaitClickTask : NarrativeTask<Dialog>
	{
		protected override IEnumerator<object> Process(Dialog dialog)
		{
			var saved = dialog.Root.HitTestTarget;
			// Enables clicks on the root; the finally block restores the previous value even when
			// the task is canceled.
			dialog.Root.HitTestTarget = true;
			try {
				yield return TaskExtensions.WaitAny(new[] {
					Task.WaitWhile(() => !dialog.Root.WasClicked())
				});
			} finally {
				dialog.Root.HitTestTarget = saved;
			}
		}
	}
}
