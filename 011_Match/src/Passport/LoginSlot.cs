/*
 * Shows the player's social login state, name, avatar and titles, kept in step by a state machine
 * over Disconnected, Connecting and Connected. A task on Root updates it each frame. Each state's
 * update polls IsSyncing and IsConnected and fires the action that leads on, and each transition
 * plays its LoginState animation. The callback passed to Build wires the button and the avatar and
 * subscribes to Synced; Dispose unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using System;
using Match.StateMachine;
using Lime;
using Match.ScreensAndDialogs.SceneElements;
using Match.SocialManager;
using Match.Avatars;
using Match.Avatars.SelectAvatarDialog;

namespace Match.Passport
{
	namespace Slots
	{
        public class LoginSlot : PassportSlot
        {
            public enum FBStatus
            {
                Disconnected,
                Connecting,
                Connected
            }

            private enum Actions
            {
                Initialize,
                Connect,
                HandleConnectionResult,
                Disconnect,
            }

            /// <summary>
            /// Every Fire call sits in a state's OnUpdate, so state changes happen only during
            /// UpdateTask ticks.
            /// </summary>
            readonly StateMachine<FBStatus, Actions> stateMachine;
            /// <summary>
            /// Assigned in the Build callback and read by UpdateUserVisualData and the Connected
            /// update.
            /// </summary>
            IAvatarElement avatar;
            Widget userNameField;

            public FBStatus Status => stateMachine.State;

            public LoginSlot(Widget root, PassportController passport) : base(root, passport)
            {
                {
                    var stateMachineBuilder = new StateMachineBuilder<FBStatus, Actions>();
                    stateMachineBuilder.Configure(FBStatus.Connecting)
                        .OnUpdate(delegate
                        {
                            // Waits for the sync to end. The guarded transitions then pick the
                            // outcome by IsConnected: false leads to Disconnected with
                            // ConnectionFailed, true to Connected with Connect.
                            if (!The.SocialManager.IsSyncing)
                            {
                                stateMachine.Fire(Actions.HandleConnectionResult);
                            }
                        })
                        .ConfigureTransition(Actions.HandleConnectionResult, FBStatus.Disconnected,
                            delegate
                            {
                                Root.RunAnimation("ConnectionFailed", "LoginState");
                            },
                            delegate { return !The.SocialManager.IsConnected; }
                        )
                        .ConfigureTransition(Actions.HandleConnectionResult, FBStatus.Connected,
                            delegate
                            {
                                Root.RunAnimation("Connect", "LoginState");
                            },
                            delegate { return The.SocialManager.IsConnected; }
                        );

                    stateMachineBuilder.Configure(FBStatus.Disconnected)
                        .OnEntry(delegate
                        {
                            // Entering Disconnected refreshes the name, avatar, titles and
                            // passport bookmark.
                            UpdateUserVisualData();
                        })
                        .OnUpdate(delegate
                        {
                            // Any sync or existing connection passes through Connecting. For
                            // example, if the player is already connected, one tick enters
                            // Connecting and the next enters Connected once syncing stops.
                            if (The.SocialManager.IsSyncing || The.SocialManager.IsConnected)
                            {
                                stateMachine.Fire(Actions.Connect);
                            }
                        })
                        .ConfigureTransition(Actions.Connect, FBStatus.Connecting,
                            delegate
                            {
                                Root.RunAnimation(FBStatus.Connecting.ToString(), "LoginState");
                            });

                    stateMachineBuilder.Configure(FBStatus.Connected)
                        .OnEntry(delegate
                        {
                            UpdateUserVisualData();
                        })
                        .OnUpdate(delegate {
                            // The name is still rewritten on the tick that fires Disconnect,
                            // because the rest of the delegate runs after Fire returns.
                            if (!The.SocialManager.IsConnected) {
                                stateMachine.Fire(Actions.Disconnect);
                            }
                            userNameField.Text = The.SocialDatabase.Me.LocalizedName;
                        })
                        .ConfigureTransition(Actions.Disconnect, FBStatus.Disconnected,
                            delegate
                            {
                                Root.RunAnimation("Disconnect", "LoginState");
                            }
                        );

                    // Syncing while not connected starts in Connecting. Otherwise only IsConnected
                    // decides, so a player who is connected and syncing starts in Connected.
                    FBStatus initState = FBStatus.Disconnected;
                    if (!The.SocialManager.IsConnected && The.SocialManager.IsSyncing)
                    {
                        initState = FBStatus.Connecting;
                    }
                    else
                    {
                        initState = The.SocialManager.IsConnected ? FBStatus.Connected : FBStatus.Disconnected;
                    }
                    stateMachine = stateMachineBuilder.Build(initState,
                        delegate
                        {
                            Root["BtnLogin"].Clicked = BtnLogin_Clicked;

                            avatar = ScreensAndDialogs.SceneElements.AvatarElement.Create(Root["Avatar"], null);
                            // With new avatars on, the avatar group opens SelectAvatarDialog when
                            // tapped. NewIndication shows On while UnseenAvatarElementsCount is
                            // above zero.
                            if (The.Config.NewAvatarsEnabled)
                            {
                                Root["AvatarGroup"].RunAnimation("New", "AvatarType");
                                Root["AvatarGroup"].RunAnimation(AvatarLibrary.UnseenAvatarElementsCount > 0 ? "On" : "Off", "NewIndication");
                                Root["AvatarGroup"].Clicked += () => {
                                    SelectAvatarDialog view = new SelectAvatarDialog();
                                    view.Closed += delegate {
                                        AvatarLibrary.ForceRefreshUnseenAvatarElements();
                                        // The unseen count is recomputed after the dialog closes,
                                        // but the widgets are refreshed only while Root still has
                                        // child nodes.
                                        if (Root.Nodes.Any()) {
                                            Root["AvatarGroup"].RunAnimation(AvatarLibrary.UnseenAvatarElementsCount > 0 ? "On" : "Off", "NewIndication");
                                            avatar.UpdateWithProgress(The.Progress);
                                            Passport.RefreshAvatarBookmark();
                                        }
                                    };
                                };

                                Root["Pencil"].HitTestTarget = true;
                                Root["AvatarGroup"].HitTestTarget = true;
                            }

                            userNameField = Root["UserName"];
                            // Plays the initial state's animation by its enum name; Connected, for
                            // example, plays Connected in LoginState.
                            Root.RunAnimation(initState.ToString(), "LoginState");
                            // Every finished sync refreshes the visual data in any state; Dispose
                            // removes this handler.
                            The.SocialManager.Synced += UpdateUserVisualData;
                        }
                    );
                }

                Root.Tasks.Add(UpdateTask);
            }

            void UpdateUserVisualData()
            {
                userNameField.Text = The.SocialDatabase.Me.LocalizedName;
                avatar.UpdateWithProgress(The.Progress);
                UpdatePlayerTitles();
                Passport.RefreshAvatarBookmark();
            }

            /// <summary>
            /// Picks the PlayerTitles animation from two flags: Both when both are set, JetSetter
            /// for HonoraryCitizen alone, WorldLeader for AnniversaryPassportBadge alone, and Def
            /// when neither is set.
            /// </summary>
            void UpdatePlayerTitles()
            {
                var animName = "Def";
                if (The.Progress.HonoraryCitizen && The.Progress.AnniversaryPassportBadge)
                {
                    animName = "Both";
                }
                else if (The.Progress.HonoraryCitizen)
                {
                    animName = "JetSetter";
                }
                else if (The.Progress.AnniversaryPassportBadge)
                {
                    animName = "WorldLeader";
                }
                Root.RunAnimation(animName, "PlayerTitles");
            }

            /// <summary>
            /// Endless loop; yielding null resumes on the next task update.
            /// </summary>
            IEnumerator<object> UpdateTask()
            {
                while (true)
                {
                    stateMachine.Update();
                    yield return null;
                }
            }

            void BtnLogin_Clicked() {
                // Only Disconnected opens the login or status dialog, so taps while connecting or
                // connected are ignored.
                if (stateMachine.State == FBStatus.Disconnected) {
                    The.SocialManager.ShowLoginOrStatusDialog(LoginPlacement.PassportFirstPage);
                }
            }

            public override void Dispose()
            {
                The.SocialManager.Synced -= UpdateUserVisualData;
                base.Dispose();
            }
        }
    }
}
