/*
 * Lets QA pick a time-shift configuration. It downloads a newline-separated list of option names
 * and shows one button per name. Choosing an option stores the built URL in DebugData, saves it
 * and makes TimeServer re-read its time. The Default button clears the URL. An Updated handler
 * refreshes the server time, local time and active config name every frame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Lime;

namespace Match.Testing.Time
{
	public class QATimeServerDialog : Dialog
	{
		/// <summary>
		/// Tag used to keep a second load task from starting while one is still running.
		/// </summary>
		private readonly object loadOptionsTaskTag = new object();
		private readonly SimpleText currentTimeWidget;
		private readonly SimpleText localTimeWidget;
		private readonly SimpleText currentConfigWidget;
		private readonly Button itemTemplate;
		private readonly ListView listView;

		public QATimeServerDialog()
			: base("testing/QATimeServer") 
		{
			currentTimeWidget = Root.Find<SimpleText>("CurrentTimeGroup/CurrentTime");
			localTimeWidget = Root.Find<SimpleText>("LocalTimeGroup/LocalTime");
			currentConfigWidget = Root.Find<SimpleText>("CurrentConfigGroup/CurrentConfig");

			Root["ButtonsGroup/OptionsButton"].Clicked = LoadOptions;
			Root["ButtonsGroup/DefaultButton"].Clicked = SetDefault;
			Root["HideButton"].Clicked = Close;

			Root.Updated += Update;

			var itemGroup = Root.Find<Frame>("ItemGroup");
			itemTemplate = itemGroup.Find<Button>("ItemTemplate");
			itemTemplate.Unlink();

			listView = new ListView(itemGroup, ScrollDirection.Vertical) {
				BounceZoneThickness = 0
			};
		}
		
		private void LoadOptions()
		{
			if (!Root.Tasks.AnyTagged(loadOptionsTaskTag)) {
				Root.Tasks.Add(LoadOptionsTask, loadOptionsTaskTag);
			}
		}

		/// <summary>
		/// Coroutine that yields until the HTTP request completes. On a non-OK status the existing
		/// list is left unchanged.
		/// </summary>
		private IEnumerator<object> LoadOptionsTask()
		{
			var task = GameHttpClient.Instance.GetStringAsync("https://timeshift.example/rawlist");
			yield return Toolbox.YieldUntilIsCompleted(task);
			if (task.Result.Status == GameHttpClient.StatusCode.Ok) {
				// Empty lines are dropped, so a trailing newline does not create a blank button.
				string[] options = task.Result.Value.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
				FillListView(options);
			}
		}

		private void FillListView(string[] options)
		{
			// Clearing first means repeated loads replace the list instead of appending
			// duplicates.
			listView.Clear();

			foreach (var option in options) {
				var item = (Button)itemTemplate.Clone();
				((Widget)item.Find<SimpleText>("Title")).Text = option;
				listView.Add(item);
				item.Clicked += () => {
					DebugData.TryGetInstance(out DebugData data);
					// The option name is appended to a fixed base address; Update later shows only
					// the part after the last slash.
					data.TimeServerUrl = "https://timeshift.example/" + option;
					data.Save();
					// Makes TimeServer re-read its time right away, so the selection takes effect
					// without restarting.
					TimeServer.OnAppStartedOrActivated();
				};
			}
		}

		/// <summary>
		/// An empty URL is what DebugData.IsExternalTimeServer treats as the default source.
		/// </summary>
		private void SetDefault()
		{
			DebugData.TryGetInstance(out DebugData data);
			data.TimeServerUrl = string.Empty;
			data.Save();
			TimeServer.OnAppStartedOrActivated();
		}


		public void Update(float delta)
		{
			// A fixed culture keeps the "G" format, day/month/year with a 24-hour clock, the same
			// regardless of device locale.
			CultureInfo culture = CultureInfo.CreateSpecificCulture("es-ES");
			string timeUtc;
			string timeLocal;
			timeUtc = TimeServer.GetTime(false).ToString("G", culture);
			timeLocal = TimeServer.GetTime(false).ToLocalTime().ToString("G", culture);
			currentTimeWidget.Text = $"UTC {timeUtc}\nL {timeLocal}";

			timeLocal = TimeServer.GetLocalTime(false).ToString("G", culture);
			timeUtc = TimeServer.GetLocalTime(false).ToUniversalTime().ToString("G", culture);
			localTimeWidget.Text = $"UTC {timeUtc}\nL {timeLocal}";

			string oldValue = currentConfigWidget.Text;
			DebugData.TryGetInstance(out DebugData data);
			string value = data.TimeServerUrl;
			// A stored URL ending in "/plus1day" is shown as "plus1day"; an empty value is shown
			// as "Default".
			currentConfigWidget.Text = value == string.Empty ? "Default" : value.Substring(value.LastIndexOf('/') + 1);
			// The highlight animation runs only when the displayed name changes, not on every
			// frame.
			if (oldValue != currentConfigWidget.Text) {
				Root["CurrentConfigGroup"].RunAnimation(value == string.Empty ? "Def" : "Changed");
			}
		}

		/// <summary>
		/// Returns true after closing, so the back press is reported as handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

	}
}
