/*
 * Connects the game to a brainCloud backend: it builds the client from decrypted credentials,
 * keeps one session tied to the device's current Rave id, and uses that session to save and
 * download player progress and to read and delete gift requests through server scripts. Initialize
 * must first run with startUpInitialize set, and until then every other Initialize call is
 * refused. Later calls go through EnsureAuthenticated, which initializes lazily, drops a stale
 * session and starts AuthenticateRave. Login results come back through WrapperCallback into
 * OnSucceededAuthentication or OnFailedAuthentication, which update pendingAuthentications and the
 * persisted wrapperData. Script responses are parsed on thread-pool tasks, and any exception there
 * is turned into a failure result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CyvaRio;
using BrainCloud;
using BrainCloud.Internal;
using Lime;
using Match.Social;
using Match.Testing;
using Task = System.Threading.Tasks.Task;

namespace Match
{
    public partial class WELRARIOBrainCloudWrapper
    {
        /// <summary>
        /// Serializes the public Initialize, so the startup call and lazy calls from
        /// EnsureAuthenticated or EnsureUnauthenticated cannot decrypt credentials and replace the
        /// client at the same time.
        /// </summary>
        private readonly object initializeLock = new object();
        private object authenticationLock = new object();

        /// <summary>
        /// Guards serverGameProgressChecksums, which logout and login callbacks and
        /// DownloadProgress's thread-pool task all write.
        /// </summary>
        private object serverGameProgressLock = new object();

        /// <summary>
        /// One serializer instance per wrapper, used for the wrapper data file and for script
        /// payloads and responses.
        /// </summary>
        private Lime.Persistence Persistence {
            get;
        } = CreatePersistenceInstance();

        /// <summary>
        /// True only when brainCloud itself and cloud profile saving are both switched on in
        /// config.
        /// </summary>
        public bool YuzuSaveProfileEnabled
        {
            get { return The.Config.BrainCloudEnabled && The.Config.YuzuSaveProfileEnabled; }
        }

        public bool LegacyLocalSaveProfileEnabled
        {
            // Legacy local saving stays on whenever cloud profile saving is off, and config can
            // also keep it on alongside cloud saving.
            get { return !YuzuSaveProfileEnabled || The.Config.LegacyLocalSaveProfileEnabled; }
        }

        public bool MessagingEnabled
        {
            get { return The.Config.BrainCloudEnabled && The.Config.BrainCloudMigrationMessagingEnabled; }
        }

        /// <summary>
        /// The client made here is not initialized. The private Initialize later resets it and
        /// replaces it with a fresh instance, so the feature APIs receive the wrapper rather than
        /// this client.
        /// </summary>
        public WELRARIOBrainCloudWrapper()
        {
            client = new BrainCloudClient();
            TournamentApi = new BrainCloudTournamentApi(this);
            CustomerSupport = new CustomerSupportInbox(this);
            LevelLeaderboardsApi = new BrainCloudLevelLeaderboardsApi(this);
            FriendsApi = new BrainCloudFriendsApi(this);
            TimeServerApi = new BrainCloudTimeServerApi(this);
            TeamTournamentApi = new BrainCloudTeamTournamentApi(this);
        }

        /// <summary>
        /// Delegate called whenever the global error occurs
        /// </summary>
        /// <param name="status"></param>
        /// <param name="reason"></param>
        /// <param name="json"></param>
        private void GlobalErrorHandler(int status, int reason, string json, object cb)
        {
            // Only the latest error is kept, because each one overwrites the last.
            // EnsureAuthenticated sets it back to null before each login attempt.
            lastError = new BCError(status, reason, json);
        }

        private string[] WebhookURLs = new[]
        {
            "https://api.bc.games.example/webhook/APP_ID_1/deleteAccount/WEBHOOK_SECRET",
            "https://api.bc.games.example/webhook/APP_ID_2/deleteAccount/WEBHOOK_SECRET",
            "https://api.bc.games.example/webhook/APP_ID_3/deleteAccount/WEBHOOK_SECRET",
            "https://api.bc.games.example/webhook/APP_ID_4/deleteAccount/WEBHOOK_SECRET",
        };

        /// <summary>
        /// Keeps waiting until the startup Initialize call has passed its finally block. This
        /// happens even if the client was never initialized, for example when brainCloud is
        /// disabled or the device is offline.
        /// </summary>
        public Lime.WaitPredicate WaitTillInitialized()
        {
            return Lime.Task.WaitWhile(() => !startUpInitializeCalled);
        }
        
        /// <summary>
        /// Completed with true once, by the startup Initialize call. TrySetResult makes any later
        /// completion attempt harmless, and nothing in this class faults or cancels it.
        /// </summary>
        private TaskCompletionSource<bool> startUpInitializationTaskSource = new TaskCompletionSource<bool>();
        public Task WaitTillInitializedAsync()
        {
            return startUpInitializationTaskSource.Task;
        }

        /// <summary>
        /// Only a call with startUpInitialize set can open the gate. Later plain calls run the full
        /// setup again and replace the client each time. All of this happens under initializeLock.
        /// </summary>
        public void Initialize(bool startUpInitialize = false)
        {
            lock (initializeLock)
            {
                try
                {
                    // Any non-startup call that arrives before startup has run is refused. QA
                    // builds also log the stack trace and show an alert on the main thread.
                    if (!startUpInitializeCalled && !startUpInitialize)
                    {
                        Logger.Write("[BrainCloud] trying to execute the method too early!");
                        if (Toolbox.QAEnvironment())
                        {
                            Logger.Write(Environment.StackTrace);
                            Application.InvokeOnMainThread(() =>
                            {
                                new AlertDialog("CALL PROGRAMMER!!! CREATE A TASK!!! ATTACH THE LOG!!! Something is trying to execute brainCloud method too early!", Layer.Alert);
                            });
                        }

                        return;
                    }

                    // The disabled-config and offline early returns still run the finally block,
                    // so startup counts as done even though the client stays uninitialized.
                    if (!The.Config.BrainCloudEnabled)
                    {
                        Logger.Write("[BrainCloud] not initialized, disabled in config");
                        return;
                    }

                    if (NetworkMonitor.OfflineMode)
                    {
                        Logger.Write("[BrainCloud] not initialized, offline mode");
                        return;
                    }

                    // Picks one of four encoded credential strings by the execution environment's
                    // numeric value plus one. For example, a value of 0 selects the second entry.
                    // A value that lands outside 0..3 throws here, and the finally block still
                    // marks startup as done before the exception leaves.
                    var encodedSecretKeyAndAppId =
                        (new string[]
                        {
                            "ENCRYPTED_CREDENTIALS_PLACEHOLDER_1",
                            "ENCRYPTED_CREDENTIALS_PLACEHOLDER_2",
                            "ENCRYPTED_CREDENTIALS_PLACEHOLDER_3",
                            "ENCRYPTED_CREDENTIALS_PLACEHOLDER_4"
                        })
                        [(int)Toolbox.GetExecutionEnvironment() + 1];

                    string[] secretKeyAndAppId;

                    // The chosen string is base64-decoded and then run through an AES decryptor
                    // built from the fixed key and IV with the Aes defaults. The decrypted bytes
                    // are read back as text into the same variable.
                    using (Aes myAes = Aes.Create())
                    {
                        myAes.Key = Encoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES____");
                        myAes.IV = Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");

                        // Create a decryptor to perform the stream transform.
                        ICryptoTransform decryptor = myAes.CreateDecryptor();

                        // Create the streams used for decryption.
                        using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(encodedSecretKeyAndAppId)))
                        {
                            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                            {
                                using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                                {
                                    encodedSecretKeyAndAppId = srDecrypt.ReadToEnd();
                                }
                            }
                        }
                    }

                    // The decrypted text is split on ':', with the first part used as the secret
                    // key and the second as the app id. Text with no ':' makes the index 1 lookup
                    // throw.
                    secretKeyAndAppId = encodedSecretKeyAndAppId.Split(':');
                    string serverURL;
                    serverURL = "https://api-legacy.bc.games.example/dispatcherv2";
                    // The wrapper data file lives in the documents directory under BrainCloudData
                    // and is passed on as storagePath.
                    Initialize(serverURL, secretKeyAndAppId[1], secretKeyAndAppId[0], The.Application.GetVersion(), Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "BrainCloudData"));
                }
                finally
                {
                    // Runs even after an early return or an exception, so a startup call always
                    // releases WaitTillInitialized and WaitTillInitializedAsync and opens the gate
                    // for later calls.
                    if (startUpInitialize)
                    {
                        startUpInitializeCalled = true;
                        startUpInitializationTaskSource.TrySetResult(true);
                    }
                }
            }
        }

        /// <summary>
        /// Loads or creates the persisted wrapper data, then swaps in a freshly initialized client.
        /// A second call in QA builds raises an alert, because every call replaces the live client
        /// and its session.
        /// </summary>
        private void Initialize(string serverURL, string secretKey, string appId, string appVersion, string storagePath)
        {
            initializeCallCount++;
            if (Toolbox.QAEnvironment())
            {
                Logger.Write($"[BrainCloud]: Initialize called : {initializeCallCount}");
                if (initializeCallCount > 1)
                {
                    new AlertDialog("BrainCloud initialized more than once!", Layer.Alert);
                    Logger.Write("[BrainCloud]: initalize StackTrace\n" + Environment.StackTrace);
                }
            }

            bool wrapperDataRead = false;
            // A file that cannot be read is deleted and replaced by new WrapperData with a new
            // anonymous id. Any stored profile id and Rave id are lost with it.
            if (File.Exists(storagePath))
            {
                try
                {
                    wrapperData = Persistence.ReadFromFile<WrapperData>(storagePath);
                    wrapperDataRead = true;
                }
                catch (Exception)
                {
                    Logger.Write("[BrainCloud]: failed to read wrapper data, probably format is changed");
                    File.Delete(storagePath);
                    wrapperDataRead = false;
                }
            }

            if (!wrapperDataRead)
            {
                wrapperData = new WrapperData();
                // The anonymous id is generated with the client that is about to be discarded.
                // Only the id is kept.
                wrapperData.AnonymousId = client.AuthenticationService.GenerateAnonymousId();
            }

            this.storagePath = storagePath;

            // The old client's communication is reset before it is dropped. Logging and the global
            // error callback are then registered on the new instance, because nothing registered
            // on the old one carries over.
            client.ResetCommunication();
            client = new BrainCloudClient();

            client.RegisterLogDelegate((string data) => { Logger.Write("[BrainCloud] : " + data); });
            client.EnableLogging(true);
            client.RegisterGlobalErrorCallback(GlobalErrorHandler);

            client.Initialize(serverURL, secretKey, appId, appVersion);
        }

        /// <summary>
        /// Reports true when brainCloud is disabled or no session exists. A client that is not
        /// initialized gets an Initialize attempt and true straight away, since a fresh client has
        /// no session. Only a live session or a login in flight triggers a logout, and its result
        /// decides the reported value.
        /// </summary>
        public void EnsureUnauthenticated(Action<bool> onComplete = null)
        {
            if (!The.Config.BrainCloudEnabled)
            {
                onComplete?.Invoke(true);
                return;
            }
            
            if (!client.Initialized) 
            {
                Initialize();
                onComplete?.Invoke(true);
                return;
            }

            if (client.Authenticated || pendingAuthentications.Count > 0)
            {
                client.PlayerStateService.Logout(new SuccessCallback((string json, object cb) => {
                    lock (serverGameProgressLock)
                    {
                        // A successful logout forgets the server progress checksums, so they
                        // cannot be matched against another account's progress.
                        serverGameProgressChecksums = null;
                    }
                    onComplete?.Invoke(true);
                }), new FailureCallback((int status, int reasonCode, string jsonError, object cbObject) => {
                    Logger.Write($"[BrainCloud.Unauthenticate.Fail]: {status} {reasonCode} {jsonError}");
                    onComplete?.Invoke(false);
                }), null);
                return;
            }
            
            onComplete?.Invoke(true);
        }

        /// <summary>
        /// Calls onComplete with true only when a session for the current real Rave id exists or
        /// has just been created. Offline mode, disabled config and a failed initialization all
        /// report false without contacting the server.
        /// </summary>
        public void EnsureAuthenticated(Action<bool> onComplete = null)
        {
            if (NetworkMonitor.OfflineMode)
            {
                onComplete?.Invoke(false);
                return;
            }
            
            if (!The.Config.BrainCloudEnabled)
            {
                onComplete?.Invoke(false);
                return;
            }

            // Lazy initialization only works after the startup call. Before that, Initialize
            // refuses, the client stays uninitialized and false is reported.
            if (!client.Initialized)
            {
                Initialize();
                if (!client.Initialized)
                {
                    onComplete?.Invoke(false);
                    return;
                }
            }

            lastError = null;

            if (NetworkMonitor.OfflineMode)
            {
                onComplete?.Invoke(false);
                return;
            }

            if (client.Authenticated)
            {
                // An existing session is reused only if no login is pending and the persisted Rave
                // id equals the device's real one. Otherwise a logout is sent without waiting for
                // its result.
                if (pendingAuthentications.Count == 0 && wrapperData.RaveId == Toolbox.GetRealRaveId())
                {
                    onComplete?.Invoke(true);
                    return;
                }

                client.PlayerStateService.Logout(new SuccessCallback((string json, object cb) => { }), null);
            }

            // forceCreate is true and switchProfile is false, so the stored profile id is offered
            // and the server account is created if it does not exist yet.
            AuthenticateRave(
                Toolbox.GetRealRaveId(),
                Toolbox.GetRaveLoginTokenNoCheck(),
                true,
                false,
                (string successJson, object cbObj) =>
                {
                    TimeServer.SilentlySync();
                    BrainCloudLevelLeaderboardsApi.SilentlySync();
                    BrainCloudLevelLeaderboardsApi.SilentlySync();
                    
                    // onComplete is handed to this counter instead of being called here.
                    // SaveMemento, the team tournament check, the payment sync and the rewarded
                    // video sync each call Set once when they finish, and Enqueue is called twice
                    // below.
                    var actionCounter = new CellActionCounter(onComplete);

                    // The last-active timestamp script and the customer support fetch run on a
                    // thread-pool task. The continuation below is chained to this task.
                    Task postAuthenticationTasks = Task.Run(() =>
                    {
                        client.ScriptService.RunScript(
                            ScriptNames.SyncLastActiveTimestamp,
                            JsonData.CreateJsonObject(cdToDict(new SyncLastActiveTimestampData(), The.BrainCloud.Persistence))
                        );

                        The.BrainCloud.CustomerSupport.FetchUnreadIfEnabled(no => { });
                    });
                    
                    // Both the success and the error callback signal the counter, so a failed save
                    // still counts as finished.
                    The.BrainCloud.SaveMemento(
                        false,
                        ProgressSaveReason.SAVE_REASON_CHANGES_EVERY_MINUTE,
                        null,
                        () => { actionCounter.Set(); },
                        (errorMessage) => { actionCounter.Set(); }
                    );

                    actionCounter.Enqueue();
                    actionCounter.Enqueue();
                    // No continuation option is given, so this runs whether the background task
                    // succeeded or faulted. The follow-up calls are then moved to the main thread.
                    postAuthenticationTasks.ContinueWith(task =>
                    {
                        Lime.Application.InvokeOnMainThread(() =>
                        {
                            The.BrainCloud.TournamentApi.CheckAllTournaments();
                            The.BrainCloud.TeamTournamentApi.CheckAllTournaments(() => {
                                actionCounter.Set();
                            });

                            // Sends the fiscal events from the last 48 hours.
                            The.BrainCloud.SynchronizeShortPaymentTransactions(
                                The.FiscalManager.GetEvents(new TimeSpan(48, 0, 0)),
                                () => { actionCounter.Set(); }
                            );

                            The.BrainCloud.SyncRewardedVideoHistory(() => { actionCounter.Set(); });
                            
                            Logger.Write("Post authentication tasks complete!");
                        });
                    });
                },
                (status, reason, json, cbObj) =>
                {
                    // The failure text reaches the user as an alert. For the local guard failures
                    // in AuthenticateRave this text is the plain message string, not JSON.
                    onComplete?.Invoke(false);
                    
                    new AlertDialog(json, Layer.Alert);
                }, 
                null);
        }

        /// <summary>
        /// This list holds the rave ids whose login has been started but has not yet succeeded or
        /// failed. Entries are removed by OnSucceededAuthentication, OnFailedAuthentication and a
        /// failed logout before login.
        /// </summary>
        List<string> pendingAuthentications = new List<string>();

        /// <summary>
        /// Checks its preconditions in order and reports each failure synchronously with its own
        /// code: not initialized 9000, blank id 9001, same id already pending 9002, same id already
        /// logged in 9003, offline 9004, blank token 9005, id not equal to the real Rave id 9006.
        /// If all checks pass, it marks the id as pending and starts the external Rave login, after
        /// logging out first when a session is live.
        /// </summary>
        private void AuthenticateRave(
            string raveId,
            string raveAccessToken,
            bool forceCreate,
            bool switchProfile,
            BrainCloud.SuccessCallback successCallback,
            BrainCloud.FailureCallback failureCallback,
            object cbObject)
        {
            if (!client.Initialized)
            {
                Logger.Write("[BrainCloud] Trying to authenticate but client not initialized");
                failureCallback(9000, 9000, "Trying to authenticate but client not initialized", cbObject);
                return;
            }

            if (raveId.IsNullOrWhiteSpace())
            {
                Logger.Write("[BrainCloud] Trying to login with empty raveId");
                failureCallback(9001, 9001, "Trying to login with empty raveId", cbObject);
                return;
            }

            // Multiple login on the same account will fail in BC, so we try to prevent that as much as possible.

            if (pendingAuthentications.Count > 0 && pendingAuthentications.Last() == raveId)
            {
                Logger.Write("[BrainCloud] Trying to login twice with same raveId");
                failureCallback(9002, 9002, "Trying to login twice with same raveId", cbObject);
                return;
            }
            
            // This rejection applies only when nothing is pending. The stored Rave id must match
            // and the client must report a live session.
            if (pendingAuthentications.Count == 0 && wrapperData.RaveId == raveId && client.Authenticated)
            {
                Logger.Write("[BrainCloud] Trying to login but already logged in with same raveId");
                failureCallback(9003, 9003, "Trying to login but already logged in with same raveId", cbObject);
                return;
            }

            if (NetworkMonitor.OfflineMode)
            {
                Logger.Write("[BrainCloud] Trying to login but Offline mode is enabled");
                failureCallback(9004, 9004, "Trying to login but Offline mode is enabled", cbObject);
                return;
            }

            if (raveAccessToken.IsNullOrWhiteSpace())
            {
                Logger.Write("[BrainCloud] Trying to login with empty rave access token");
                failureCallback(9005, 9005, "Trying to login with empty rave access token", cbObject);
                return;
            }

            if (raveId != Toolbox.GetRealRaveId())
            {
                Logger.Write("[BrainCloud] Trying to login with fake raveId");
                failureCallback(9006, 9006, "Trying to login with fake raveId", cbObject);
                return;
            }

            // The id is added before any asynchronous step, so a second call for the same id made
            // meanwhile hits code 9002. It is removed in OnSucceededAuthentication, in
            // OnFailedAuthentication or in the logout failure branch below.
            pendingAuthentications.Add(raveId);
            
            Messaging.ClearRequests();
            
            // Used either as the logout success callback or called directly. While the login is in
            // flight the persisted Rave id is null, so EnsureAuthenticated's match check fails
            // until OnSucceededAuthentication writes the new id.
            SuccessCallback performAuthentication = (json, cb) =>
            {
                lock (serverGameProgressLock)
                {
                    serverGameProgressChecksums = null;
                }
                
                wrapperData.RaveId = null;
                SaveWrapperData();
                
                Messaging.ClearRequests();
                // switchProfile passes an empty profile id instead of the stored one. The
                // anonymous id is always the stored one.
                client.InitializeIdentity(switchProfile ? "" : wrapperData.ProfileId, wrapperData.AnonymousId);

                // Carries the caller's callbacks, callback object and Rave id through the login,
                // so the shared success and failure handlers can settle the pending entry and
                // answer the right caller.
                WrapperCallback wrapperCallback = new WrapperCallback(
                    successCallback, failureCallback, cbObject, raveId
                );

                client.AuthenticationService.AuthenticateExternal(
                    raveId, raveAccessToken, "Rave", forceCreate,
                    OnSucceededAuthentication, OnFailedAuthentication,
                    wrapperCallback
                );
            };
            
            // A live session is logged out first, and the login only starts from the logout's
            // success callback. If logout fails, the id is removed from the pending list and the
            // caller's failure callback is used.
            if (client.Authenticated)
            {
                client.PlayerStateService.Logout(performAuthentication, (status, reason, json, cb) =>
                {
                    pendingAuthentications.Remove(raveId);
                    failureCallback(status, reason, json, cb);
                }, null);
            }
            else
            {
                // No session is live, so the login starts straight away with an empty response and
                // a null callback object.
                performAuthentication("", null);
            }
        }

        /// <summary>
        /// Writes wrapperData in binary form to the path set by the private Initialize. That method
        /// must have run before this one, or storagePath is unset.
        /// </summary>
        private void SaveWrapperData()
        {
            Persistence.WriteToFile(storagePath, wrapperData, Lime.Persistence.Format.Binary);
        }

        /// <summary>
        /// brainCloud sends queued requests and delivers their callbacks from this call, so every
        /// callback in this class runs on the thread that calls Update.
        /// </summary>
        public void Update()
        {
            client.Update(BrainCloud.eBrainCloudUpdateType.ALL);
        }
        
        /// <summary>
        /// QA-only diagnostic that counts profiles_getUserData script calls still waiting in the
        /// client's pending queue. For example, two DownloadProgress calls made before the next
        /// Update give a count of 2 and a log line, while 0 or 1 stays silent.
        /// </summary>
        public void DetectThatDownloadProgressRequestsAreCalledTooFrequently()
        {
            if (!Toolbox.QAEnvironment() || The.Config == null || !The.Config.BrainCloudDetectThatFetchUserRequestsCalledMoreThanOnceInOneUpdate)
            {
                return;
            }
            var serverCalls = client.Comms.GetQueues();

            var pendingMessageQueue = serverCalls.Item1;
            int fetchUserRequestsMessages = 0;
            foreach (var serverCall in pendingMessageQueue)
            {
                var jsonDataDictionary = serverCall.GetJsonData();
                if (jsonDataDictionary != null && jsonDataDictionary.Contains(OperationParam.ScriptServiceRunScriptName.Value))
                {
                    if ((string)jsonDataDictionary[OperationParam.ScriptServiceRunScriptName.Value] ==
                        "profiles_getUserData")
                    {
                        fetchUserRequestsMessages++;
                    }
                }
            }

            if (fetchUserRequestsMessages > 1)
            {
                Logger.Write($"[BrainCloud]: Detected {fetchUserRequestsMessages} server calls to profiles_getUserData, should be one or zero");
            }
        }

        /// <summary>
        /// Shared success handler for every external login. It stores the new profile id and tries
        /// to attach Facebook. When the callback object is a WrapperCallback, it clears that id's
        /// pending entry, persists the Rave id and forwards the response to the caller's success
        /// callback with the caller's own callback object.
        /// </summary>
        private void OnSucceededAuthentication(string jsonResponse, object cbObject)
        {
            wrapperData.ProfileId = client.ProfileId;
            AssociateFacebookToBrainCloudProfile(The.SocialManager.GetFacebookId(), The.SocialManager.GetFacebookAccessToken());

            if (cbObject is WrapperCallback callback)
            {
                pendingAuthentications.Remove(callback.RaveId);
                wrapperData.RaveId = callback.RaveId;
                SaveWrapperData();
                callback.SuccessCallback(jsonResponse, callback.CallbackObject);
            }
            else
            {
                // A login not started by AuthenticateRave still persists the updated profile id,
                // but leaves the Rave id unchanged.
                SaveWrapperData();
            }
        }

        /// <summary>
        /// Does nothing unless both the Facebook id and the token are non-blank. Every outcome is
        /// only logged and never reported to a caller.
        /// </summary>
        public void AssociateFacebookToBrainCloudProfile(string facebookId, string accessToken)
        {
            if (string.IsNullOrWhiteSpace(facebookId) || string.IsNullOrWhiteSpace(accessToken))
            {
                return;
            }

            // This method is done to enable associating the logged in account also with FB ID, so we can
            // sent invites, see friends etc.
            if (bfgRave.FacebookClassicLoginModeEnabled)
            {
                client.IdentityService.AttachFacebookIdentity(facebookId, accessToken,
                    (string json, object cbObj) =>
                    {
                        Logger.Write($"Current ProfileId: {The.BrainCloud.ProfileId} " +
                                     $"\nAttachFacebookIdentity Success : {json}");
                    }, (int status, int reasonCode, string jsonError, object cbObject) =>
                    {
                        Logger.Write($"Current ProfileId: {The.BrainCloud.ProfileId} " +
                                     $"\nAttachFacebookIdentity Failure : {status} {reasonCode} {jsonError}");
                    }
                );
            }
            else
            {
                #region FacebookLimited
                // In limited mode the refresh and the attach are both sent right away. The attach
                // does not wait for the refresh result.
                client.IdentityService.RefreshIdentity(facebookId, accessToken, BrainCloud.Common.AuthenticationType.Facebook,
                    (string json, object cbObj) =>
                    {
                        Logger.Write($"Current ProfileId: {The.BrainCloud.ProfileId} " +
                                     $"\nRefreshIdentity#FacebookLimited Success : {json}");
                    }, (int status, int reasonCode, string jsonError, object cbObject) =>
                    {
                        Logger.Write($"Current ProfileId: {The.BrainCloud.ProfileId} " +
                                     $"\nRefreshIdentity#FacebookLimited Failure : {status} {reasonCode} {jsonError}");
                    }
                );
                
                client.IdentityService.AttachFacebookLimitedIdentity(facebookId, accessToken,
                    (string json, object cbObj) =>
                    {
                        Logger.Write($"Current ProfileId: {The.BrainCloud.ProfileId} " +
                                     $"\nAttachFacebookLimitedIdentity Success : {json}");
                    }, (int status, int reasonCode, string jsonError, object cbObject) =>
                    {
                        Logger.Write($"Current ProfileId: {The.BrainCloud.ProfileId} " +
                                     $"\nAttachFacebookLimitedIdentity Failure : {status} {reasonCode} {jsonError}");
                    }
                );
                #endregion
            }
        }

        /// <summary>
        /// The pending entry is removed so the same id can be retried. The persisted Rave id stays
        /// null from performAuthentication. Callback objects that are not a WrapperCallback are
        /// ignored.
        /// </summary>
        private void OnFailedAuthentication(int status, int reasonCode, string jsonError, object cbObject)
        {
            if (cbObject is WrapperCallback callback)
            {
                pendingAuthentications.Remove(callback.RaveId);
                callback.FailureCallback(status, reasonCode, jsonError, callback.CallbackObject);
            }
        }

        /// <summary>
        /// CurrentLevel is the number of level entries stored for the current city. Both timestamps
        /// are UTC milliseconds, and the update time comes from the server-synced clock rather than
        /// the device clock.
        /// </summary>
        public static void PopulateSummaryData(string raveId, GameProgress progressClone, SummaryFriendData summaryFriendData)
        {
            var currentCity = progressClone.GetCurrentCity();

            summaryFriendData.RaveId = raveId;
            summaryFriendData.CurrentCity = currentCity.Id();
            summaryFriendData.CurrentLevel = progressClone.GetCityData(currentCity).Levels.Count;
            summaryFriendData.UpdateTimeStamp = TimeUtil.UTCDateTimeToUTCMillis(TimeServer.GetTime());
            summaryFriendData.DaysWithoutWin = progressClone.StuckProgress.DaysWithoutWin;
            summaryFriendData.LastUnstuckTimestamp = TimeUtil.UTCDateTimeToUTCMillis(progressClone.StuckProgress.LastUnstuck.DateTime);
            
            summaryFriendData.AvatarData = progressClone.AvatarsProgress.UserAvatar;
        }

        /// <summary>
        /// Changes progressClone in place, so callers must pass a copy. City data moves into a
        /// separate Cities list and is then cleared from the clone, so it travels only once. The
        /// summary is built first, because PopulateSummaryData reads the current city's levels
        /// before they are cleared.
        /// </summary>
        public static SaveProgressData CreateSaveProgressData(string raveId, 
            List<City> cities, List<string> reskinnableCities, GameProgress progressClone)
        {
            var citiesToSave = new List<CityItem>();
            SummaryFriendData summaryFriendData = new SummaryFriendData();

            PopulateSummaryData(raveId, progressClone, summaryFriendData);

//			// Prepare new progress for save
            foreach (var city in cities)
            {
                // Cities with no stored data are skipped, so only cities the player has data for
                // are sent.
                var cityData = progressClone.GetCityDataRaw(city);
                if (cityData != null)
                {
                    citiesToSave.Add(new CityItem()
                    {
                        Id = (int)city,
                        Data = cityData
                    });
                }
            }

            var reskinnableCitiesToSave = new Dictionary<string, CityData>();

            foreach (var id in reskinnableCities)
            {
                // Every id must be a key in ReskinnableCitiesData, because the indexer throws on a
                // missing key. SaveProgress meets this by passing that dictionary's own keys.
                var cityData = progressClone.ReskinnableCitiesData[id];
                if (cityData != null)
                {
                    reskinnableCitiesToSave.Add(id, cityData);
                }
            }
            // Replaces the dictionary with the filtered copy, so null entries are dropped. For
            // example, {a: data, b: null} becomes {a: data}.
            progressClone.ReskinnableCitiesData = reskinnableCitiesToSave;
            
            progressClone.ClearDataOfAllCities();

            return new SaveProgressData()
                {
                    Progress = progressClone,
                    Cities = citiesToSave,
                    SummaryFriendData = summaryFriendData
                };
        }

        /// <summary>
        /// The game progress is deep-cloned because CreateSaveProgressData changes its input. The
        /// callback gets false if authentication fails or the SaveProgress script fails, and true
        /// once the script succeeds.
        /// </summary>
        public void SaveProgress(RemoteStorage.UserInfo userInfo, GameProgress progress, Action<bool> callback, bool force = false, bool qaOnly = false)
        {
            EnsureAuthenticated((bool authenticated) =>
            {
                if (authenticated)
                {
                    var progressClone = progress.DeepClone();

                    // Every City value except Unknown is offered, and cities without data are
                    // filtered out later.
                    var cities = (from City city in Enum.GetValues(typeof(City)) where city != City.Unknown select city).ToList();
                    var reskinnableCities = progressClone.ReskinnableCitiesData?.Keys.ToList() ?? new List<string>();

                    var pImageData = userInfo;

                    var saveProgressData = CreateSaveProgressData(Toolbox.GetRaveID(), cities, reskinnableCities, progressClone);

                    client.ScriptService.RunScript(ScriptNames.SaveProgress, JsonData.CreateJsonObject(
                        new Dictionary<string, object>
                        {
                            {"userInfo", pImageData},
                            {"progressData", saveProgressData}
                        }), (json, cb) => {
                            // The user name update is sent without waiting for its result, so the
                            // callback reports true whatever that update returns.
                            client.PlayerStateService.UpdateUserName(userInfo.userName, (str, obj) => {});

                            if (callback != null)
                            {
                                callback(true);
                            }
                        }, 
                        (status, reasonCode, jsonError, cbObject) => 
                        {
                            if (callback != null)
                            {
                                callback(false);
                            }
                        }, 
                        null);
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
            });
        }
        
        /// <summary>
        /// Runs profiles_getUserData and maps the script's status to a download result. 200 gives
        /// Ok with brainCloud progress and records its checksums. 300 gives Ok with compressed
        /// legacy progress, or NotExists when the debug IgnorePhpProfile flag is set. 404 gives
        /// NotExists. Any other status, a script error or a parse exception gives NetworkError and
        /// records a Crashlytics exception.
        /// </summary>
        public void DownloadProgress(Action<RemoteStorage.GameProgressDownloadResult> callback, bool force = false)
        {
            bool ignorePhpProfile = false;
            DebugData debugData;
            // The debug flag is read once, before authentication, and captured for the response
            // handler.
            if (DebugData.TryGetInstance(out debugData))
            {
                ignorePhpProfile = debugData.IgnorePhpProfile;
            }
            
            EnsureAuthenticated((bool authenticated) =>
            {
                var result = new RemoteStorage.GameProgressDownloadResult();
                
                if (authenticated)
                {
                    client.ScriptService.RunScript("profiles_getUserData", null, 
                        (string jsonResponse, object cbObject) =>
                        {
                            // The response is parsed on a thread pool thread, so the callback can
                            // run off the main thread.
                            Task task = Task.Run(() =>
                            {
                                Logger.Write("[BrainCloud.DownloadProgress.Success]");

                                DownloadProgressResponse progressResponse = Persistence.ReadFromString<DownloadProgressResponse>(jsonResponse);
                                if (progressResponse.IsOk() && progressResponse.Data.Response != null)
                                {
                                    if (progressResponse.Data.Response.Status == 200)
                                    {
                                        result.BrainCloudData = progressResponse.Data.Response.Progress;
                                        result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.Ok;

                                        // Checksums are taken from the server form of the progress
                                        // before RestoreDataOfAllCities runs on it.
                                        var checksums = new GameProgressChecksums(progressResponse.Data.Response.Progress);
                                        
                                        lock (serverGameProgressLock)
                                        {
                                            serverGameProgressChecksums = checksums;
                                        }

                                        result.BrainCloudData.RestoreDataOfAllCities();

                                        Logger.Write("[BrainCloud.DownloadProgress] Progress downloaded");
                                    }
                                    else if (progressResponse.Data.Response.Status == 300)
                                    {
                                        if (ignorePhpProfile)
                                        {
                                            lock (serverGameProgressLock)
                                            {
                                                // No brainCloud progress was loaded, so the earlier
                                                // checksums are cleared. The 300 and 404 branches do
                                                // the same.
                                                serverGameProgressChecksums = null;
                                            }
                                        
                                            result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NotExists;

                                            Logger.Write("[BrainCloud.DownloadProgress] Progress downloaded from php server but ignored by cheat");
                                        } 
                                        else
                                        {
                                            result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.Ok;
                                            result.CompressedData = progressResponse.Data.Response.ProtobufProgress;
                                            lock (serverGameProgressLock)
                                            {
                                                serverGameProgressChecksums = null;
                                            }

                                            Logger.Write("[BrainCloud.DownloadProgress] Progress downloaded from php server");
                                        }
                                    }
                                    else if (progressResponse.Data.Response.Status == 404)
                                    {
                                        lock (serverGameProgressLock)
                                        {
                                            serverGameProgressChecksums = null;
                                        }
                                        
                                        result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NotExists;

                                        Logger.Write("[BrainCloud.DownloadProgress] Progress not found: " + jsonResponse);
                                    } 
                                    else
                                    {
                                        Logger.Write("[BrainCloud.DownloadProgressnload] Unknown status for downloading progress: " + jsonResponse);

                                        result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError;
                                        result.NetworkErrorMessage = "Failed to download progress from the cloud";

                                        Crashlytics.RecordException(new UnknownStatusErrorDuringDownloadProgressException());
                                    }
                                }
                                else
                                {
                                    Logger.Write("[BrainCloud.DownloadProgress] Failed to download progress: " + jsonResponse);

                                    result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError;
                                    result.NetworkErrorMessage = "Failed to download progress from the cloud";

                                    Crashlytics.RecordException(new ScriptErrorDuringDownloadProgressException());
                                }

                                callback(result);
                            });

                            Toolbox.LogExceptions(task);
                            
                            // Runs only if the parsing task faults. It reuses the same result
                            // object and reports NetworkError through the callback.
                            task.ContinueWith(t =>
                            {
                                Logger.Write($"[BrainCloud.DownloadProgress] Exception during download progress: {t.Exception}");
                                result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError;
                                result.NetworkErrorMessage = "Failed to download progress from the cloud";
                                Crashlytics.RecordException(new ClientErrorDuringDownloadProgressException(t.Exception));
                                callback(result);
                            }, TaskContinuationOptions.OnlyOnFaulted);
                        },
                        (int status, int reasonCode, string jsonError, object cbObject) =>
                        {
                            result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError;
                            result.NetworkErrorMessage = "Failed to download progress from the cloud";

                            Logger.Write($"[BrainCloud.DownloadProgress.Fail]: {status} {reasonCode} {jsonError}");

                            Crashlytics.RecordException(new BrainCloudErrorDuringDownloadProgressException());

                            callback(result);
                        },
                        null);
                }
                else
                {
                    Logger.Write("[BrainCloud.DownloadProgress] Failed to download progress: user not authenticated");

                    result.Status = RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError;
                    result.NetworkErrorMessage = "Failed to download progress from the cloud";

                    callback(result);
                }
            });
        }

        /// <summary>
        /// The bool passed to the callback is true only when this call had to create the session.
        /// In that case the requests are reported as handled during authentication and the list is
        /// null. A failure at any step gives (null, false).
        /// </summary>
        public void FetchUserRequests(Action<List<UserRequestData>, bool> callback)
        {
            // Read before EnsureAuthenticated, because after it runs the client always looks
            // authenticated.
            bool wasAuthenticated = client.Authenticated;
            
            EnsureAuthenticated((bool authenticated) =>
            {
                if (authenticated)
                {
                    if (wasAuthenticated)
                    {
                        client.ScriptService.RunScript("gifting_getGiftingEvents", null,
                            (jsonResponse, cbObject) =>
                            {
                                Task task = Task.Run(() =>
                                {
                                    Logger.Write("[BrainCloud.FetchUserRequests.Success]: " + jsonResponse);

                                    FetchUserRequestsResponse requestsResponse =
                                        Persistence.ReadFromString<FetchUserRequestsResponse>(jsonResponse);

                                    if (requestsResponse.IsOk() && requestsResponse.Data.Response != null)
                                    {
                                        // Entries that are null, have a blank id, or have a type
                                        // RequestTypeStringToEnum does not recognise are dropped.
                                        // For example, three entries where one has an empty id and
                                        // one has an unknown type come back as a list of one.
                                        callback(requestsResponse.Data.Response.Where(r =>
                                            r != null && !r.Id.IsNullOrWhiteSpace() &&
                                            SocialRequest.RequestTypeStringToEnum(r.Type) != null).ToList(), false);
                                    }
                                    else
                                    {
                                        callback(null, false);
                                    }
                                });

                                Toolbox.LogExceptions(task);

                                task.ContinueWith(t =>
                                {
                                    Logger.Write($"[BrainCloud.FetchUserRequests.Exception] : {t.Exception}");
                                    callback(null, false);
                                }, TaskContinuationOptions.OnlyOnFaulted);
                            },
                            (int status, int reasonCode, string jsonError, object cbObject) =>
                            {
                                Logger.Write($"[BrainCloud.FetchUserRequests.Fail]: {status} {reasonCode} {jsonError}");
                                callback(null, false);
                            },
                            null);
                    }
                    else
                    {
                        Logger.Write($"[BrainCloud.FetchUserRequests.HandledOnAuthentication]");
                        callback(null, true);
                    }
                }
                else
                {
                    Logger.Write("[BrainCloud.FetchUserRequests]: user not authenticated");
                    callback(null, false);
                }
            });
        }

        /// <summary>
        /// Sends the request id as a serialized JSON string to gifting_deleteGiftingEvent. The
        /// callback gets the response's IsOk value, and false on authentication failure, script
        /// failure or a parse exception.
        /// </summary>
        public void DeleteUserRequest(string id, Action<bool> callback)
        {
            EnsureAuthenticated((bool authenticated) =>
            {
                if (authenticated)
                {
                    client.ScriptService.RunScript("gifting_deleteGiftingEvent", Persistence.WriteToJsonString<DeleteUserRequestData>(new DeleteUserRequestData()
                    {
                        RequestId = id
                    }), 
                        (jsonResponse, cbObject) =>
                        {
                            Task task = Task.Run(() =>
                            {
                                Logger.Write("[BrainCloud.DeleteUserRequest.Success]: " + jsonResponse);

                                bool response = Persistence.ReadFromString<DeleteUserRequestResponse>(jsonResponse).IsOk();
                                
                                Logger.Write($"[BrainCloud.DeleteUserRequest.Success]: {response}");
                                
                                callback(response);
                            });

                            Toolbox.LogExceptions(task);
                            
                            task.ContinueWith(t =>
                            {
                                Logger.Write($"[BrainCloud.DeleteUserRequest.Exception] : {t.Exception}");
                                callback(false);
                            }, TaskContinuationOptions.OnlyOnFaulted);
                        },
                        (int status, int reasonCode, string jsonError, object cbObject) =>
                        {
                            Logger.Write($"[BrainCloud.DeleteUserRequest.Fail]: {status} {reasonCode} {jsonError}");
                            callback(false);
                        }, 
                        null);
                }
                else
                {
                    Logger.Write("[BrainCloud.DeleteUserRequest]: user not authenticated");
                    callback(false);
                }
            });
        }

        /// <summary>
        /// Read through the current client on each access, so it follows the client that the
        /// private Initialize puts in place.
        /// </summary>
        public BrainCloudRedemptionCode CodeRemptionService { get { return client.RedemptionCodeService; } }
    }
}
