/*
 * Adapts a delegate to the SDK's IAccessTokenListener interface, forwarding each completion's
 * token and exception to the callback given at construction; deriving from Java.Lang.Object lets
 * the Java side hold and invoke it.
 */
using System;
using System.Linq;
using CO.Valmelia.Sdk.Core;
using Lime;

namespace Match.BFGServices
{
    class AccessTokenListener : Java.Lang.Object, IAccessTokenListener
    {
        //! This callback will be called once onCompleteCallback event is received from Rave.
        private readonly Action<string, CO.Valmelia.Sdk.RaveException> onCompleteCallback;

        public AccessTokenListener(Action<string, CO.Valmelia.Sdk.RaveException> onCompleteCallback)
        {
            this.onCompleteCallback = onCompleteCallback;
        }

        #region IAccessTokenListener Implementation

        public void OnComplete(string token, CO.Valmelia.Sdk.RaveException ex)
        {
            // The constructor accepts a null callback, in which case completions are silently
            // dropped.
            if (onCompleteCallback != null)
            {
                onCompleteCallback(token, ex);
            }
        }

        #endregion
    }
}
