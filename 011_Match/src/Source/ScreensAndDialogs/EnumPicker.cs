/*
 * Test dialog that lists every value of an enum as a toggleable slot cloned from a template
 * button. Values in initialRange start selected. Closing raises Closed with the values selected at
 * that moment. Each slot's component labels its button, flips its own Selected flag on click and
 * plays the matching toggle animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Source.ScreensAndDialogs
{
	public class EnumPicker<T> : Dialog where T : Enum
	{
		/// <summary>
		/// Maps each enum value to its slot component. Close reads the selection from here.
		/// </summary>
		private readonly Dictionary<T, ValuePickerSlotComponent> range = new Dictionary<T, ValuePickerSlotComponent>();
		public event Action<IEnumerable<T>> Closed;

		public EnumPicker(string title, IEnumerable<T> initialRange) : base(
			"Testing/EnumPicker", "Show", Layer.Dialog)
		{
			var listView = new ListView(Root["ScrollView"] as Frame)
			{
				Spacing = 5
			};
			var checkbox = Root["CheckBoxTemplate"];
			var closeButton = Root["BtnOk"];
			closeButton.Clicked += Close;
			Root["Dialog/Title"].Text = title;

			// Each clone gets its component before its value is stored. Attaching the component
			// triggers OnOwnerChanged, which sets the label and hooks the click.
			foreach (var value in Toolbox.GetEnumValues<T>())
			{
				var slot = checkbox.Clone<Button>();
				listView.Add(slot);
				var component = new ValuePickerSlotComponent(value);
				slot.Components.Add(component);
				range[value] = component;
			}

			// Selecting the same value twice only replays the "On" animation; the value stays
			// selected.
			foreach (var value in initialRange)
			{
				range[value].Select();
			}
		}
		
		public override void Close()
		{
			base.Close();
			// Where and Select are lazy, so the selection is read when a handler enumerates the
			// result, not when Close runs.
			Closed?.Invoke(range.Where(v => v.Value.Selected).Select(p => p.Key));
		}


		private class ValuePickerSlotComponent : NodeComponent
		{
			public bool Selected { get; private set; }

			private Button button;
			private readonly T value;
			
			public ValuePickerSlotComponent(T value)
			{
				this.value = value;
			}

			/// <summary>
			/// Expects the owner to be a Button holding a SimpleText named "Title". The label
			/// becomes the enum value's name.
			/// </summary>
			protected override void OnOwnerChanged(Node oldOwner)
			{
				button = Owner as Button;
				var title = Owner.Find<SimpleText>("Title");
				title.Text = value.ToString();
				button.Clicked += Toggle;
			}

			private void Toggle()
			{
				if (Selected)
				{
					UnSelect();
				}
				else
				{
					Select();
				}
			}

			public void Select()
			{
				Owner.AsWidget["MainGroup"].RunAnimation("On", "ToggleState");
				Selected = true;
			}

			public void UnSelect()
			{
				Owner.AsWidget["MainGroup"].RunAnimation("Neutral", "ToggleState");
				Selected = false;
			}

			public override void Dispose()
			{
				button.Clicked -= Toggle;
			}
		}
	}
}
