/*
 * Adapts a C# callback to the SDK's Java completion-listener interface and forwards OnComplete's
 * exception argument to it. A null callback is ignored.
 */
using System;
using CO.Valmelia.Sdk;
using Android.Runtime;

namespace Match
{
	internal class CompletionListener : Java.Lang.Object, IRaveCompletionListener
	{
		private Action<RaveException> onCompleteCallback;
		public CompletionListener(Action<RaveException> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}

		public void OnComplete(RaveException p0)
		{
			if (this.onCompleteCallback != null) {
				this.onCompleteCallback(p0);	
			}
		}
	}
}
