/*
 * Runs a narrative scenario inside a dialog that shows up to three characters, a text bubble with
 * name labels, and a "mush" group. InitializeTask builds the widget groups, adds the scenario run
 * to Root.Tasks, waits for Scenario.Load, clears the bubble and then starts MainTask, which polls
 * until the scenario completes or a skip sets isTerminated, then closes the dialog. The nested
 * NarrativeTask subclasses are the scenario steps, and each one calls dialog methods such as
 * AssignCharacter, SetSpeakingCharacter or SetBubbleContentTextTask. Character states follow fixed
 * rules: Listening needs at least two characters and Waiting needs exactly three. With three
 * characters, every state switch also reorders the two secondary character containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Overlay.Modes;
using Yuzu;
namespace Match.Narrative
{
	public class CharactersDialog : AsyncDialog
	{
		/// <summary>
		/// The order of the values matters: TextGroup.AssignCharacter casts a position to int to
		/// index its label array, so First maps to 0. TextGroup also builds label node names from
		/// the value names, such as "CharacterFirst".
		/// </summary>
		public enum CharacterPosition
		{
			First,
			Second,
			Third,
		}

		public Scenario Scenario { get; }
		/// <summary>
		/// Handle of Scenario.Run on Root.Tasks. ScenarioTask polls it for completion and disposes
		/// it whether the scenario finished or was skipped.
		/// </summary>
		private Task scenarioTask;
		/// <summary>
		/// Set by the skip button, by the Android back button in the QA environment and by the
		/// Ctrl+Z cheat. ScenarioTask reads it once per frame.
		/// </summary>
		protected bool isTerminated;
		public MushGroup Mush { get; private set; }
		public CharactersGroupData CharactersGroup { get; private set; }
		public TextGroup TextBubble { get; private set; }
		public Widget SkipDialogBtn => Root["SkipDialogButton"];
		public Widget SkipTextBtn => Root["SkipTextButton"];


		/// <summary>
		/// Debug overlay that lists the scenario's task tree with each task's state. It holds the
		/// dialog only through a weak reference, so once the dialog has been collected, Update adds
		/// nothing.
		/// </summary>
		private class OverlayMode : Match.Overlay.Modes.OverlayMode
		{

			public OverlayMode(CharactersDialog dialog) : base("CharactersDialog")
			{
				dialogRef = new WeakReference<CharactersDialog>(dialog);
			}

			private readonly WeakReference<CharactersDialog> dialogRef;

			public override void Update(float delta)
			{
				if (dialogRef.TryGetTarget(out CharactersDialog dialog))
				{
					AddChangingList("Exec", DissectScenarioRecursive(dialog.Scenario, 0).Reverse(), 3f, "- ");
				}
			}

			/// <summary>
			/// Yields one line per task in depth-first pre-order, indented three spaces per level;
			/// a task at depth 2, for example, gets six spaces. Only IWrappedNarrativeTask children
			/// are descended into.
			/// </summary>
			private IEnumerable<string> DissectScenarioRecursive(NarrativeTask task, int depth)
			{
				string indent = "";
				for (int i = 0; i < depth; i++)
				{
					indent += "   ";
				}
				yield return $"{indent}{task} - {task.State}";
				if (task is IWrappedNarrativeTask wrapped)
				{
					foreach (NarrativeTask subtask in wrapped.ContainedTasks)
					{
						foreach (string child in DissectScenarioRecursive(subtask, depth + 1))
						{
							yield return child;
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps each position to a fixed container (Character_1..Character_3) under "Characters"
		/// and records which Character is assigned to each position.
		/// </summary>
		public class CharactersGroupData
		{
			public Match.BuildYourIsland.Animations.ShowHide ShowHideAni { get; }
			public CharactersCount CharactersCountAni { get; }
			private Dictionary<CharacterPosition, Widget> characterContainers;
			private Widget characterContainer;
			public IReadOnlyDictionary<CharacterPosition, Character> Characters => characters;
			private Dictionary<CharacterPosition, Character> characters = new Dictionary<CharacterPosition, Character>();
			private CharactersDialog dialog;

			public CharactersGroupData(Widget dialogRoot, CharactersDialog dialog)
			{
				this.dialog = dialog;
				ShowHideAni = new Match.BuildYourIsland.Animations.ShowHide(dialogRoot.Animations.Find("CharactersShowHide"));
				CharactersCountAni = new CharactersCount(dialogRoot);
				var charactersGroup = dialogRoot["CharactersGroup"];
				characterContainer = charactersGroup["Characters"];
				characterContainers = new Dictionary<CharacterPosition, Widget>() {
					{ CharacterPosition.First, characterContainer["Character_1"] },
					{ CharacterPosition.Second, characterContainer["Character_2"] },
					{ CharacterPosition.Third, characterContainer["Character_3"] },
				};
				// The group starts hidden and the count animation starts at 1, so
				// CharactersCount.Count is valid from construction onward.
				ShowHideAni.Hide(instant: true);
				CharactersCountAni.SetCount(1);
			}

			/// <summary>
			/// Replaces whatever occupies the position. Every node already in the container is
			/// unlinked and disposed, including a previously assigned character's root. ToArray is
			/// needed because unlinking changes Nodes during the loop.
			/// </summary>
			public void AssignCharacter(CharacterPosition position, Character character)
			{
				characters[position] = character;
				Widget characterContainer = characterContainers[position];
				foreach (Node node in characterContainer.Nodes.ToArray())
				{
					node.UnlinkAndDispose();
				}
				characterContainer.AddNode(character.Root);
				character.Root.Position = characterContainer.Size / 2;
				character.Root.Size = characterContainer.Size;
				character.Root.Pivot = Vector2.Half;
				character.CharactersGroup = this;
				// The count is the number of assigned positions, not the highest one; assigning
				// only Third, for example, sets the count to 1.
				CharactersCountAni.SetCount(Characters.Count);
				if (position == CharacterPosition.First)
				{
					character.PlacementAni.SwitchState(Character.Placement.Left);
				}
				else
				{
					character.PlacementAni.SwitchState(Character.Placement.Right);
				}
			}

			/// <summary>
			/// Reads Second and Third without checking them, so both must be assigned;
			/// SwitchCharacterState calls this only when three characters exist. When exactly one
			/// of the two is Waiting, its container is swapped so that it comes after the other one
			/// in the parent's Nodes. If both states match, or either has none, nothing changes.
			/// </summary>
			public void FlipScondaryCharactersIfNeeded()
			{
				Character second = Characters[CharacterPosition.Second];
				Character third = Characters[CharacterPosition.Third];
				if (second.StateAni.HasValue && third.StateAni.HasValue && second.StateAni.State != third.StateAni.State)
				{
					int i2 = characterContainer.Nodes.IndexOf(characterContainers[second.Position]);
					int i3 = characterContainer.Nodes.IndexOf(characterContainers[third.Position]);
					if (second.StateAni.State == Character.State.Waiting && i2 < i3)
					{
						characterContainer.Nodes.Swap(i2, i3);
					}
					else if (third.StateAni.State == Character.State.Waiting && i3 < i2)
					{
						characterContainer.Nodes.Swap(i2, i3);
					}
				}
			}

			/// <summary>
			/// Runs the animation marker named after the count, so SetCount(2) runs marker "2".
			/// Count throws if read before the first SetCount.
			/// </summary>
			public class CharactersCount : Match.BuildYourIsland.Animations.BasicAnimation
			{
				private int? count = null;
				public int Count => count.Value;

				public CharactersCount(Widget root) : base(root.Animations.Find("CharactersCount"))
				{
				}

				public WaitPredicate SetCount(int c)
				{
					// Re-setting the same count does not restart the animation, but the method
					// still returns a wait on it.
					if (count != c)
					{
						count = c;
						animation.Run($"{c}");
					}
					return Task.WaitForAnimation(animation);
				}
			}
		}

		public class Character
		{
			public enum Placement
			{
				Left,
				Right
			}

			public enum State
			{
				Speaking,
				Listening,
				Waiting,
			}

			public Widget Root { get; }
			public CharactersGroupData CharactersGroup { get; internal set; }
			public string Name { get; }

			/// <summary>
			/// Found by a linear scan of the group's assignments. CharactersGroup must already be
			/// set, and the character must still be assigned, otherwise First throws.
			/// </summary>
			public CharacterPosition Position => CharactersGroup.Characters.First(kv => kv.Value == this).Key;
			public Match.BuildYourIsland.Animations.ShowHide ShowHideAni { get; }
			public Match.BuildYourIsland.Animations.TransitionStateAnimation<State> StateAni { get; }
			public Match.BuildYourIsland.Animations.SimpleStateAnimation<Placement> PlacementAni { get; }
			public EmotionAnimation EmotionAni { get; }
			public string AssetsPath { get; }

			public Character(Widget root, string name, string assetsPath)
			{
				Root = root;
				Name = name;
				AssetsPath = assetsPath;
				ShowHideAni = new Match.BuildYourIsland.Animations.ShowHide(root);
				PlacementAni = new Match.BuildYourIsland.Animations.SimpleStateAnimation<Placement>(root.Animations.Find("Placement"));
				StateAni = new Match.BuildYourIsland.Animations.TransitionStateAnimation<State>(root);
				EmotionAni = new EmotionAnimation(root);
				// A new character starts hidden and jumps straight to the "Base" emote, so a later
				// non-instant Set has a transition source.
				ShowHideAni.Hide(instant: true);
				EmotionAni.Set("Base", instant: true);
			}

			public class EmotionAnimation : Match.BuildYourIsland.Animations.BasicAnimation
			{
				public string Emote { get; private set; }

				public EmotionAnimation(Widget root) : base(root.Animations.Find("Emotion"))
				{
				}

				/// <summary>
				/// Setting the current emote does nothing and returns a completed predicate. The
				/// first call, or an instant one, runs the target marker directly. Otherwise it
				/// runs a transition marker: going from "Base" to "Sad", for example, runs
				/// "FromBaseToSad" and waits for it to finish.
				/// </summary>
				public WaitPredicate Set(string emote, bool instant = false)
				{
					if (Emote != emote)
					{
						animation.Run(Emote == null || instant ? emote : $"From{Emote}To{emote}");
						Emote = emote;
						if (!instant)
						{
							return Task.WaitForAnimation(animation);
						}
						return TaskExtensions.CompletedPredicate;
					}
					return TaskExtensions.CompletedPredicate;
				}
			}
		}

		public CharactersDialog(Scenario scenario) : base("Narrative/CharactersDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			Scenario = scenario;
			StartLoading();
		}

		/// <summary>
		/// The groups are created before the scenario task is added because scenario steps reach
		/// them through the dialog. MainTask is added last, so polling for completion starts only
		/// after the load and the instant clearing of the bubble.
		/// </summary>
		protected override IEnumerator<object> InitializeTask()
		{
			Mush = new MushGroup(Root);
			CharactersGroup = new CharactersGroupData(Root, this);
			TextBubble = new TextGroup(Root);
			scenarioTask = Root.Tasks.Add(Scenario.Run(this));
			SkipDialogBtn.Clicked += Terminate;
			The.Application.DebugOverlayManager.AddOrReplaceOverlayMode(new OverlayMode(this));
			yield return Scenario.Load();
			FillKeyBoundCheatsList();
			yield return SetBubbleContentTextTask(string.Empty, instant: true);
			Root.Tasks.Add(MainTask);
		}

		/// <summary>
		/// In the QA environment, Back skips the scenario and reports the press as handled;
		/// elsewhere the base behaviour applies.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (Toolbox.QAEnvironment())
			{
				Terminate();
				return true;
			}
			return base.HandleAndroidBackButton();
		}

		protected override void FillKeyBoundCheatsList()
		{
			base.FillKeyBoundCheatsList();
			// Fires when Control is held and Z is pressed in the same frame.
			KeyBoundCheats.Add(new KeyBoundCheatBuilder("Terminate scenario")
			.AddKeyCondition(Dialog.Input.IsKeyPressed, Key.Control)
			.AddKeyCondition(Dialog.Input.WasKeyPressed, Key.Z)
			.Build(_ => Terminate()));
		}

		/// <summary>
		/// Only raises the flag; the scenario stops at the next poll in ScenarioTask.
		/// </summary>
		private void Terminate()
		{
			isTerminated = true;
		}

		/// <summary>
		/// Closes the dialog after ScenarioTask returns, whether the scenario ended normally or was
		/// skipped.
		/// </summary>
		private IEnumerator<object> MainTask()
		{
			yield return ScenarioTask();
			Close();
		}

		/// <summary>
		/// Adds up frame deltas while waiting. On a skip, the elapsed time is sent truncated to
		/// whole seconds (12.8 becomes 12), and then Scenario.ProcessOnSkip runs after the scenario
		/// task has been disposed.
		/// </summary>
		protected virtual IEnumerator<object> ScenarioTask()
		{
			float timePassed = 0.0f;
			while (!scenarioTask.Completed && !isTerminated)
			{
				timePassed += Task.Current.Delta;
				yield return null;
			}
			scenarioTask.Dispose();
			if (isTerminated)
			{
				DataTracking.FireEvent("buildyourisland", "dialogue", Scenario.Name, "skip", (int)timePassed,
					new DataTracking.StandardStats(),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(null),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats());
				yield return Scenario.ProcessOnSkip(this);
			}
		}

		/// <summary>
		/// The switch animation applies the new text at its marker. A non-instant call waits for
		/// the animation or a tap on SkipTextBtn, whichever comes first. The finally block runs
		/// even if this iterator is disposed mid-wait, so Skip always applies any pending text and
		/// jumps to "End". An instant call therefore shows the text at once.
		/// </summary>
		public IEnumerator<object> SetBubbleContentTextTask(string text, bool instant = false)
		{
			try
			{
				WaitPredicate run = TextBubble.TextSwitchAni.Run(text);
				if (!instant)
				{
					yield return TaskExtensions.WaitAny(run, Task.WaitWhile(() => !SkipTextBtn.WasClicked()));
				}
			}
			finally
			{
				TextBubble.TextSwitchAni.Skip();
			}
		}

		/// <summary>
		/// The group assignment must come first, because TextBubble.AssignCharacter reads
		/// character.Position, which only resolves once the group holds the character.
		/// </summary>
		public void AssignCharacter(CharacterPosition position, Character character)
		{
			CharactersGroup.AssignCharacter(position, character);
			TextBubble.AssignCharacter(character);
		}

		public IEnumerator<object> TapToSkipText()
		{
			// Completes on the first frame in which SkipTextBtn reports a click.
			yield return TaskExtensions.WaitAny(Task.WaitWhile(() => !SkipTextBtn.WasClicked()));
		}

		/// <summary>
		/// The branch depends on how many characters are assigned. With one character, position is
		/// ignored, First switches directly through StateAni (not instant), and the speaker label
		/// is left unchanged. With two characters, they must occupy First and Second, and Third
		/// throws. With three, the non-speakers listen or wait as chosen below.
		/// </summary>
		public IEnumerator<object> SetSpeakingCharacter(CharacterPosition position)
		{
			Character first = CharactersGroup.Characters[CharacterPosition.First];
			if (CharactersGroup.Characters.Count == 1)
			{
				yield return first.StateAni.SwitchState(Character.State.Speaking);
				yield break;
			}
			Character second;
			if (CharactersGroup.Characters.Count == 2)
			{
				second = CharactersGroup.Characters[CharacterPosition.Second];
				switch (position)
				{
					case CharacterPosition.First:
						yield return TaskExtensions.RunParallel(
							SwitchCharacterState(first, Character.State.Speaking, instant: true),
							SwitchCharacterState(second, Character.State.Listening, instant: true));
						break;
					case CharacterPosition.Second:
						yield return TaskExtensions.RunParallel(
							SwitchCharacterState(first, Character.State.Listening, instant: true),
							SwitchCharacterState(second, Character.State.Speaking, instant: true));
						break;
					default:
						throw new InvalidOperationException();
				}
				yield break;
			}
			if (CharactersGroup.Characters.Count == 3)
			{
				Character character2 = CharactersGroup.Characters[CharacterPosition.Second];
				Character character3 = CharactersGroup.Characters[CharacterPosition.Third];
				switch (position)
				{
					case CharacterPosition.First:
						// When First speaks, a secondary character that is already Waiting is left
						// as it is instead of being switched to Listening.
						yield return TaskExtensions.RunParallel(
							SwitchCharacterState(first, Character.State.Speaking, instant: true),
							character2.StateAni.HasValue && character2.StateAni.State == Character.State.Waiting ? Task.Repeat(() => false) : SwitchCharacterState(character2, Character.State.Listening, instant: true),
							character3.StateAni.HasValue && character3.StateAni.State == Character.State.Waiting ? Task.Repeat(() => false) : SwitchCharacterState(character3, Character.State.Listening, instant: true));
						break;
					case CharacterPosition.Second:
						// A speaking secondary character sends the other secondary character to
						// Waiting, while First listens.
						yield return TaskExtensions.RunParallel(
							SwitchCharacterState(first, Character.State.Listening, instant: true),
							SwitchCharacterState(character2, Character.State.Speaking, instant: true),
							SwitchCharacterState(character3, Character.State.Waiting, instant: true));
						break;
					case CharacterPosition.Third:
						yield return TaskExtensions.RunParallel(
							SwitchCharacterState(first, Character.State.Listening, instant: true),
							SwitchCharacterState(character2, Character.State.Waiting, instant: true),
							SwitchCharacterState(character3, Character.State.Speaking, instant: true));
						break;
				}
			}
		}

		/// <summary>
		/// Validates the state against the character count before animating. It waits for the state
		/// animation and, only for Speaking with adjustLabel set, for the speaker label switch as
		/// well.
		/// </summary>
		public IEnumerator<object> SwitchCharacterState(Character character, Character.State state, bool adjustLabel = true, bool instant = false)
		{
			switch (state)
			{
				case Character.State.Listening:
					if (CharactersGroup.Characters.Count < 2)
					{
						throw new InvalidOperationException($"Character can be in the listening state only if there are at least 2 characters in dialog, current amount is {CharactersGroup.Characters.Count}");
					}
					break;
				case Character.State.Waiting:
					if (CharactersGroup.Characters.Count != 3)
					{
						throw new InvalidOperationException($"Character can be in the wait state only if there are 3 characters in dialog, current amount is {CharactersGroup.Characters.Count}");
					}
					break;
			}
			yield return TaskExtensions.WaitAll(
				character.StateAni.SwitchState(state, instant),
				adjustLabel && state == Character.State.Speaking ? TextBubble.SpeakingCharacterAni.SwitchState(character.Position, instant: instant) : null);
			// With three characters, reorders the secondary containers according to the new
			// states.
			if (CharactersGroup.Characters.Count > 2)
			{
				CharactersGroup.FlipScondaryCharactersIfNeeded();
			}
		}

		[RegisterAttribute("Set character", "Load character assets and bind them to specified position. Note that character is hidden after setting so do not forget to show it")]
		public class SetCharacterTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			[YuzuMember]
			public string Name { get; set; } = "Pepe";

			[YuzuMember]
			public string CharacterAssetsPath { get; set; } = "Narrative/SampleCharacter";

			[YuzuMember]
			public bool AsyncLoad { get; set; } = true;

			/// <summary>
			/// Loads the widget at "{CharacterAssetsPath}/Character"; with the defaults that is
			/// "Narrative/SampleCharacter/Character". AsyncLoad chooses between waiting for an
			/// asynchronous load and loading synchronously in the same frame.
			/// </summary>
			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				NodeAssetLoader<Widget> loader = new NodeAssetLoader<Widget>(CharacterAssetsPath + "/Character");
				if (AsyncLoad)
				{
					yield return loader.LoadAsync();
				}
				else
				{
					loader.LoadSync();
				}
				CharactersDialog.Character character = new CharactersDialog.Character(loader.Asset, Name, CharacterAssetsPath);
				dialog.AssignCharacter(Position, character);
			}
		}

		[RegisterAttribute("Show characters group", "")]
		public class ShowCharactersTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.CharactersGroup.ShowHideAni.Show(Instant);
			}
		}

		[RegisterAttribute("Hide characters group", "")]
		public class HideCharactersTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.CharactersGroup.ShowHideAni.Hide(Instant);
			}
		}

		[RegisterAttribute("Show character", "")]
		public class ShowCharacterTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				// Throws if no character is assigned at Position.
				yield return dialog.CharactersGroup.Characters[Position].ShowHideAni.Show(Instant);
			}
		}

		[RegisterAttribute("Hide character", "")]
		public class HideCharacterTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.CharactersGroup.Characters[Position].ShowHideAni.Hide(Instant);
			}
		}

		[RegisterAttribute("Change character state", "")]
		public class ChangeCharacterStateTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			[YuzuMember]
			public Character.State NewState { get; set; }

			[YuzuMember]
			public bool Instant { get; set; }

			[YuzuMember]
			public bool AdjustLabel { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				// Goes through SwitchCharacterState, so the count checks and the secondary
				// reordering apply here too.
				yield return dialog.SwitchCharacterState(dialog.CharactersGroup.Characters[Position], NewState, adjustLabel: AdjustLabel, instant: Instant);
			}
		}

		[RegisterAttribute("Change character emote", "")]
		public class ChangeCharacterEmoteTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			[YuzuMember]
			public string NewEmotion { get; set; }

			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.CharactersGroup.Characters[Position].EmotionAni.Set(NewEmotion, Instant);
			}
		}

		[RegisterAttribute("Set speaker", "Set character at specified position to speaking state and also changing other character states according to disdock rules")]
		public class SetSpeakingCharacterTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.SetSpeakingCharacter(Position);
			}
		}

		[RegisterAttribute("Speak", "All in one task that sets speaker and it's name and text")]
		public class SpeakCharacterTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public CharacterPosition Position { get; set; }

			[YuzuMember]
			public string ContentText { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				// Text switching and the speaker change run in parallel, so a tap that skips the
				// text does not wait for the state animations.
				yield return TaskExtensions.RunParallel(
					dialog.SetBubbleContentTextTask(ContentText),
					dialog.SetSpeakingCharacter(Position));
			}
		}

		[RegisterAttribute("Show text bubble", "")]
		public class ShowTextBubbleTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.TextBubble.ShowHideAni.Show(Instant);
			}
		}

		[RegisterAttribute("Hide text bubble", "")]
		public class HideTextBubbleTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.TextBubble.ShowHideAni.Hide(Instant);
			}
		}

		[RegisterAttribute("Set content text", "")]
		public class SetContentTextTask : NarrativeTask<CharactersDialog>
		{
			[YuzuMember]
			public string Text { get; set; }

			[YuzuMember]
			public bool Instant { get; set; }

			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.SetBubbleContentTextTask(Text, Instant);
			}
		}

		[RegisterAttribute("Tap to continue", "")]
		public class TapToContinueTask : NarrativeTask<CharactersDialog>
		{
			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.TapToSkipText();
			}
		}

		[RegisterAttribute("Show mush", "")]
		public class ShowMushTask : NarrativeTask<CharactersDialog>
		{
			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				// Always animated; these mush steps have no Instant option.
				yield return dialog.Mush.ShowHideAni.Show(false);
			}
		}

		[RegisterAttribute("Hide mush", "")]
		public class HideMushTask : NarrativeTask<CharactersDialog>
		{
			protected override IEnumerator<object> Process(CharactersDialog dialog)
			{
				yield return dialog.Mush.ShowHideAni.Hide(false);
			}
		}

		/// <summary>
		/// Holds the text bubble, one name label per position, the speaker-label animations and the
		/// text switch animation.
		/// </summary>
		public class TextGroup
		{
			public Widget Root { get; }
			public Match.BuildYourIsland.Animations.ShowHide ShowHideAni { get; }
			public SpeakingCharacterComplexStateAnimation SpeakingCharacterAni { get; }
			public TextSwitchAnimation TextSwitchAni { get; }
			private Widget[] characterLabels;
			private IText textText;

			public TextGroup(Widget dialogRoot)
			{
				Root = dialogRoot["TextGroup"];
				ShowHideAni = new Match.BuildYourIsland.Animations.ShowHide(dialogRoot.Animations.Find("TextShowHide"));
				TextSwitchAni = new TextSwitchAnimation(this, dialogRoot);
				characterLabels = new Widget[] {
					Root["CharacterFirst"],
					Root["CharacterSecond"],
					Root["CharacterThird"],
				};
				// Null if the "Text" node does not implement IText.
				textText = Root["Text"] as IText;
				Dictionary<CharacterPosition, Animation> characterLabelsAnimations = new Dictionary<CharacterPosition, Animation>();
				// Label animations are looked up by the same "Character{position}" names as
				// characterLabels, so the two stay aligned by position.
				foreach (var position in ((CharacterPosition[])Enum.GetValues(typeof(CharacterPosition))))
				{
					characterLabelsAnimations.Add(position, Root[$"Character{position}"].DefaultAnimation);
				}
				SpeakingCharacterAni = new SpeakingCharacterComplexStateAnimation(characterLabelsAnimations);
				// The bubble starts hidden. Skip with no pending text only runs the "End" marker.
				ShowHideAni.Hide(instant: true);
				TextSwitchAni.Skip();
			}

			public WaitPredicate SetText(string text)
			{
				textText.Text = text;
				return TaskExtensions.CompletedPredicate;
			}

			public void AssignCharacter(Character character)
			{
				// Sets the label's name text and its background sprite from
				// "{AssetsPath}/LabelBackground".
				var characterLabel = characterLabels[(int)character.Position];
				characterLabel["Name"].Text = character.Name;
				characterLabel["Background"].Sprite = new SerializableSprite(character.AssetsPath + "/LabelBackground");
			}

			/// <summary>
			/// Shows at most one speaker label at a time. All labels start hidden and no state is
			/// set, so State throws until the first SwitchState.
			/// </summary>
			public class SpeakingCharacterComplexStateAnimation
			{
				private CharacterPosition? state;
				public CharacterPosition State => state.Value;

				private readonly Dictionary<CharacterPosition, Match.BuildYourIsland.Animations.ShowHide> animations;

				public SpeakingCharacterComplexStateAnimation(Dictionary<CharacterPosition, Animation> animations)
				{
					this.animations = new Dictionary<CharacterPosition, Match.BuildYourIsland.Animations.ShowHide>();
					foreach (CharacterPosition key in animations.Keys)
					{
						var animation = new Match.BuildYourIsland.Animations.ShowHide(animations[key]);
						animation.Hide(true);
						this.animations.Add(key, animation);
					}
				}

				/// <summary>
				/// Re-selecting the current speaker returns null. Switching from First to Third,
				/// for example, hides the First label and shows the Third one, and returns the wait
				/// for the show. A nullable with no value compares unequal to any position, so the
				/// first call always shows.
				/// </summary>
				public WaitPredicate SwitchState(CharacterPosition state, bool instant = true)
				{
					if (!this.state.Equals(state))
					{
						if (this.state != null)
						{
							animations[this.state.Value].Hide(instant);
						}
						this.state = state;
						return animations[state].Show(instant);
					}
					else
					{
						return null;
					}
				}
			}

			/// <summary>
			/// The "ChangeTextHere" marker writes pendingText into the bubble partway through the
			/// animation. Run records the text and starts from "Start"; Skip applies the text at
			/// once if it is still pending and jumps to "End".
			/// </summary>
			public class TextSwitchAnimation : Match.BuildYourIsland.Animations.BasicAnimation
			{
				public TextSwitchAnimation(TextGroup textGroup, Widget animationRoot) : base(animationRoot.Animations.Find("TextSwitch"))
				{
					this.textGroup = textGroup;
					Marker marker = animation.Markers["ChangeTextHere"];
					marker.CustomAction += () => textGroup.SetText(pendingText);
				}

				private TextGroup textGroup;
				private string pendingText;

				public WaitPredicate Run(string newText)
				{
					pendingText = newText;
					animation.Run("Start");
					return Task.WaitForAnimation(animation);
				}

				public void Skip()
				{
					if (pendingText != null)
					{
						textGroup.SetText(pendingText);
						pendingText = null;
					}
					animation.Run("End");
				}
			}
		}

		/// <summary>
		/// Only a show/hide animation found on the dialog root, and it starts hidden.
		/// </summary>
		public class MushGroup
		{
			public Match.BuildYourIsland.Animations.ShowHide ShowHideAni { get; }

			public MushGroup(Widget dialogRoot)
			{
				ShowHideAni = new Match.BuildYourIsland.Animations.ShowHide(dialogRoot.Animations.Find("MushShowHide"));
				ShowHideAni.Hide(instant: true);
			}
		}
	}
}
