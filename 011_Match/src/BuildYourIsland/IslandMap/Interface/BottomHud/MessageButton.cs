/*
 * Drives the messages button. A click enqueues MessageClicked, and a task started in the
 * constructor polls the request count every 5 seconds. When the count rises above the last seen
 * value, a highlight task starts unless one is still running, and StopHighlight cancels it. The
 * counter label and its visibility follow the latest count.
 */
using System.Collections.Generic;
using Match.Events.GummyOlympics.Dialogs.Common;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.BottomHud
{
	public class MessageButton : ILockableUIElement
	{
		private enum MessageGroupStatus
		{
			None,
			Connecting,
			Connected,
			Disconnected
		}

		private MessageGroupStatus msgGroupStatus = MessageGroupStatus.None;
		/// <summary>
		/// Baseline taken when the object is built, so requests already present at that time do not
		/// start a highlight.
		/// </summary>
		private int currentMsgCount = BFGServices.Request.GetCount();
		private Task highlightTask;

		public Widget Root { get; }

		public bool IsLocked => !Root.Enabled;

		public MessageButton(Widget root, EventQueue queue)
		{
			Root = root;
			root["BtnMessages"].Clicked += () => queue.Enqueue(BasicEventInstanced<MessageClicked>.Instance);
			root.Tasks.Add(RefreshMsgGroupTask);
		}

		public void StopHighlight()
		{
			// A highlight still in progress is stopped and the group is reset to Def; the
			// Highlight child gets Stop in every case.
			if (highlightTask != null && !highlightTask.Completed)
			{
				Root.Tasks.Stop(t => t == highlightTask);
				Root["BtnMessagesGroup"].RunAnimation("Def");
			}
			Root["BtnMessagesGroup/Highlight"].RunAnimation("Stop");
		}

		private IEnumerator<object> RefreshMsgGroupTask()
		{
			while (true)
			{
				RefreshMsgGroup();
				yield return 5.0f;
			}
		}

		private IEnumerator<object> HighlightMessagesTask()
		{
			Root["BtnMessagesGroup"].RunAnimation("NMShow");
			// Yielding the group widget waits for its NMShow animation before the highlight loop
			// starts.
			yield return Root["BtnMessagesGroup"];
			Root["BtnMessagesGroup/Highlight"].RunAnimation("Start");
		}

		private void RefreshMsgGroup()
		{
			// Status becomes Connected on the first refresh, so the Connected animation plays only
			// once.
			if (msgGroupStatus != MessageGroupStatus.Connected)
			{
				Root.RunAnimation($"Connected");
				msgGroupStatus = MessageGroupStatus.Connected;
			}

			int msgCount = BFGServices.Request.GetCount();
			if (msgCount > currentMsgCount)
			{
				// Example: the count goes from 2 to 3 while a highlight is still playing; no
				// second task starts, but the baseline still moves to 3.
				if (highlightTask == null || highlightTask.Completed)
				{
					highlightTask = Root.Tasks.Add(HighlightMessagesTask);
				}
			}
			currentMsgCount = msgCount;

			// With a count of zero the badge is hidden, although its text is still set to "0".
			Root["CounterGroup"].Visible = msgCount > 0;
			Root["Counter"].Text = msgCount.ToString();
		}

		public void Lock() => Root.Enabled = false;
		public void Unlock() => Root.Enabled = true;
	}
}
