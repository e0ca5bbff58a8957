/*
 * Builds a vertical list with one slot per City value, lets a gamepad move the highlight through
 * it, and reports the choice through onExit. Update reads input each frame, switches slot
 * animations and calls Scroll, which restarts an animated move of the scroll container. B moves
 * focus to the cancel control and A moves it back. Releasing Start closes the dialog and passes
 * null in cancel mode, otherwise the selected city.
 */
using Lime;
using System.Collections.Generic;
using System;
using System.Linq;
using Task = System.Collections.Generic.IEnumerator<object>;

namespace Match
{
	public class CitySelector : Dialog
	{
		class Slot
		{
			public Widget Root;
			public City City;
		}

		List<Slot> slots;
		Widget scroll;
		Widget slotProto;
		int selectedSlot;
		bool cancelMode;
		Action<City?> onExit;

		public CitySelector(Action<City?> onExit) : base("Shell/CitySelector")
		{
			this.onExit = onExit;
			scroll = Root["Scroll"];
			slots = new List<Slot>();
			slotProto = scroll["Slot"];
			// The template is detached and only cloned. After each clone it moves down by its own
			// height, so slots stack top to bottom in reverse enum order.
			slotProto.Unlink();
			foreach (City city in Toolbox.GetEnumValues<City>().Reverse())
			{
				var slot = slotProto.DeepCloneFast() as Widget;
				slot["CityName"].Text = city.Id();
				scroll.AddNode(slot);
				slots.Add(new Slot { Root = slot, City = city });
				slotProto.Position += new Vector2(0, slotProto.Height);
			}
			for (int i = 0; i < slots.Count; i++)
			{
				// selectedSlot is still 0 here, so the first slot starts active.
				slots[i].Root.RunAnimation(i == selectedSlot ? "Active" : "Inactive");
			}
			Root.Updating += Update;
		}

		void Update(float delta)
		{
			if (
				!cancelMode && (
					Input.WasKeyPressed(Key.GamepadUp) ||
					Input.WasKeyPressed(Key.GamepadDPadUp)
				)
			)
			{
				slots[selectedSlot].Root.RunAnimation("ToInactive");
				if (selectedSlot > 0)
				{
					selectedSlot--;
					Scroll(-1);
				}
				else
				{
					// Moving up from the first slot wraps to the last one and scrolls by the whole
					// list, e.g. with 5 slots it calls Scroll(4).
					selectedSlot = slots.Count - 1;
					Scroll(slots.Count - 1);
				}
				slots[selectedSlot].Root.RunAnimation("ToActive");
				return;
			}
			if (
				!cancelMode && (
					Input.WasKeyPressed(Key.GamepadDown) ||
					Input.WasKeyPressed(Key.GamepadDPadDown)
				)
			)
			{
				slots[selectedSlot].Root.RunAnimation("ToInactive");
				if (selectedSlot < slots.Count - 1)
				{
					selectedSlot++;
					Scroll(1);
				}
				else
				{
					selectedSlot = 0;
					Scroll(-(slots.Count - 1));
				}
				slots[selectedSlot].Root.RunAnimation("ToActive");
				return;
			}
			if (!cancelMode && Input.WasKeyPressed(Key.GamepadB))
			{
				slots[selectedSlot].Root.RunAnimation("ToInactive");
				Root["Window"].RunAnimation("FocusCancel");
				cancelMode = true;
				return;
			}
			if (cancelMode && Input.WasKeyPressed(Key.GamepadA))
			{
				slots[selectedSlot].Root.RunAnimation("ToActive");
				Root["Window"].RunAnimation("FocusCity");
				cancelMode = false;
				return;
			}
			if (Input.WasKeyReleased(Key.GamepadStart))
			{
				Close();
				if (cancelMode)
				{
					onExit(null);
				}
				else
				{
					onExit(slots[selectedSlot].City);
				}
			}
		}

		/// <summary>
		/// Stops every task on Root, so a new press cuts off a running scroll, then starts a new
		/// one spanning slots times the slot height.
		/// </summary>
		void Scroll(int slots)
		{
			Root.Tasks.Stop();
			Root.Tasks.Add(ScrollTask(slots * slotProto.Height));
		}

		Task ScrollTask(float offset)
		{
			// Update has already changed selectedSlot, so this is the target offset and the motion
			// starts one offset earlier: with height 50, moving from slot 2 to 3 gives offset 50
			// and runs from 100 to 150.
			var oldPosition = selectedSlot * slotProto.Height;
			foreach (var position in CoolWorkflow.SqrtMotion(0.1f, oldPosition - offset, oldPosition))
			{
				scroll.Position = new Vector2(0, -(position));
				yield return 0;
			}
		}
	}
}
