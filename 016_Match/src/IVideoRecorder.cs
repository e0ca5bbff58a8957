/*
 * Common contract for recorders: start, finish as a coroutine that delivers a RecordedVideo, and
 * setup and shutdown hooks.
 */
using System;
using System.Collections.Generic;

namespace Match
{
	public interface IVideoRecorder
	{
		bool Recording { get; }
		void Start();
		IEnumerator<object> Finish(Action<RecordedVideo> callback = null);
		void Init (Action renderFrame);
		void Shutdown ();
	}
}
