using System;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using ProtoBuf;
using Yuzu;

namespace Match
{
	public class SurpriseReward
	{
		static bool ForceRewardAtNextLevel = false;
		public static bool RewardCollected;

		public static Dialog ShowRewardDialog(List<ChestBonus> rewards)
		{
			return new SurpriseRewardDialog("[18102]title", "[18103]description", rewards);
		}

		public static bool IsBoardEligibleForSurpriseReward(Board board, LevelInfo levelInfo, bool force = false)
		{
			if (board.IsLongboard && !Tutorial.TutorialTypeExtensions.IsShown(Tutorial.TutorialType.SurpriseRewardIngame))//Для ладей сначала надо предоказать этот тутор
				return false;
			if (force)
				return levelInfo.timeLimit <= 0 && board.HasCellForSurpriseReward();

			return levelInfo.timeLimit <= 0 && levelInfo.isSurpriseRewardCandidate && board.HasCellForSurpriseReward();
		}
		
		public static void OnLevelCompleted(CityData cityData, bool collectedReward, bool resetCooldown)
		{
			RewardCollected = false;
			if (The.Config.SurpriseRewardEnabled == 0)
				return;

			if (collectedReward)		
			{
				//apply next reward
				Toolbox.Apply(cityData.SurpriseRewardData.NextRandomReward);
				cityData.SurpriseRewardData.PendingLevel = -1;
			}
			if (cityData.SurpriseRewardData.LevelsCooldown <= 0 && resetCooldown)
			{
				cityData.SurpriseRewardData.LevelsCooldown = Mathf.RandomInt(The.Config.SurpriseRewardCooldownFrom, The.Config.SurpriseRewardCooldownTo);
			}
			else
			{
				cityData.SurpriseRewardData.LevelsCooldown--;
			}
		}

		public static void OnLevelStarted(CityData cityData, bool resetPendingLevel)
		{
			RewardCollected = false;
			if (The.Config.SurpriseRewardEnabled == 0)
				return;
			
			if (resetPendingLevel)
				cityData.SurpriseRewardData.PendingLevel = -1;
		}

		public static bool IsNeedToShowExitConfirmation()
		{
			if (The.Config.SurpriseRewardEnabled == 0)
				return false;
			return RewardCollected;
		}

		public static TutorialInfo GetMustWinTutorialInfo()
		{
			return new TutorialInfo
			{
				Text = "[18134]SurpriseReward must win now",
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.PointRightTapAnywhere,
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom
			};
		}
		
		public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu)
		{
			var section = menu.Section("SurpriseReward");
			section.Item(The.Config.SurpriseRewardEnabled == 0 ? "Enable SurpriseReward" : "Disable SurpriseReward", () =>
			{
				The.Config.SurpriseRewardEnabled = The.Config.SurpriseRewardEnabled == 0 ? 1 : 0;
			});

			section.Item($"Generate new reward", () =>
			{
				The.Progress.GetCurrentCity().Data(The.Progress).SurpriseRewardData.GenerateNextReward(The.Config);
			});
			
			section.Item($"Try set reward at next level", () =>
			{
				ForceRewardAtNextLevel = true;
			});
			return section;
		}
		
		private class SurpriseRewardDialog : GeneralRewardDialog
		{
			public SurpriseRewardDialog(string title, string description, List<ChestBonus> rewards)
				: base("Shell/SurpriseWinReward", true)
			{
				if (rewards == null)
				{
					throw new ArgumentNullException(nameof(rewards));
				}
				Rewards = rewards.WithBingoBalls().ToArray();
				if (title != null)
					Title = title;
			}
		}
		
		[ProtoContract]
		public class SurpriseRewardData : ICloneable, IDeepEquals<SurpriseRewardData>
		{
			private static readonly Random rng = new Random();
			[YuzuMember][ProtoMember(1)]
			public int LastRolledLevel = -1; // 0-indexed
			
			[YuzuMember][ProtoMember(2)]
			public int PendingLevel = -1; // 0-indexed
			
			[YuzuMember][ProtoMember(3)]
			public int LevelsCooldown;
			
			[YuzuMember][ProtoMember(4)]
			public List<ChestBonus> NextRandomReward = new List<ChestBonus>();
			
			public void SetLastRolledIndex(int index)
			{
				if (index > LastRolledLevel)
					LastRolledLevel = index;
			}

			public bool	TrySetSurpriseRewardAtLevel(int index, Board board, LevelInfo levelInfo, Config config)
			{
				if (config.SurpriseRewardEnabled == 0)
				{
					return false;
				}

				bool forceRewardAtNextLevel = ForceRewardAtNextLevel;;
				
				if (!forceRewardAtNextLevel)
				{
					if (PendingLevel == index)
					{
						if (IsBoardEligibleForSurpriseReward(board, levelInfo, forceRewardAtNextLevel))
						{
							return true;
						}
						PendingLevel = -1;
						return false;
					}

					if (index <= LastRolledLevel)
					{
						return false;
					}
				}

				LastRolledLevel = index;
				if (IsBoardEligibleForSurpriseReward(board, levelInfo, forceRewardAtNextLevel))
				{
					if (LevelsCooldown <= 0 || ForceRewardAtNextLevel)
					{
						Logger.Write(LogLevel.Debug, $"[SurpriseReward] Set SurpriseReward at level {index + 1}");
						PendingLevel = index;
						GenerateNextReward(config);
						ForceRewardAtNextLevel = false;

						return true;
					}
				}

				return false;
			}

			public void GenerateNextReward(Config config)
			{
				float[] itemChances = config.SurpriseRewardChances;
				List<ChestBonusConfig> rewards = config.SurpriseRewardList;
				if (itemChances == null || rewards == null || itemChances.Length != rewards.Count)
				{
					Logger.Write(LogLevel.Debug, "[SurpriseReward] Amount of rewards and chances should be equal. Rewards and chances should not be null");
					NextRandomReward = new List<ChestBonus>();
					return;
				}

				NextRandomReward = null;

				int iterations = 0;
				while ((NextRandomReward == null || NextRandomReward.Count == 0 || NextRandomReward[0] == null) && ++iterations < 10)
				{
					int index = ChooseItem(itemChances);
					Logger.Write($"[SurpriseReward] Generated reward with index {index}");
					NextRandomReward = new List<ChestBonus> { rewards[index].TryGenerateBonus(true) }.WithBingoBalls();
				}

				if (NextRandomReward == null || NextRandomReward.Count == 0 || NextRandomReward[0] == null)
				{
					Logger.Write("[SurpriseReward] failed to generate available reward for given user");
					NextRandomReward = new List<ChestBonus>();
				}
			}
			
			private int ChooseItem(float[] itemChances)
			{
				int index = -1;
				double randomNumber = rng.NextDouble();
				double total = 0.0f;

				for (int i = 0; i < itemChances.Length; i++)
				{
					total += itemChances[i];
					if (total > 1)
					{
						Logger.Write(LogLevel.Debug, "[SurpriseReward] Sum of chances in SurpriseReward is higher than 100%!");
					}
					if (randomNumber < total)
						return i;
				}
				return index; // Incase of error
			}
			
			#region Cloning

			[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
			public SurpriseReward.SurpriseRewardData DeepClone() {
				var clone = (SurpriseReward.SurpriseRewardData)this.MemberwiseClone();
				if (this.NextRandomReward != null) {
					clone.NextRandomReward = new List<ChestBonus>(this.NextRandomReward.Count);
					foreach (var elem in this.NextRandomReward) {
						clone.NextRandomReward.Add(((elem)?.DeepClone()));
					}
				}
				return clone;
			}

			[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
			object ICloneable.Clone()
			{
				return this.DeepClone();
			}
			#endregion
			#region Equality

			[System.CodeDom.Compiler.GeneratedCode("DeepEqualsGenerator", "0.0.1")]
			public bool DeepEquals(SurpriseReward.SurpriseRewardData other) {
				return other != null && 
					   System.Collections.Generic.EqualityComparer<System.Int32>.Default.Equals(LastRolledLevel, other.LastRolledLevel) && 
					   System.Collections.Generic.EqualityComparer<System.Int32>.Default.Equals(PendingLevel, other.PendingLevel) && 
					   System.Collections.Generic.EqualityComparer<System.Int32>.Default.Equals(LevelsCooldown, other.LevelsCooldown) && 
					   NextRandomReward.SequenceEqualWithNullCheck(other.NextRandomReward);
			}
			#endregion
		}

	}

}
