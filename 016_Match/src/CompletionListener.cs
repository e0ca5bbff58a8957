/*
 * Adapts the Java completion listener interface to a .NET delegate, forwarding each OnComplete
 * exception to the stored callback when one exists.
 */
using System;
using CO.Valmelia.Sdk;

namespace Match
{
	using Java.Lang;

	class CompletionListener : Object, IRaveCompletionListener
	{
		private Action<RaveException> onCompleteCallback;

		public CompletionListener(Action<RaveException> onCompleteCallback)
		{
			this.onCompleteCallback = onCompleteCallback;
		}

		public void OnComplete(RaveException p0)
		{
			if (onCompleteCallback != null) {
				onCompleteCallback(p0);
			}
		}
	}
}
