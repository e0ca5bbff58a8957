/*
 * Plays the intro dialog and reports through onFinish whether it was skipped (true) or ran to the
 * end of its show animation (false). The closed flag ensures onFinish runs once. Passport nodes
 * load textures through IntroTextureManager and use their own orientation rules, and a marker on
 * the box animation launches the passport stamp cut scene.
 */
using System;
using Lime;

namespace Match
{
	public class Intro : Dialog
	{
		Action<bool> onFinish;
		bool closed;
		private LockingFrame locker;
		private Node passportRoot;

		public Node PassportRoot
		{
			get
			{
				if (passportRoot == null)
				{
					passportRoot = Root["Passport"];
				}
				return passportRoot;
			}
		}

		public Intro(bool allowSkip, Action<bool> onFinish, bool showManually = false) :
			base("Shell/Intro", "Show", Layer.Dialog, true, city: City.Sydney, showManually: showManually)
		{
			this.onFinish = onFinish;
			locker = new LockingFrame(Root);
			Root.ProcessTextures(IntroTextureManager.Instance);
			Root.PreloadAssets();
			if (allowSkip)
			{
				// Taps in the first 0.3 s are ignored so the opening click does not skip the intro
				// at once.
				const float cTimeout = 0.3f;
				float timeOut = cTimeout;
				Root.Updating += delta =>
				{
					timeOut -= delta;
					if (!closed && Input.WasMousePressed() && timeOut < 0)
					{
						closed = true;
						Close();
						onFinish.SafeInvoke(true);
					}
				};
			}

			InitPassportCutScene();
		}

		private void InitPassportCutScene()
		{
			Root["ConerLGroup"].Visible = false;
			Root["ConerRGroup"].Visible = false;
			Root["BoxAni"].Markers["OpenSwitchPages"].CustomAction = () =>
			{
				new Passport.PassportStampCutScene.Controller(Root["Passport"], City.Sydney);
			};
		}

		/// <summary>
		/// Runs once the show animation ends; if no skip happened, this is the normal finish.
		/// </summary>
		protected override void AfterShow()
		{
			base.AfterShow();
			if (!closed)
			{
				closed = true;
				Close();
				onFinish.SafeInvoke(false);
			}
		}

		/// <summary>
		/// Disposes the LockingFrame made in the constructor before the base close.
		/// </summary>
		public override void Close()
		{
			locker.Dispose();
			base.Close();
		}

		protected override void ApplyOrientationAnimation(Node node, string name, string preferredCustom, string preferredNarrow, string preferredIPad, string preferredExtraWide, string preferredIPhoneX)
		{
			// Passport nodes try the narrow variant, then the 4:3 variant, then fall back to plain
			// landscape, and ignore the preferred names passed in.
			if (node == PassportRoot || node.IsDescendantOf(PassportRoot))
			{
				if (!(The.Application.IsWindowSizeNarrow && node.TryRunAnimation("@NarrowLandscape")) &&
				    !(The.Application.IsWindowSize4x3 && node.TryRunAnimation("@iPadLandscape")))
				{
					node.TryRunAnimation("@Landscape");
				}
			}
			else
			{
				base.ApplyOrientationAnimation(node, name, preferredCustom, preferredNarrow, preferredIPad, preferredExtraWide, preferredIPhoneX);
			}
		}
	}

	public class IntroTextureManager : TextureManager
	{
		public static readonly IntroTextureManager Instance = new IntroTextureManager();

		/// <summary>
		/// Redirects every "Shell/Passport" occurrence in a path, so "Shell/Passport/Cover" becomes
		/// "Shell/Passport.LOD/Cover"; null and other paths pass through unchanged.
		/// </summary>
		public override string ConvertPath(string path)
		{
			if (path != null && path.StartsWith("Shell/Passport"))
			{
				return path.Replace("Shell/Passport", "Shell/Passport.LOD");
			}
			return path;
		}
	}
}
