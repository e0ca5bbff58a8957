/*
 * Exception whose message quotes the Id of the given bundle.
 */
using System;

namespace Match
{
    public class FailedToAttachRequiredBundleException : Exception
    {
        public FailedToAttachRequiredBundleException(DLCBundle bundle)
            : base($"Failed to attach required bundle '{bundle.Id}'")
        { }
    }
}
