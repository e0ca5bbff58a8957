using Lime;
using Match.Tutorial;

namespace Match
{
	/// <summary>
	/// The older tutorial window, shown for a TutorialData: one at a time, with the data's text; the data's unlock
	/// handler runs when it closes.
	/// </summary>
	public class TutorialDialog : Dialog, ITutorial
	{
		public static TutorialDialog Instance { get; private set; }

		bool ITutorial.Closed => IsClosed;

		public TutorialDialog(TutorialData data, Layer layer, bool isLast = false, City? city = null) : base("Shell/Tutorial", "Show", layer)
		{
			Instance?.Close(true);
			Instance = this;
			Root["Text"].Text = data.Text;
			Closed += () => {
				if (Instance == this) {
					Instance = null;
				}
				data.UnlockHandler?.Invoke();
			};
		}

		/// <summary>Immediate skips the hide animation.</summary>
		public void Close(bool immediate = false) => Close(immediate ? null : "Hide");
	}
}
