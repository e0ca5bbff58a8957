/*
 * Runs account deletion and keeps a persisted queue of supplemental account deletions that failed
 * and need a retry. Perform sets the shared isDeleting flag, records the current RaveId, and runs
 * PerformDeleteAccountFunction behind a loading transition. That function closes dialogs, calls
 * bfgRave.RequestAccountDeletion, and then waits until DeleteAccountComplete clears the flag.
 * DeleteUserSupplementalAccounts adds RaveIds that fail to the pending list and takes out those
 * that succeed, saving the list to a file each time it changes.
 * TryDeletePendingSupplimentalAccounts works through that list later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaRio;
using Lime;
using Match.ScreensAndDialogs.Map;
using static Match.WELRARIOBrainCloudWrapper;
using Match.AccountDeletion;
using Match.LORVOZAServices;
using System.IO;

namespace Match.BradeRen
{
	internal class DeleteAccount
	{
		/// <summary>
		/// Also used as the base of the file name, with ".txt" added.
		/// </summary>
		private const string RAVE_IDS_PENDING_SUPPLEMENTAL_DELETION_KEY = "RaveIdsPendingSupplementalDeletion";

		/// <summary>
		/// Set by Perform and cleared only in DeleteAccountComplete. While it is true, a second
		/// Perform does nothing and PerformDeleteAccountFunction keeps waiting.
		/// </summary>
		private static bool isDeleting;
		/// <summary>
		/// Captured before deletion starts so DeleteAccountComplete can still request supplemental
		/// deletion for it afterwards.
		/// </summary>
		private static string currentRaveId;
		private static List<string> CachedRaveIdsPendingSupplementalDeletion;
		private static string CachedRaveIDsPendingDeletionFilePath;

		/// <summary>
		/// Loaded from the file on first access and never null after that. Any change to it has to
		/// be followed by SaveRaveIdsPendingSupplementalDeletion, or it is lost on restart.
		/// </summary>
		private static List<string> RaveIdsPendingSupplementalDeletion
		{
			get
			{
				if (CachedRaveIdsPendingSupplementalDeletion == null) {
					CachedRaveIdsPendingSupplementalDeletion = GetSavedRaveIdsPendingSupplementalDeletion ();
				}
				return CachedRaveIdsPendingSupplementalDeletion;
			}
		}

		private static string RaveIdsPendingDeletionFilePath
		{
			get
			{
				if (CachedRaveIDsPendingDeletionFilePath == null) {
					CachedRaveIDsPendingDeletionFilePath = Path.Combine (Toolbox.GetDataDirectory (DataDirectoryType.Documents), RAVE_IDS_PENDING_SUPPLEMENTAL_DELETION_KEY + ".txt");
				}
				return CachedRaveIDsPendingDeletionFilePath;
			}
		}

		public static void Perform ()
		{
			if (isDeleting)
				return;

			isDeleting = true;
			currentRaveId = Toolbox.GetRaveID ();
			TransitionScreen.Transit ("Shell/LoadingCrossfade", PerformDeleteAccountFunction ());
		}

		/// <summary>
		/// A call counts as a success only with no error and a true Result. Success removes the id
		/// from the pending list, and failure adds it once, so ids are never duplicated.
		/// </summary>
		public static IEnumerator<object> DeleteUserSupplementalAccounts (string raveId, Action<bool> callback = null)
		{
			var deleteUserAccountTaskResponse = new TaskResult<DeleteUserAccountsTaskResult> ();
			yield return The.BrainCloud.DeleteUserAccounts (raveId, deleteUserAccountTaskResponse);
			var success = deleteUserAccountTaskResponse.Value.Error == null && deleteUserAccountTaskResponse.Value.Result;
			Logger.Write("[DeleteAccount] Account deletion raveId:{0}, status: {1}", raveId, success);
			if (success) {
				// Saves only when something was actually removed, so unknown ids cause no write.
				if (RaveIdsPendingSupplementalDeletion.Remove (raveId)) {
					SaveRaveIdsPendingSupplementalDeletion ();
				}
			} else {
				if (!RaveIdsPendingSupplementalDeletion.Contains (raveId)) {
					RaveIdsPendingSupplementalDeletion.Add (raveId);
					SaveRaveIdsPendingSupplementalDeletion ();
				}
			}
			callback?.Invoke (success);
		}

		/// <summary>
		/// Falls back to an empty list when the file is missing, the read throws, or it yields
		/// null. Read errors are logged, not rethrown.
		/// </summary>
		private static List<string> GetSavedRaveIdsPendingSupplementalDeletion ()
		{
			List<string> savedRaveIdsPendingSupplementalDeletion = null;
			if (File.Exists (RaveIdsPendingDeletionFilePath)) {
				try {
					savedRaveIdsPendingSupplementalDeletion = The.Persistence.ReadFromFile<List<string>> (RaveIdsPendingDeletionFilePath);
				} catch (Exception e) {
					Logger.Error ("[DeleteAccount] Error reading Rave IDs pending deletion from AppData: {0}", e.ToString ());
				}
			}
			if (savedRaveIdsPendingSupplementalDeletion == null)
				return new List<string> ();
			return savedRaveIdsPendingSupplementalDeletion;
		}

		/// <summary>
		/// Write errors are only logged, so the file can end up behind the in-memory list.
		/// </summary>
		private static void SaveRaveIdsPendingSupplementalDeletion ()
		{
			try {
				The.Persistence.WriteToFile (RaveIdsPendingDeletionFilePath, RaveIdsPendingSupplementalDeletion);
			} catch (Exception e) {
				Logger.Error ("[DeleteAccount] Error writing Rave IDs pending deletion to AppData: {0}", e.ToString ());
			}
		}

		/// <summary>
		/// Always retries the head of the list and stops at the first failure. For example, with
		/// [a, b], a succeeds and is removed, leaving [b]. If b then fails, it stays queued and the
		/// loop ends.
		/// </summary>
		public static IEnumerator<object> TryDeletePendingSupplimentalAccounts ()
		{
			var hasSupplementalAccountsToDelete = RaveIdsPendingSupplementalDeletion.Count > 0;
			while (hasSupplementalAccountsToDelete) {
				yield return DeleteUserSupplementalAccounts (RaveIdsPendingSupplementalDeletion[0], success => {
					hasSupplementalAccountsToDelete = success ? RaveIdsPendingSupplementalDeletion.Count > 0 : false;
				});
			}
		}
		
		internal static IEnumerator<object> PerformDeleteAccountFunction ()
		{
			// Takes a snapshot before closing anything and leaves the fade transition dialog open
			// so the loading crossfade stays on screen.
			var dialogs = Dialog.VisibleDialogs.Where (d => !(d is TransitionScreen.FadeTransitionDialog)).ToArray ();
			foreach (Dialog openedDialog in dialogs) {
				openedDialog.Close ();
				yield return openedDialog.WaitTillClosed ();
			}
			bfgRave.RequestAccountDeletion ();
			// Ends only when DeleteAccountComplete sets isDeleting back to false.
			while (isDeleting) {
				yield return null;
			}
		}

		/// <summary>
		/// On success, local data is wiped and reloaded before the flag is cleared, then a
		/// confirmation and the global map are shown. On failure, the current city map is reloaded
		/// before the error alert appears.
		/// </summary>
		public static IEnumerator<object> DeleteAccountComplete (bool success)
		{
			if (success) {
				if (currentRaveId != null) {
					// If this fails, the id goes into the pending list for a later retry.
					yield return DeleteUserSupplementalAccounts (currentRaveId);
				}
				currentRaveId = null;

				ApplicationData.Delete ();
				yield return The.LeanplumManager.Reset ();
				yield return ApplicationData.LoadTask (true);
				The.ApplicationData.UpgradeAllProfiles ();
				isDeleting = false;

				AccountDeletionProcessedAlert accountDeletionProcesedMessageDialog = new AccountDeletionProcessedAlert ();
				yield return accountDeletionProcesedMessageDialog.WaitTillClosed ();

				var globalMap = GlobalMap.Create ();
				yield return globalMap.WaitTillLoaded ();
			} else {
				var map = new MapLoader (The.Progress.GetCurrentCity ());
				yield return map.WaitLoad ();

				isDeleting = false;
				
				AccountDeletionErrorAlert accountDeletionErrorMessageDialog = new AccountDeletionErrorAlert ();
				yield return accountDeletionErrorMessageDialog.WaitTillClosed ();
			}
		}
	}

	/// <summary>
	/// IsServiceMessage is true for every type that IsCustomerSupportMessage accepts, and
	/// AvatarElement is one of those.
	/// </summary>
	public static class RequestTypeExtensions
	{
		public static bool IsServiceMessage (this RequestType requestType)
		{
			return requestType == RequestType.FriendInvite || requestType == RequestType.Gift || requestType == RequestType.Deeplink || requestType == RequestType.ExternalUrl || requestType == RequestType.TapJoyReward || requestType.IsCustomerSupportMessage ();
		}

		public static bool IsCustomerSupportMessage (this RequestType requestType)
		{
			return requestType == RequestType.CustomerSupportGift || 
				requestType == RequestType.CustomerSupportUnlockCity || 
				requestType == RequestType.CustomerSupportProgressCity || 
				requestType == RequestType.CustomerSupportProgress || 
				requestType == RequestType.CustomerSupportAwardLifeLifter || 
				requestType == RequestType.CustomerSupportResources || 
				requestType == RequestType.CustomerSupportResetTimers || 
				requestType == RequestType.CustomerSupportVipAccount ||
				requestType == RequestType.AvatarElement;
		}
	}
}
