/*
 * BundleValidationConfig holds which asset categories to validate plus two numeric settings. The
 * dialog starts from a fresh config with every category on. It binds each checkbox group and both
 * sliders to config fields through getter and toggle lambdas. OK passes the config to the callback
 * and closes the dialog; Cancel closes without calling it.
 */
using System;
using Lime;

namespace Match.Testing.BundleValidation
{
	public class BundleValidationConfig
	{
		/// <summary>
		/// True when at least one category flag is set; SoundSpeed and TextureShowFrames are not
		/// considered.
		/// </summary>
		public bool AnythingEnabled => ValidateSprites || ValidateSounds || ValidateConfigs || ValidateAtlases || ValidateScenes || ValidateMovies || ValidateByiScenarios || ValidateFonts || Validate3DModels;

		public bool ValidateSprites = true;
		public bool ValidateSounds = true;
		public bool ValidateConfigs = true;
		public bool ValidateAtlases = true;
		public bool ValidateScenes = true;
		public bool ValidateMovies = true;
		public bool ValidateByiScenarios = true;
		public bool ValidateFonts = true;
		public bool Validate3DModels = true;

		public int SoundSpeed = 1;
		public int TextureShowFrames = 3;
	}

	public class BundleValidationConfigDialog : Dialog
	{
		BundleValidationConfig config;

		public BundleValidationConfigDialog(Action<BundleValidationConfig> onOk) : base("testing/BundlesViewConfigDialog", "Show")
		{
			config = new BundleValidationConfig();

			Root["BtnCancel"].Clicked = () => { Close(); };
			Root["BtnOk"].Clicked = () =>
			{
				onOk(config);
				Close();
			};

			// Each group gets a getter, used to pick the check animation, and a toggle that flips
			// the matching field.
			SetCheckbox(Root["AtlasPartsCheckGroup"], () => config.ValidateSprites, () => { config.ValidateSprites = !config.ValidateSprites; });
			SetCheckbox(Root["SoundsCheckGroup"], () => config.ValidateSounds, () => { config.ValidateSounds = !config.ValidateSounds; });
			SetCheckbox(Root["ConfigsCheckGroup"], () => config.ValidateConfigs, () => { config.ValidateConfigs = !config.ValidateConfigs; });
			SetCheckbox(Root["AtlasesCheckGroup"], () => config.ValidateAtlases, () => { config.ValidateAtlases = !config.ValidateAtlases; });
			SetCheckbox(Root["ScenesCheckGroup"], () => config.ValidateScenes, () => { config.ValidateScenes = !config.ValidateScenes; });
			SetCheckbox(Root["MoviesCheckGroup"], () => config.ValidateMovies, () => { config.ValidateMovies = !config.ValidateMovies; });
			SetCheckbox(Root["ByiScenariosCheckGroup"], () => config.ValidateByiScenarios, () => { config.ValidateByiScenarios = !config.ValidateByiScenarios; });
			SetCheckbox(Root["FontsCheckGroup"], () => config.ValidateFonts, () => { config.ValidateFonts = !config.ValidateFonts; });
			SetCheckbox(Root["3DModelsCheckGroup"], () => config.Validate3DModels, () => { config.Validate3DModels = !config.Validate3DModels; });

			// The slider value is truncated by the int cast: 2.7 becomes 2 and the label reads
			// "Sound speed x2".
			SetSlider(Root["SoundSpeedSlider"] as Slider, value => $"Sound speed x{(int) value}", value => { config.SoundSpeed = (int) value; });
			SetSlider(Root["TextureShowFramesSlider"] as Slider, value => $"Texture frames count: {(int) value}", value => { config.TextureShowFrames = (int) value; });
		}

		void SetCheckbox(Widget widget, Func<bool> isEnabled, Action onChange)
		{
			var check = widget["Check"];
			check.RunAnimation(isEnabled() ? "Checked" : "Unchecked");
			widget["BtnCheck"].Clicked = () =>
			{
				// Clicks are ignored while the check animation is still running, which keeps rapid
				// clicks from flipping the flag faster than the animation shows.
				if (check.DefaultAnimation.IsRunning)
				{
					return;
				}
				onChange();
				check.RunAnimation(isEnabled() ? "Check" : "Uncheck");
			};
		}

		void SetSlider(Slider slider, Func<float, string> setLabel, Action<float> onChange)
		{
			// Writes the slider's starting value at once, replacing the field default. After that
			// the config only changes when a drag ends, not while dragging.
			onChange(slider.Value);
			((IText) slider["Label"]).Text = setLabel(slider.Value);
			slider.DragEnded += () =>
			{
				onChange(slider.Value);
				((IText) slider["Label"]).Text = setLabel(slider.Value);
			};
		}
	}
}
