using System;
using Lime;

namespace Match
{
	/// <summary>
	/// The main window's resolution and orientation, which a desktop build can simulate: a letterboxing size stands
	/// for the device screen inside the window. Subscribers hear of every change.
	/// </summary>
	public class ResolutionExtendedManager
	{
		public static readonly ResolutionExtendedManager Instance = new ResolutionExtendedManager();

		event Action changed;
		bool? simulatedPortrait;
		Size? letterboxing;

		public WindowState MainWindowState
		{
			get => The.Window.Fullscreen ? WindowState.Fullscreen : WindowState.Normal;
			set
			{
				The.Window.Fullscreen = value == WindowState.Fullscreen;
				changed?.Invoke();
			}
		}

		public void Init() => The.Window.Resized += _ => changed?.Invoke();

		public void Subscribe(Action onChanged) => changed += onChanged;

		public Size GetMainWindowResolution() => letterboxing ?? new Size((int)The.Window.ClientSize.X, (int)The.Window.ClientSize.Y);

		public bool GetMainWindowOrientationIsPortrait()
		{
			var size = GetMainWindowResolution();
			return simulatedPortrait ?? size.Height > size.Width;
		}

		public void SetSimulateOrientationIsPortrait(bool portrait)
		{
			simulatedPortrait = portrait;
			changed?.Invoke();
		}

		/// <summary>Resizes the window, which tells the subscribers; a focused change also activates the window.</summary>
		public void SetMainWindowResolution(Size size, bool focused = false)
		{
			The.Window.ClientSize = (Vector2)size;
			if (focused) {
				The.Window.Visible = true;
			}
		}

		public void SetLetterboxingSize(Size size)
		{
			letterboxing = size;
			changed?.Invoke();
		}
	}
}
