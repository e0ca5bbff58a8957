/*
 * A debug dialog that lists the main Data bundle and every DLC bundle as selectable slots. From it
 * a user can search, switch between local and remote servers, bulk-download bundles, and validate
 * the selected ones. Validation runs as a World task: it hides the visible dialogs, then
 * downloads, attaches, validates and detaches each selected bundle in turn. The task appends one
 * ValidationResult per bundle to a list that a debug overlay reads under a lock, and ends by
 * showing a summary and restoring the dialogs. Bulk download throttles concurrent downloads
 * through downloadingList, and StopDownloadAllBundles stops the tagged task and every download
 * still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;



namespace Match.Testing.BundleValidation
{
    public class BundlesViewDialog : Dialog
    {
        /// <summary>
        /// Toggled by BtnToggleObsoleteMode. Each slot component reads it through the closure
        /// passed at construction, so a toggle reaches every slot without updating them one by one.
        /// </summary>
        private bool outdateMode;
        /// <summary>
        /// Caps on concurrent downloads in InstallAllBundlesTask: 4 when the local server is used,
        /// 1 for the remote server.
        /// </summary>
        private const int localServerMaxCount = 4;
        private const int remoteServerMaxCount = 1;

        /// <summary>
        /// Re-evaluated on each enumeration, so Select All and Deselect All touch only the slots
        /// the search filter currently leaves visible.
        /// </summary>
        private IEnumerable<BundleSlotComponent> filteredBundleComponents => bundleComponents.Where(i => i.Slot.Visible);

        private IList<BundleSlotComponent> bundleComponents = new List<BundleSlotComponent>();
        private List<DLCBundle> downloadingList;

        /// <summary>
        /// Prepended to the slot list below, so the Data bundle gets a slot, placed first,
        /// alongside the DLC bundles.
        /// </summary>
        private DLCBundle mainBundle = new DLCBundle("Data", 0, () => false, 0, true);

        /// <summary>
        /// Tags the bulk-download task so a second one isn't started while it runs and so it can be
        /// stopped by tag.
        /// </summary>
        private object downloadAllBundlesTag = new object();

        public BundlesViewDialog() : base("testing/BundlesViewDialog")
        {
            // The slot in the layout serves only as a template; unlinking it keeps it from showing
            // as an extra slot, and each bundle gets a deep clone.
            var bundleSlotPrefab = Root["Slots/Slot"];
            bundleSlotPrefab.Unlink();
            var slots = new ListView(Root["Slots"] as Frame, ScrollDirection.Vertical);

            // We add this since there should be one bundle active at least for settings buttons to function properly.
            var dummyEvent1 = DLCBundles.GetDecorativeEventBundle("DecorativeEvent_Halloween");
            var dummyEvent2 = DLCBundles.GetDecorativeEventBundle("DecorativeEvent_Christmas2020");
            var dummyEvent3 = DLCBundles.GetDecorativeEventBundle("DecorativeEvent_Easter2021");
            var dummyEvent4 = DLCBundles.GetDecorativeEventBundle("DecorativeEvent_Summer2021");
            var dummyEvent5 = DLCBundles.GetDecorativeEventBundle("DecorativeEvent_Summer2022");

            foreach (var bundle in (DLCBundles.All.AsEnumerable()).Prepend(mainBundle)) // DLCBundles.All doesn't contain Data.bundle
            {
                var slot = bundleSlotPrefab.DeepCloneFast<Frame>();

                var component = new BundleSlotComponent(bundle, () => outdateMode);
                bundleComponents.Add(component);

                slot.Components.Add(component);
                // Every slot starts selected, so validating without changing the selection covers
                // all bundles, Data included.
                component.Select();

                slots.Add(slot);
            }

            Root["BtnClose"].Clicked += Close;
            Root["BtnClearCache"].Clicked += DLCBundles.ClearCache;

            Root["BtnDownloadAll"].Clicked += () =>
            {
                // Repeated clicks are ignored while a bulk download task is still running.
                if (The.World.Tasks.AnyTagged(downloadAllBundlesTag))
                    return;

                The.World.Tasks.Add(InstallAllBundlesTask, downloadAllBundlesTag);
            };

            Root["BtnStopDownloadAll"].Clicked += StopDownloadAllBundles;
            Root["BtnDeletePreviousVersions"].Clicked += DLCBundles.DeletePreviousVersions;
            // Syncs the server switch animation with the current UseLocalServer value when the
            // dialog opens.
            Root["ChangeServerGroup"].RunAnimation(DLCBundle.UseLocalServer ? "Local" : "Remote");

            Root["BtnChangeServerToLocal"].Clicked += () =>
            {
                Root["ChangeServerGroup"].RunAnimation("Local");
                DLCBundle.UseLocalServer = true;
            };

            Root["BtnChangeServerToRemote"].Clicked += () =>
            {
                Root["ChangeServerGroup"].RunAnimation("Remote");
                DLCBundle.UseLocalServer = false;
            };

            Root["BtnSelectAll"].Clicked += () =>
            {
                foreach (var component in filteredBundleComponents)
                    component.Select();
            };

            Root["BtnDeselectAll"].Clicked += () =>
            {
                foreach (var component in filteredBundleComponents)
                    component.Unselect();
            };

            Root["BtnToggleObsoleteMode"].Clicked += () =>
            {
                outdateMode = !outdateMode;
                Root["Win"].SwitchAnimation(outdateMode ? "Enabled" : "Disabled", "ObsoleteMode");
            };

            var validateBundleButton = Root.Find<Button>("BtnValidateSelected");
            validateBundleButton.Clicked += () =>
            {
                new BundleValidationConfigDialog(config =>
                {
                    The.World.Tasks.Add(ValidateSelectedBundlesTask(config));
                });
            };
            // Evaluated once at construction, so the button keeps this state even if the set of
            // visible dialogs changes later.
            validateBundleButton.Enabled = CanRunValidation();

            var filter = Root["Search"] as SimpleText;
            var editor = EditorHelper.Create(filter);
            // The task is attached to the search text node itself and ends on its own once that
            // node leaves the tree.
            filter.Tasks.Add(FilterTextTask(filter, editor));

            // Capacity sized for the larger of the two caps, since the server can be switched
            // after the dialog is built.
            var downloadingMaxCount = Math.Max(localServerMaxCount, remoteServerMaxCount);
            downloadingList = new List<DLCBundle>(downloadingMaxCount);
        }

        /// <summary>
        /// Runs every frame. Each click on the search field flips focus on or off. When the text
        /// changes, a slot stays visible only if its bundle name contains the text, ignoring case;
        /// an empty text matches every name, so all slots show again.
        /// </summary>
        private IEnumerator<object> FilterTextTask(SimpleText filter, Editor editor)
        {
            var currentFilterText = filter.Text;
            var focused = false;
            while (true)
            {
                if (filter == null || filter.Parent == null)
                    yield break;

                if (filter.WasClicked())
                {
                    focused = !focused;
                    if (focused)
                    {
                        filter.SetFocus();
                    }
                    else
                    {
                        filter.RevokeFocus();
                    }
                }

                // update all slot visible state depending on filter text
                if (currentFilterText != filter.Text)
                {
                    currentFilterText = filter.Text;
                    foreach (var component in bundleComponents)
                    {
                        component.Slot.Visible = component.Bundle.Name.IndexOf(currentFilterText, StringComparison.OrdinalIgnoreCase) >= 0;
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Validates each selected bundle in order, running each stage only if the previous ones
        /// added no error: download, then attach, then validation, then detach.
        /// </summary>
        private IEnumerator<object> ValidateSelectedBundlesTask(BundleValidationConfig config)
        {
            if (!config.AnythingEnabled)
            {
                Logger.Write("[VALIDATE_BUNDLES]: Validation failed. Nothing set to validate at config");
                yield break;
            }
            // The visible dialogs are snapshotted and unlinked while validation runs; the same
            // array is re-added to the World at the end.
            var dialogs = Dialog.VisibleDialogs.ToArray();
            foreach (var v in dialogs)
                v.Root.Unlink();

            var taskResult = new Lime.TaskResult<ValidationResult>();
            // A lazy query, so the selection is read when the loop enumerates it, not at this
            // line.
            var bundlesToValidate = bundleComponents.Where(i => i.IsSelected).Select(i => i.Bundle);

            var validationResults = new List<ValidationResult>();
            var validationResultModificationLock = new object();

            // The overlay's callback copies the list under the lock, so it never enumerates
            // validationResults while the loop below appends to it.
            var modeValidation = new Match.Overlay.Modes.BundleValidation(() =>
            {
                IEnumerable<ValidationResult> results = null;
                lock (validationResultModificationLock)
                {
                    results = validationResults.ToList();
                }
                return results;
            });
            The.Application.DebugOverlayManager.AddOrReplaceOverlayMode(modeValidation);
            The.Application.DebugOverlayManager.CurrentMode = modeValidation;
            foreach (var bundle in bundlesToValidate)
            {
                Logger.Write($"[VALIDATE_BUNDLES]: Validating {bundle.Id}. {validationResults.Count}/{bundlesToValidate.Count()}");
                // Each bundle gets a fresh result object, added to the shared list before
                // downloading so the overlay shows it while in progress; the helpers write errors
                // into it through taskResult.
                taskResult.Value = new ValidationResult { ValidationTargetName = bundle.Name };
                lock (validationResultModificationLock)
                {
                    validationResults.Add(taskResult.Value);
                }

                // A failed download or attach leaves its error in the result and moves on to the
                // next bundle; detach happens only after a validation that ran.
                yield return TryDownload(bundle, taskResult);
                if (taskResult.Value.NoErrors())
                {
                    yield return TryAttach(bundle, taskResult);
                    if (taskResult.Value.NoErrors())
                    {
                        yield return BundleValidation.ValidateBundleTask(bundle, config, taskResult);
                        bundle.Detach();
                    }
                }
            }

            var validationSummary = GenerateValidationSummary(validationResults);
            Logger.Write(string.Join('\n', validationSummary));
            new ScrollableAlertDialog(validationSummary);

            // Turns the debug overlay off once all bundles are done.
            The.Application.DebugOverlayManager.CurrentMode = null;
            foreach (var result in validationResults)
            {
                var messages = result.Messages.Select(e => e.Message);
                var status = string.Empty;
                // Results with no messages are logged with an empty status.
                if (result.MessagesCount() != 0)
                    status = string.Join(", ", messages);
                Logger.Write($"[VALIDATE_BUNDLES]: Bundle: {result.ValidationTargetName} Status: {status}");
            }

            foreach (var v in dialogs)
                v.Root.AddToNode(The.World);
        }

        /// <summary>
        /// Builds the summary lines: total, failed section, warnings section, then bundles with
        /// neither. A result with both errors and warnings appears in both of the first two
        /// sections. Example: A with one error, B with one warning, C clean gives "Validated 3
        /// bundles", "", "Failed bundles:", "A -", "- msg", "", "Bundles with Warnings:", "B -", "-
        /// msg", "", "Successfully validated bundles:", "C".
        /// </summary>
        private static string[] GenerateValidationSummary(List<ValidationResult> results)
        {
            var summaryLines = new List<string>();

            // total validated bundles
            summaryLines.Add($"Validated {results.Count} bundles");
            summaryLines.Add("");

            // failed bundles
            summaryLines.Add("Failed bundles:");
            foreach (var result in results)
            {
                var failedMessages = result.GetMessagesByCategory(MessageCategory.Error);
                if (failedMessages.Any())
                {
                    summaryLines.Add($"{result.ValidationTargetName} -");
                    foreach (var message in failedMessages)
                    {
                        summaryLines.Add($"- {message.Message}");
                    }
                }
            }
            summaryLines.Add("");

            // warnings bundles
            summaryLines.Add("Bundles with Warnings:");
            foreach (var result in results)
            {
                var failedMessages = result.GetMessagesByCategory(MessageCategory.Warning);
                if (failedMessages.Any())
                {
                    summaryLines.Add($"{result.ValidationTargetName} -");
                    foreach (var message in failedMessages)
                    {
                        summaryLines.Add($"- {message.Message}");
                    }
                }
            }
            summaryLines.Add("");

            // successful bundles
            var successfullBundles = results.Where(r => r.NoWarningsAndErrors());
            summaryLines.Add("Successfully validated bundles:");
            foreach (var result in successfullBundles)
            {
                summaryLines.Add($"{result.ValidationTargetName}");
            }
            return summaryLines.ToArray();
        }

        /// <summary>
        /// Validates one given bundle with no download, attach or detach step, and restores the
        /// hidden dialogs before building the summary. The alert picks one of three texts: no
        /// warnings or errors gives success, warnings only gives success with warnings, and any
        /// error gives failure.
        /// </summary>
        public static IEnumerator<object> ValidateSingleBundleTask(DLCBundle bundle, BundleValidationConfig config)
        {
            if (!config.AnythingEnabled)
            {
                Logger.Write("[VALIDATE_BUNDLES]: Validation failed. Nothing set to validate at config");
                yield break;
            }
            var dialogs = Dialog.VisibleDialogs.ToArray();
            foreach (var v in dialogs)
                v.Root.Unlink();

            var taskResult = new Lime.TaskResult<ValidationResult>() { Value = new ValidationResult { ValidationTargetName = bundle.Name } };
            yield return BundleValidation.ValidateBundleTask(bundle, config, taskResult);

            foreach (var v in dialogs)
                v.Root.AddToNode(The.World);

            var validationSummary = GenerateValidationSummary(new List<ValidationResult> { taskResult.Value });

            Logger.Write(string.Join('\n', validationSummary));

            new AlertDialog(
                taskResult.Value.NoWarningsAndErrors()
                    ? "Validation succeeded!"
                    : (taskResult.Value.NoErrors())
                        ? "Validation succeeded BUT there is some warnings. See more info in device log, search for [VALIDATE_BUNDLES]"
                        : "Validation failed! See more info in device log, search for [VALIDATE_BUNDLES]", 
                Layer.Alert);
        }

        /// <summary>
        /// True only when exactly two dialogs are visible and one of them is a GlobalMap; any other
        /// count, or no GlobalMap, gives false.
        /// </summary>
        public static bool CanRunValidation()
        {
            foreach (var dialog in Dialog.VisibleDialogs)
            {
                // if we have global map + developer bundle menu dialog only
                if (dialog is GlobalMap && Dialog.VisibleDialogs.Count == 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the download and checks once per pass, yielding 1 between checks. An installed
        /// bundle ends the loop without any error. The 301st failed check hits the limit, since
        /// attempts is counted after each check.
        /// </summary>
        private IEnumerator<object> TryDownload(DLCBundle bundle, Lime.TaskResult<ValidationResult> taskResult)
        {
            bundle.StartDownload(false, true);
            Logger.Write($"[VALIDATE_BUNDLES]: Downloading {bundle.Id}");
            int attempts = 0;
            while (!bundle.Installed)
            {
                // The message names the time limit when the attempt count ran out, and a plain
                // download failure for a cancel, cancelling or failed state.
                if (attempts > 300 || bundle.DownloadCancelled || bundle.DownloadCancelling || bundle.DownloadFail)
                {
                    taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error,
                    "Failed to download bundle. " + (attempts > 300
                        ? "Time limit reached"
                        : "Download failed")));
                    yield break;
                }
                attempts += 1;
                yield return 1;
            }
            Logger.Write($"[VALIDATE_BUNDLES]: {bundle.Id} downloaded successfully.");
        }

        /// <summary>
        /// Runs the bundle's own attach task and records an error when it reports false.
        /// </summary>
        private IEnumerator<object> TryAttach(DLCBundle bundle, Lime.TaskResult<ValidationResult> taskResult)
        {
            Lime.TaskResult<bool> attachResult = new Lime.TaskResult<bool>();
            yield return bundle.AttachTask(attachResult);
            if (!attachResult.Value)
            {
                taskResult.Value.AddMessage(new ValidationMessage(MessageCategory.Error, "Failed to attach bundle"));
                yield break;
            }
            Logger.Write($"[VALIDATE_BUNDLES]: {bundle.Id} attached successfully.");
        }

        /// <summary>
        /// Does nothing if no bulk task is running. The task is stopped first so it starts no
        /// further downloads; then every download still listed is stopped and the list emptied.
        /// </summary>
        private void StopDownloadAllBundles()
        {
            if (!The.World.Tasks.AnyTagged(downloadAllBundlesTag))
                return;

            The.World.Tasks.StopByTag(downloadAllBundlesTag);
            foreach (var bundle in downloadingList)
                bundle.StopDownload();
            downloadingList.Clear();
        }

        /// <summary>
        /// Walks DLCBundles.All, skipping installed bundles. A bundle whose recorded version is
        /// below its own version is still downloaded after logging an error. The cap is chosen once
        /// at start, so switching server mid-run keeps the old cap.
        /// </summary>
        private IEnumerator<object> InstallAllBundlesTask()
        {
            var maxDownloadingCount = DLCBundle.UseLocalServer ? localServerMaxCount : remoteServerMaxCount;
            foreach (var bundle in DLCBundles.All)
            {
                if (bundle.Installed)
                    continue;

                if (BundleSettings.Instance.GetBundleVersion(bundle.Name) < bundle.Version)
                {
                    Logger.Error("Last version of bundle " + bundle.Name + " less than forced version");
                }

                // Add bundle to downloadingList and start download.
                downloadingList.Add(bundle);
                bundle.StartDownload(false, true);

                // Remove bundle from downloadingList after it finishes downloading.
                FileDownloader.DownloadCallback onDownloadCompleted = null;
                onDownloadCompleted = (DownloadResult result) =>
                {
                    downloadingList.Remove(bundle);
                    bundle.DownloadCompletionCallback -= onDownloadCompleted;
                };
                bundle.DownloadCompletionCallback = onDownloadCompleted;

                // Wait until a free spot is found in the downloading list.
                yield return Task.WaitWhile(() => downloadingList.Count == maxDownloadingCount);
            }
        }
    }
}
