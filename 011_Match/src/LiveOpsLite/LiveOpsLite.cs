namespace Match.LiveOpsLite
{
	using JetBrains.Annotations;

	using Lime;

	using Match.Components;
	using Match.ExtraLives;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;

	public class LiveOpsLite : Event
	{
		public const string HeartFullAnimationName = "PromoAnimationFull";
		public const string HeartTimeAnimationName = "PromoAnimationTime";

		private bool DisabledForcefully;
		private bool DontShowPromoDialog;

		public class Badge : EventBadge<LiveOpsLite>
		{
			private Widget timerText;
			private readonly Action afterClose;

			private LiveOpsLite liveOpsLite;

			public Badge(LiveOpsLite @event, Action afterClose = null)
				: base(@event)
			{
				this.afterClose = afterClose;
				InitOnce = false;

				liveOpsLite = @event;
			}

			protected override void InitInternal()
			{
				Root?.Unlink();

				Root = Node.Load<Widget>("Shell/Events/LiveOpsLite/EventBadge");
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;

				timerText = Root["Timer"];
				onClick = () => ShowDialog(afterClose);
				Root["BadgeGroup"].TryRunAnimation(liveOpsLite.config.Rule.ToString());
			}

			protected override void OnClick()
			{
				onClick.Invoke();
			}

			public override bool ShouldHide()
			{
				return Shown && !@event.IsActive();
			}

			public override bool ShouldShow()
			{
				return !Shown && @event.IsActive();
			}

			public override void Update(float delta)
			{
				TimeSpan timeSpan = GetTimeLeft();
				timerText.Text = global::Match.Toolbox.GetFormattedTime(timeSpan, true, false, false);
			}
			private void ShowDialog(System.Action afterClose = null)
			{
				new LiveOpsLitePromoDialog(null, @event, true, afterClose);
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.GetTimeLeft();
			}
		}

		private class DefaultConfig : ILiveOpsLiteConfig
		{
			public bool Enabled => The.Config.LiveOpsLiteEnabled != 0;
			public LiveOpsLiteRule Rule => (LiveOpsLiteRule)The.Config.LiveOpsLiteRule;
			public int Value => The.Config.LiveOpsLiteValue;
			public int MinLevelsCompleted => The.Config.LiveOpsLiteMinLevelsCompleted;
			public UnlockRange UnlockRange => The.Config.LiveOpsLiteUnlockRange;
		}

		private class TestConfig : ILiveOpsLiteConfig
		{
			public UnlockRange UnlockRange { get; } = new UnlockRange()
			{
				Begin = TimeServer.GetLocalTime() + TimeSpan.FromSeconds(1),
				End = TimeServer.GetLocalTime() + TimeSpan.FromDays(1)
			};

			public bool Enabled => true;

			public LiveOpsLiteRule Rule { get; }

			public int Value { get; }
			public int MinLevelsCompleted => 25;

			public TestConfig(LiveOpsLiteRule rule, int value)
			{
				Rule = rule;
				Value = value;
			}
		}

		public class LiveOpsLitePopup : EventPopup<LiveOpsLite>
		{
			private readonly Widget mapRoot;
			private readonly System.Action afterClose;

			public LiveOpsLitePopup(Widget mapRoot, LiveOpsLite liveOpsLite, System.Action afterClose = null)
				: base(liveOpsLite)
			{
				this.mapRoot = mapRoot;
				this.afterClose = afterClose;
			}

			public override PopupProgress GetPopupProgress()
			{
				return The.Progress.LiveOpsLiteProgress.PopupProgress;
			}

			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!@event.IsEnabled() || !@event.IsActive())
					return false;
				if (@event.DontShowPromoDialog)
					return false;
				return true;
			}

			public override IEnumerator<object> ShowTask()

			{
				yield return @event.ShowPromoDialogTask(mapRoot, null, afterClose);
			}
		}
		public override void AddCheatSection(RainbowDash.Menu menu)
		{
			var cases = new Dictionary<LiveOpsLiteRule, int>()
			{
				{LiveOpsLiteRule.TotalNumberOfLivesIncreased, 1},
				{LiveOpsLiteRule.LivesRechargeFaster, 10}
			};

			var section = menu.Section("LiveOpsLite");
			var subSection = section.SubSection("Use test config with rule");
			foreach (var kvp in cases)
			{
				subSection.Item($"{kvp.Key}", () => config = new TestConfig(kvp.Key, kvp.Value));
			}


			section.Item("Set test config value", ShowTestConfigValueDialog);
			section.Item("Disable test config", DisableTestConfig, () => config is TestConfig);
			section.Item(The.Config.LiveOpsLiteEnabled > 0 ? "Disable" : "Enable", () =>
			{
				The.Config.LiveOpsLiteEnabled = 1 - The.Config.LiveOpsLiteEnabled;
				The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = false;
				DontShowPromoDialog = false;
			});
			section.Item("Purge", () =>
			{
				The.Config.LiveOpsLiteEnabled = 0;
				The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = false;
				DontShowPromoDialog = false;
				The.Progress.LiveOpsLiteProgress.LastSeenEventTime = default;
			});
			section.Item("End in 10 seconds", () => { TimeServer.AdvanceTimeCheat(config.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(10)); });
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine($"Enabled : {config.Enabled}");
			writeLine($"Rule : {config.Rule}");
			writeLine($"Value : {config.Value}");
			writeLine($"Range : {config.UnlockRange}");
			writeLine($"ModifiedValue : {TryApplyRuleAndGetValue()}");
		}

		private int TryApplyRuleAndGetValue()
		{
			return config.Rule switch
			{
				LiveOpsLiteRule.RestoreLivesCheaper => TryApplyRestoreLivesCheaperRule(The.Config.RestoreLivesPrice),
				LiveOpsLiteRule.LivesRechargeFaster => TryApplyLivesRechargeFasterRule(The.Config.LifeAddPeriod),
				LiveOpsLiteRule.TotalNumberOfLivesIncreased => The.Progress.GetMaxLives(),
				_ => 0,
			};
		}


		public LiveOpsLiteRule CurrentRule => config.Rule;

		public override UnlockRange UnlockRange => config.UnlockRange;

		private ILiveOpsLiteConfig config = new DefaultConfig();


		public override IEnumerator<object> Init()
		{
			UpdateLastEndedEventTime();
			yield break;
		}

		public override bool IsAssetsAvailable()
		{
			return DLCBundles.LiveOpsLite.Installed && DLCBundles.LiveOpsLite.IsAttached();
		}

		public override bool IsEnabled()
		{
			return config.Enabled;
		}

		public override bool IsCompleted()
		{
			return false;
		}

		protected override string GetEventPath() => "LiveOpsLite";

		public override bool IsActive()
		{
			return CanApplyRule(config.Rule)
				   && The.Progress.LiveOpsLiteProgress.LastSeenEventTime.Begin == config.UnlockRange.Begin;
		}

		protected override void Disable()
		{
			DisabledForcefully = true;
		}

		protected override void UndoDisabling()
		{
			if (DisabledForcefully)
				DisabledForcefully = false;
		}

		public int TryApplyRestoreLivesCheaperRule(int currentPrice)
		{
			if (CanApplyRule(LiveOpsLiteRule.RestoreLivesCheaper))
				return currentPrice - (int)(currentPrice * config.Value / 100d);
			return currentPrice;
		}

		public int TryApplyTotalNumberOfLivesIncreasedRule(int currentTotalNumberOfLives)
		{
			if (CanApplyRule(LiveOpsLiteRule.TotalNumberOfLivesIncreased)
				&& The.Progress.LiveOpsLiteProgress.LastSeenEventTime.Begin == config.UnlockRange.Begin)
				return currentTotalNumberOfLives + config.Value;
			return currentTotalNumberOfLives;
		}

		public int TryApplyLivesRechargeFasterRule(int currentLifeAddPeriod)
		{
			if (CanApplyRule(LiveOpsLiteRule.LivesRechargeFaster))
				return currentLifeAddPeriod - (int)Math.Ceiling(currentLifeAddPeriod * config.Value * 0.01f);
			return currentLifeAddPeriod;
		}

		public override TimeSpan GetTimeLeft()
		{
			return config.UnlockRange.End - TimeServer.GetTime().ToLocalTime();
		}

		private bool CanApplyRule(LiveOpsLiteRule rule)
		{
			if (!DisabledForcefully && config.Enabled && config.Rule == rule)
			{
				var unlockRange = config.UnlockRange;
				if (unlockRange.IsEffective(TimeServer.GetTime().ToLocalTime())
					&& config.UnlockRange.Begin > The.Progress.LiveOpsLiteProgress.LastEndedEventTime.End
					&& The.Progress.TotalLevelsCompletedInFlow >= config.MinLevelsCompleted)
					return IsAssetsAvailable();
			}

			return false;
		}

		private bool CanApplyAnyRule()
		{
			var allRules = global::Match.Toolbox.GetEnumValues<LiveOpsLiteRule>();
			foreach (var rule in allRules)
			{
				if (CanApplyRule(rule))
					return true;
			}
			return false;
		}

		public void AddTrackingTasks(Frame root, Lives livesComponent, System.Action onBeginning = null)
		{
			root.Tasks.Add(TrackEventBeginning(onBeginning));
			root.Tasks.Add(TrackEventEnding(root, livesComponent));
		}

		public IEnumerator<object> TrackEventBeginning(System.Action onBeginning)
		{
			for(; ; )
			{
				if (CanApplyAnyRule() && The.Progress.LiveOpsLiteProgress.LastSeenEventTime.Begin != config.UnlockRange.Begin && TimeServer.IsUsingServerTime())
				{
					The.Progress.LiveOpsLiteProgress.LastSeenEventTime = config.UnlockRange;
					The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = false;
					if(config.Rule == LiveOpsLiteRule.TotalNumberOfLivesIncreased)
					{
						The.Progress.Lives += config.Value;
						The.Progress.LimitLives();
					}

					onBeginning?.Invoke();
					yield break;
				}
				yield return null;
			}
		}

		public IEnumerator<object> TrackEventEnding(Frame root, Lives livesComponent)
		{
			for (; ; )
			{
				if (!config.Enabled)
				{
					yield return null;
					continue;
				}

				while (!config.UnlockRange.IsEffective(TimeServer.GetLocalTime()))
					yield return null;

				while (GetTimeLeft().Seconds > 0)
					yield return null;
				while (IsActive())
					yield return null;

				if (The.Progress.LimitLives())
				{
					livesComponent?.LivesChanged();
					root?["LifeAddFX"].TryRunAnimation("Start");
				}
				UpdateLastEndedEventTime();
				yield return null;
			}
		}

		public override string DataTrackingName => "live_ops_lite";

		public override bool ShouldBeInEventStats()
		{
			return CanApplyRule(config.Rule);
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			var now = TimeServer.GetLocalTime();

			data.live_ops_lite = new Analytics.StatisticsSchema.Data.EventData.Event.Live_ops_lite()
			{
				start = config.UnlockRange.Begin.ToString("yyyy-MM-dd"),
				end = config.UnlockRange.End.ToString("yyyy-MM-dd"),
				secondsleft = (float)(config.UnlockRange.End - now).TotalSeconds,
				rule = config.Rule.ToString().ToLower(),
				value = config.Value
			};
		}

		public string GetMapTimerAnimation(bool isFull, bool infiniteLives = false)
		{
			var suffix = string.Empty;
			if (IsActive())
			{
				switch (config.Rule)
				{
					case LiveOpsLiteRule.TotalNumberOfLivesIncreased:
						suffix = "Extra";
						break;
					case LiveOpsLiteRule.LivesRechargeFaster:
						{
							if (infiniteLives)
								return "Infinite";
							suffix = "Fast";
						}
						break;
					default:
						break;
				}
			}

			if (HasExtraLives() &&  suffix == "Fast")
				suffix += "Extra";


			var postfix = isFull ? "Full" : "Time";
			return suffix + postfix;
		}

		private bool HasExtraLives()
		{
			var trialLifeLifter = The.EventManager.TrialLifeLifter;
			var extraLives = The.EventManager.ExtraLives;
			if (trialLifeLifter.IsActive() && trialLifeLifter.HasLivesAttractionAnimationRequest())
				return false;

			var extraLivesArray = extraLives as ExtraLives[] ?? extraLives.ToArray();
			if (extraLivesArray.Any(e => e.IsActive()))
			{
				if (extraLivesArray.Any(e => e.TryGetUserAttractionRequest(out _)))
					return false;
			}

			var progress = The.Progress;
			var maxLives = progress.IsLifeLifterPurchased() ? 5 : 3;
			return progress.Lives > maxLives;
		}


		private void UpdateLastEndedEventTime()
		{
			var unlockRange = The.Progress.LiveOpsLiteProgress.LastSeenEventTime;
			if (TimeServer.GetTime().ToLocalTime() > unlockRange.End && !CanApplyAnyRule())
				The.Progress.LiveOpsLiteProgress.LastEndedEventTime = unlockRange;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public IEnumerator<object> ShowPromoDialogTask(Widget mapRoot, TaskResult<Dialog> taskResult, System.Action afterClose = null)
		{
			if (CanApplyRule(config.Rule) && !DontShowPromoDialog)
			{
				void OnClose(bool accepted, bool hideRemainder)
				{
					DontShowPromoDialog = hideRemainder;
				}

				var dialog = new LiveOpsLitePromoDialog(OnClose, this, false, afterClose);
				if (taskResult != null)
				{
					taskResult.Value = dialog;
				}
				yield return dialog.WaitForDisappear();
			}
		}
		private void ShowTestConfigValueDialog()
		{
			new TextInputDialog("new value for current rule", new Regex(@"\d+"), "").Closed += value =>
			{
				config = new TestConfig(config.Rule, int.Parse(value));
			};
		}

		private void SetTestConfigValue(string value) => config = new TestConfig(config.Rule, int.Parse(value));

		private void DisableTestConfig()
		{
			config = new DefaultConfig();
			The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = false;
			DontShowPromoDialog = false;
		}

		private bool IsTestConfigUsed() => config is TestConfig;

		private void ToggleEnabled()
		{
			The.Config.LiveOpsLiteEnabled = 1 - The.Config.LiveOpsLiteEnabled;
			The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = false;
			DontShowPromoDialog = false;
		}

		private void Purge()
		{
			The.Config.LiveOpsLiteEnabled = 0;
			The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = false;
			DontShowPromoDialog = false;
			The.Progress.LiveOpsLiteProgress.LastSeenEventTime = default;
		}

		private void EndInTenSeconds()
		{
			TimeServer.AdvanceTimeCheat(config.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(10));
		}

		public interface ILiveOpsLiteConfig
		{
			bool Enabled { get; }

			LiveOpsLiteRule Rule { get; }

			int Value { get; }
			int MinLevelsCompleted { get; }

			UnlockRange UnlockRange { get; }
		}

		private class LiveOpsLitePromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			private readonly CloseHandler onClose;
			private bool closing;

			private bool hideRemainder;

			private System.Action afterClose;

			public LiveOpsLitePromoDialog(CloseHandler onClose, LiveOpsLite liveOpsLite, bool clickedByUser = false, System.Action afterClose = null)
				: base("Shell/Events/LiveOpsLite/PromoDialog", "Show")
			{
				this.onClose = onClose;
				this.afterClose = afterClose;
				Root["BtnClose"].Clicked = () => Close(false);
				Root["BtnOk"].Clicked = () => Close(true);

				var hideReminderCheckGroup = Root["HideReminderCheckGroup"];
				hideReminderCheckGroup.Visible = !clickedByUser;
				var check = hideReminderCheckGroup["Check"];
				hideReminderCheckGroup["BtnCheck"].Clicked = () =>
				{
					if (closing || check.DefaultAnimation.IsRunning)
						return;
					hideRemainder = !hideRemainder;
					check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};
				var config = liveOpsLite.config;

				Root["Sam"].TryRunAnimation("Joy");
				Root["Dialog"].RunAnimation(config.Rule.ToString());
				Root[config.Rule.ToString() + "Group"]["Amount"].Text = Root[config.Rule.ToString() + "Group"]["Amount"].Text.Localize(config.Value);
				Root[config.Rule.ToString() + "Group/Text"].Text = Root[config.Rule.ToString() + "Group/Text"].Text.Localize(config.Value);
			}

			private void Close(bool accepted)
			{
				if (closing)
					return;
				onClose?.Invoke(accepted, hideRemainder);
				closing = true;
				Close();
				afterClose?.Invoke();
			}

			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}
		}
	}

	[ProtoBuf.ProtoContract]
	public class LiveOpsLiteProgress : ICloneable
	{
		[Yuzu.YuzuMember]
		[ProtoBuf.ProtoMember(1)]
		public PopupProgress PopupProgress;

		[Yuzu.YuzuMember]
		[ProtoBuf.ProtoMember(2)]
		public UnlockRange LastSeenEventTime;

		[Yuzu.YuzuMember]
		[ProtoBuf.ProtoMember(3)]
		public bool AttractionAnimationShown;

		[Yuzu.YuzuMember]
		[ProtoBuf.ProtoMember(4)]
		public UnlockRange LastEndedEventTime = new UnlockRange { Begin = DateTime.MinValue, End = DateTime.MinValue };

		#region ICloneable Members

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public LiveOpsLiteProgress DeepClone()
		{
			var clone = (LiveOpsLiteProgress)this.MemberwiseClone();

			clone.PopupProgress = PopupProgress != null ? this.PopupProgress.DeepClone() : null;

			return clone;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() => DeepClone();

		#endregion
	}
}
