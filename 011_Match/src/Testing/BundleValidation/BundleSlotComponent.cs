/*
 * A per-row debug behaviour that shows one downloadable bundle and offers actions on it. When it
 * is attached to a slot widget, OnOwnerChanged looks up the named child widgets and wires their
 * click handlers. Update then redraws the texts and animations from the bundle every frame. Most
 * action handlers call a bundle operation and clear buttonsShown, which Update turns into the
 * slot's animation. Enable and Disable keep the bundle Id in the debug data's DisabledBundles set,
 * which GetStatus also reads. Selection is a separate flag toggled through the checkbox.
 */
using System;
using Lime;

namespace Match.Testing.BundleValidation
{
	public class BundleSlotComponent : NodeBehavior
	{
		public readonly DLCBundle Bundle;
		/// <summary>
		/// These stay null until OnOwnerChanged binds them from a widget owner, and Update uses
		/// them without checks.
		/// </summary>
		Widget name, usedVersion, configVersion, size, fileName, status, checkbox, obsoleteDate, lastAttachmentDate, installButton, attachButton, detachButton,
			enableButton, disableButton, deleteButton, forceVersionButton, validateButton, checkButton, hud;
		/// <summary>
		/// Clicking the slot toggles this and most actions clear it; Update maps it to the
		/// "ShowButtons" or "Def" slot animation.
		/// </summary>
		bool buttonsShown;
		/// <summary>
		/// Mirrors whether the Id is absent from DisabledBundles, and stays true when no debug data
		/// instance exists.
		/// </summary>
		bool bundleEnabled = true;

		public Widget Slot { get; private set; }

		public bool IsSelected { get; private set; }

		/// <summary>
		/// Queried on each Update; it decides whether the two date texts are refreshed and which
		/// ObsoleteMode animation plays.
		/// </summary>
		Func<bool> isObsoleteMode;

		public BundleSlotComponent(DLCBundle bundle, Func<bool> isObsoleteMode)
		{
			Bundle = bundle;
			this.isObsoleteMode = isObsoleteMode;
		}

		public override void Update(float delta)
		{
			name.Text = Bundle.Name;
			usedVersion.Text = $"{Bundle.Version}";
			configVersion.Text = $"{BundleSettings.Instance.GetBundleVersion(Bundle.Name)}";
			size.Text = $"{Bundle.Size}MB";
			fileName.Text = Bundle.GetFileName();
			status.Text = GetStatus();
			if (isObsoleteMode())
			{
				obsoleteDate.Text = GetObsoleteDateText();
				lastAttachmentDate.Text = GetLastAttachmentDateText();
			}
			// A download failure takes precedence over a cheat-forced version: if both are set,
			// the HUD shows "DownloadFailed".
			string hudAnimation = "Def";
			if (Bundle.DownloadFail)
			{
				hudAnimation = "DownloadFailed";
			}
			else if (Bundle.VersionForcedByCheat)
			{
				hudAnimation = "ForcedVersion";
			}
			hud.SwitchAnimation(hudAnimation);
			Slot.SwitchAnimation(buttonsShown ? "ShowButtons" : "Def");
			// The second argument names a separate animation, so this runs alongside the buttons
			// animation set just above.
			Slot.SwitchAnimation(isObsoleteMode() ? "Enabled" : "Disabled", "ObsoleteMode");
			// The slot height follows the HUD height every frame, so the row resizes with whatever
			// the HUD animation shows.
			Slot.Height = hud.Height;
		}

		string FormatDate(DateTime time)
		{
			return time.ToString("dd.MM.yy HH:mm:ss");
		}

		string GetObsoleteDateText()
		{
			if (!Bundle.IsAllowedToDeleteAsObsolete())
			{
				return "Never obsolete";
			}
			if (!DLCDataHelper.HasAttachmentDate(Bundle.Name))
			{
				return "No info";
			}
			// The shown date is the current server time plus the remaining time; for example, with
			// two days left it shows now plus two days.
			return FormatDate(TimeServer.GetTime(needAdditionalMinutes: false) + DLCDataHelper.GetTimeLeftToObsoleteBundle(Bundle.Name));
		}

		string GetLastAttachmentDateText()
		{
			if (!DLCDataHelper.HasAttachmentDate(Bundle.Name))
			{
				return "No info";
			}
			return FormatDate(DLCDataHelper.GetLastAttachmentDate(Bundle.Name));
		}

		string GetStatus()
		{
			// Checks run in priority order, so a disabled bundle reads "Disabled" even when
			// installed, and a download in progress shows as a percentage such as "42%".
			if (DebugData.TryGetInstance(out var debugData) && debugData.DisabledBundles.Contains(Bundle.Id))
			{
				return "Disabled";
			}
			if (Bundle.Installed)
			{
				return "Installed";
			}
			if (Bundle.Downloading)
			{
				return $"{Bundle.Progress}%";
			}
			if (Bundle.DownloadCancelling)
			{
				return "download cancelling";
			}
			if (Bundle.DownloadCancelled)
			{
				return "download cancelled";
			}
			if (Bundle.DownloadFail)
			{
				return Bundle.NotFoundOnServer ? "not found on server" : "download fail";
			}
			return "not installed";
		}

		/// <summary>
		/// If the new owner is not a widget, the method returns early and leaves the widget fields
		/// as they were.
		/// </summary>
		protected override void OnOwnerChanged(Node oldOwner)
		{
			Slot = Owner as Widget;
			if (Slot == null)
			{
				return;
			}
			name = Slot["Name"];
			usedVersion = Slot["UsedVersion"];
			configVersion = Slot["ConfigVersion"];
			size = Slot["Size"];
			fileName = Slot["FileName"];
			status = Slot["Status"];
			obsoleteDate = Slot["ObsoleteDate"];
			lastAttachmentDate = Slot["LastAttachmentDate"];
			installButton = Slot["Install"];
			attachButton = Slot["Attach"];
			detachButton = Slot["Detach"];
			enableButton = Slot["Enable"];
			disableButton = Slot["Disable"];
			deleteButton = Slot["Delete"];
			forceVersionButton = Slot["ForceVersion"];
			validateButton = Slot["Validate"];
			hud = Slot["HUDBarSmallMore"];

			checkbox = Slot["Selection/Check"];
			checkButton = Slot["Selection/BtnCheck"];

			Slot.HitTestTarget = true;

			if (DebugData.TryGetInstance(out var debugData))
			{
				bundleEnabled = !debugData.DisabledBundles.Contains(Bundle.Id);
			}
			// Exactly one of Enable and Disable is visible, according to the persisted state.
			enableButton.Visible = !bundleEnabled;
			disableButton.Visible = bundleEnabled;

			installButton.Clicked += InstallBundle;
			attachButton.Clicked += AttachBundle;
			detachButton.Clicked += DetachBundle;
			enableButton.Clicked += EnableBundle;
			disableButton.Clicked += DisableBundle;
			deleteButton.Clicked += DeleteBundle;
			forceVersionButton.Clicked += ForceVersion;
			validateButton.Clicked += ValidateBundle;
			Slot.Clicked += ToggleButtons;
			checkButton.Clicked += ChangeSelection;

			// Sampled once when binding, not refreshed in Update.
			validateButton.Enabled = BundlesViewDialog.CanRunValidation();
		}

		private void ToggleButtons()
		{
			buttonsShown = !buttonsShown;
		}

		void InstallBundle()
		{
			Bundle.StartDownload(false, true);
			buttonsShown = false;
		}

		void AttachBundle()
		{
			Bundle.Attach();
			buttonsShown = false;
		}

		void DetachBundle()
		{
			Bundle.Detach();
			buttonsShown = false;
		}

		/// <summary>
		/// Removes the Id from the persisted set before attaching. Unlike the other actions, it
		/// leaves buttonsShown as it is, so the buttons stay open.
		/// </summary>
		void EnableBundle()
		{
			if (DebugData.TryGetInstance(out var debugData))
			{
				debugData.DisabledBundles.Remove(Bundle.Id);
				debugData.Save();
			}
			Bundle.Attach();
			disableButton.Visible = true;
			enableButton.Visible = false;
			bundleEnabled = true;
		}

		void DisableBundle()
		{
			// Detaches first, then persists the Id so GetStatus reports "Disabled" from now on.
			Bundle.Detach();
			if (DebugData.TryGetInstance(out var debugData))
			{
				debugData.DisabledBundles.Add(Bundle.Id);
				debugData.Save();
			}
			enableButton.Visible = true;
			disableButton.Visible = false;
			bundleEnabled = false;
		}

		void DeleteBundle()
		{
			Bundle.Delete();
			buttonsShown = false;
		}

		void ForceVersion()
		{
			var dialog = new TextInputDialog("Version", new System.Text.RegularExpressions.Regex(@"\d+"), "");
			// The dialog's regex limits input to digits; the entered text is parsed when the
			// dialog closes and becomes the forced version.
			dialog.Closed += version => Bundle.ForceVersion(int.Parse(version));
			buttonsShown = false;
		}

		void ValidateBundle()
		{
			// Only installed bundles can be validated; otherwise an alert is shown and nothing is
			// queued.
			if (Bundle.Installed)
			{
				new BundleValidationConfigDialog(config =>
				{
					// The validation runs as a task on the world's task list, using the options
					// chosen in the config dialog.
					The.World.Tasks.Add(
						BundlesViewDialog.ValidateSingleBundleTask(Bundle, config)
					);
				});
			}
			else
			{
				new AlertDialog($"Bundle {Bundle.Id} cannot be validated because it is not installed", Layer.Alert);
			}
		}

		public void ChangeSelection()
		{
			if (IsSelected)
			{
				Unselect();
			}
			else
			{
				Select();
			}
		}

		/// <summary>
		/// Select and Unselect only act on a real change, so the checkbox animation never replays
		/// for the same state.
		/// </summary>
		public void Select()
		{
			if (!IsSelected)
			{
				IsSelected = true;
				checkbox.RunAnimation("Check");
			}
		}

		public void Unselect()
		{
			if (IsSelected)
			{
				IsSelected = false;
				checkbox.RunAnimation("Uncheck");
			}
		}
	}
}
