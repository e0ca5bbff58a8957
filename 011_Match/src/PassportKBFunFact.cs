/*
 * Dialog that shows the name and description of one of a city's KB configs, picked by index, and
 * keeps only the newest such dialog as the current instance.
 */
using Lime;

namespace Match
{
	public class PassportKBFunFact : Dialog
	{
		static PassportKBFunFact instance;

		public PassportKBFunFact(City city, int id) : base(Scene.Shell.Passport.FunFact)
		{
			// A previous dialog is closed if it is still open, or hidden if it is already closed,
			// before this one takes its place.
			if (instance != null)
			{
				if (instance.IsClosed)
				{
					instance.Root.Visible = false;
				}
				else
				{
					instance.Close();
				}
			}

			instance = this;

			(Root["Header"] as IText).TextProcessor += Toolbox.StripBracketsWithText;
			var kbConfigs = city.GetKBConfigs();
			var text = Root.Find<SimpleText>("FunFact");
			// Line breaks in the name become spaces so the header stays on one line.
			Root.Find<SimpleText>("Header").Text = kbConfigs[id].Name.Localize().Replace('\n', ' ');
			text.Text = kbConfigs[id].Description;

			var measuredText = text.MeasureText();
			// The window grows by the measured description height and is then centred.
			Root["Win"].Size += new Vector2(0, measuredText.Height);
			Root["Win"].Position = Root.Size / 2f;
			Root["BtnExit"].Clicked = ExitButton_Clicked;
		}

		protected override bool HandleAndroidBackButton()
		{
			ExitButton_Clicked();
			return true;
		}

		void ExitButton_Clicked()
		{
			Close();
		}
	}
}
