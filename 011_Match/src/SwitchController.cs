using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match
{
	/// <summary>
	/// One state of an event-driven screen: after its startup tasks it handles the queued events one by one until
	/// ExitLoop, which may name the controller to switch to.
	/// </summary>
	public abstract class SwitchController
	{
		protected readonly EventQueue eventQueue;
		private bool exit;

		internal SwitchController Next { get; private set; }

		protected SwitchController(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		public abstract IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled);

		protected virtual IEnumerator<object> RunStartupTasks()
		{
			yield break;
		}

		protected void ExitLoop(SwitchController next = null)
		{
			exit = true;
			Next = next;
		}

		protected virtual void OnExitLoop() { }

		internal IEnumerator<object> Run()
		{
			yield return RunStartupTasks();
			while (!exit) {
				if (!eventQueue.TryDequeue(out var @event)) {
					yield return null;
					continue;
				}
				var handled = new TaskResult<bool>();
				yield return HandleEvent(@event, handled);
				if (!handled.Value) {
					EventQueue.HandleUnknownEvent(@event, this);
				}
			}
			OnExitLoop();
		}
	}

	/// <summary>Runs controllers from the initial one, switching as each exits, until one exits without a next.</summary>
	public abstract class SwitchControllerManager
	{
		protected abstract SwitchController GetInitialController();

		public virtual IEnumerator<object> Run()
		{
			for (var controller = GetInitialController(); controller != null; controller = controller.Next) {
				yield return controller.Run();
			}
		}
	}
}
