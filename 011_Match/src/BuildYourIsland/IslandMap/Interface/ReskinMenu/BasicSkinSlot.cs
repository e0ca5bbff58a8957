using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	/// <summary>
	/// Skin slot in the reskin menu with a selected/unselected state animation.
	/// </summary>
	public class BasicSkinSlot : BasicSlot
	{
		public enum SkinState { Unselected, Selected }

		/// <summary> Slot state animation. </summary>
		public State StateAni { get; }

		///<summary> Corresponding skin handel. </summary>
		public BasicSkin Skin { get; private set; }

		public BasicSkinSlot(Widget root, BasicSkin skin, SkinState initialState) : base(root)
		{
			Skin = skin;
			StateAni = new State(root);

			// Skin may be null (EmptyMonumentStatueSlot), giving a null Id.
			Root.Id = skin?.Id;

			Root.Clicked = () => Clicked?.Invoke();
			// Instant so the slot opens in its state without playing a transition.
			StateAni.SwitchState(initialState, true);
		}

		
		public override string ToString()
		{
			return $"{GetType().Name} : {Skin}";
		}

		
		public override void Dispose()
		{
			base.Dispose();
			Skin = null;
		}

		/// <summary> Skin states animation (selected / unselected). </summary>
		public class State : Match.BuildYourIsland.Animations.BasicAnimation
		{
			/// <summary> Current state of skin: selected, even if it animating. </summary>
			private SkinState? state;

			/// <summary> Current state of the skin slot. Valid only if skin slot was initialized. </summary>
			public SkinState CurrentState => state.Value;

			public State(Widget root) : base(root.Animations.Find("State"))
			{
				state = null;
			}

			/// <summary>
			/// Switch to new state without updating indication. Indication has to be updated separately.
			/// </summary>
			public WaitPredicate SwitchState(SkinState newState, bool instant = false)
			{
				// Same state does nothing, but the returned predicate still waits on whatever
				// animation is running.
				if (state != newState)
				{
					state = newState;
					switch (newState)
					{
						case SkinState.Selected:
							animation.Run(instant ? "Selected" : "Select");
							break;
						case SkinState.Unselected:
							animation.Run(instant ? "Unselected" : "Unselect");
							break;
						default:
							break;
					}
				}
				return instant ? TaskExtensions.CompletedPredicate : (WaitPredicate)Task.WaitForAnimation(animation);
			}
		}
	}

	public class SkinClicked<T> : BasicEvent<T>, IReskinInterruptor, IDontSkipOnTutorial where T : BasicSlot
	{ }

	public class OkClicked : BasicEventInstanced<OkClicked>
	{ }

	public class ExitClicked : BasicEventInstanced<ExitClicked>
	{ }

	public class PurchaseClicked : BasicEventInstanced<PurchaseClicked>, IDontSkipOnTutorial
	{ }

	public class DisabledOkClicked : BasicEventInstanced<DisabledOkClicked>, IDontSkipOnTutorial, IReskinInterruptor
	{ }

	public class EmptyMonumentStatueSlot : BasicSkinSlot
	{
		public new MonumentStatue Skin => (MonumentStatue)base.Skin;
		public EmptyMonumentStatueSlot(Widget root, bool isSelected) : base(root, null, isSelected ? SkinState.Selected : SkinState.Unselected)
		{ }
	}

	public class MonumentStatueSlot : BasicActualSkinSlot
	{
		public new MonumentStatue Skin => (MonumentStatue)base.Skin;
		public MonumentStatueSlot(Widget root, MonumentStatue statue, bool isSelected) : base(root, statue, isSelected ? SkinState.Selected : SkinState.Unselected)
		{ }
	}
}
